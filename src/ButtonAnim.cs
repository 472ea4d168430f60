/*
 * Makes a UI element pulse forever: Start stores its RectTransform scale, and Grow and UnGrow
 * start each other from their tween completion callbacks.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ButtonAnim : MonoBehaviour {

	private float startX;
	private float startY;

	public float xRatio = 0.05f;
	public float yRatio = 0.05f;

	public float speed = 1.5f;

	// Use this for initialization
	void Start () {
		startX = GetComponent<RectTransform> ().localScale.x;
		startY = GetComponent<RectTransform> ().localScale.y;
		Grow ();
	}

	public void Grow()
	{
		// Scaling xRatio by the start width-to-height ratio keeps the growth in proportion; e.g. 2
		// by 1 with 0.05 becomes 2.1 by 1.05.
		float ratio = startX / startY;
		GetComponent<RectTransform>().transform.DOScale(new Vector3(startX + xRatio * ratio, startY + yRatio, 1), speed).OnComplete(() => {
			UnGrow();
		});
	}

	public void UnGrow()
	{
		GetComponent<RectTransform>().transform.DOScale(new Vector3(startX, startY, 1), speed).OnComplete(()=> {
			Grow();
		});
	}
	// Update is called once per frame
	void Update () {
	}
}
