using UnityEngine;

/// <summary>
/// Holds the vignette object; AdaptVignette currently does nothing.
/// </summary>
public class CameraVignettage : MonoBehaviour {

	public GameObject vignette;

	// Use this for initialization
	void Start () {
	}

	public void AdaptVignette()
	{
	}

}
