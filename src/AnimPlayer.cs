/*
 * Makes the object pulse forever with DOTween: Start records its scale, and each tween's
 * completion starts the opposite one, so Grow and UnGrow call each other without end.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AnimPlayer : MonoBehaviour {

    private float startX;
    private float startY;

    public float xRatio = 0.05f;
    public float yRatio = 0.05f;

    public float speed = 1.5f;
    
    // Use this for initialization
    void Start () {
        startX = transform.localScale.x;
        startY = transform.localScale.y;
        Grow();
    }

    public void Grow()
    {
        // x grows by xRatio times the width-to-height ratio, and z is always set to 1; e.g. scale
        // 2 by 1 with 0.05 ratios tweens to 2.1 by 1.05.
        float ratio = startX / startY;
        transform.DOScale(new Vector3(startX + xRatio * ratio, startY + yRatio, 1), speed).OnComplete(() => {
            UnGrow();
        });
    }

    public void UnGrow()
    {
        transform.DOScale(new Vector3(startX, startY, 1), speed).OnComplete(()=> {
            Grow();
        });
    }
}
