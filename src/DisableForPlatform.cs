using UnityEngine;

public class DisableForPlatform : MonoBehaviour {

	public enum platformEnum{Android=1,iOS=2};
	public platformEnum platform;
	// Use this for initialization
	void Start () {
		// The object is deactivated only on the platform chosen.
		if ((platform == platformEnum.Android && Application.platform == RuntimePlatform.Android) ||
			(platform == platformEnum.iOS && Application.platform == RuntimePlatform.IPhonePlayer)) {
			gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
