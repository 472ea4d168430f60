using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour {

	void Awake()
	{
		if (!FB.IsInitialized)
		{
			// InitCallback runs once initialisation finishes, and OnHideUnity pauses the game
			// while the SDK hides it.
			FB.Init(InitCallback, OnHideUnity);
		}
		else
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}
	
	private void InitCallback ()
	{
		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
		}
		else
		{
			// On failure the game carries on without app activation events.
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown)
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}
}
