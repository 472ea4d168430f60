using UnityEngine;

public class DisableForPlatform : MonoBehaviour {

	public enum platformEnum{Android=1,iOS=2};
	public platformEnum platform;
	// Use this for initialization
	void Start () {
		// Only the Android setting deactivates the object; the iOS setting leaves it active.
		if (platform == platformEnum.Android) {
			gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
