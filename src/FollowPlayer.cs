/*
 * Moves its object each LateUpdate to the target's x and y while keeping its own z, and fades a
 * blood image in and out when asked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FollowPlayer : MonoBehaviour {
	public Transform Player;
	private Vector3 offset;
	public Image blood;
	float orthographicSizeTarget;
	// Use this for initialization
	void Start () {
		orthographicSizeTarget = Camera.main.orthographicSize;
	}

    public void SetTarget(Transform pPlayer)
    {
        this.Player = pPlayer;
    }

	// Update is called once per frame
	void LateUpdate () {
        // With no target set, the object stays where it is.
        if (Player != null)
        {
            this.transform.position = new Vector3(Player.position.x, Player.position.y, this.transform.position.z);
        }
	}

	/// <summary>
	/// The fade lasts duration in total. The first half raises alpha to 0.15 and the second half
	/// lowers it to zero, then the image is disabled. For a duration of 1, each half lasts 0.5
	/// seconds.
	/// </summary>
	public void BloodSplash(float duration){
		Color colorTo = new Color (blood.color.r, blood.color.g, blood.color.b, 0.15f);
		blood.enabled = true;
		blood.DOColor (colorTo, duration/2).OnComplete(() => {
			Color colorTo2 = new Color (blood.color.r, blood.color.g, blood.color.b, 0f);
			blood.DOColor (colorTo2, duration/2).OnComplete(() => {
				blood.enabled = false;
			});
		});
	}
}
