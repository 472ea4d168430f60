/*
 * Assigns a persistent sampling ID once per install, stored in PlayerPrefs.
 */
using UnityEngine;

public class MixPanelSample : MonoBehaviour
{
    public GameObject mixPanelGO;
    public static int mixpanelGeneratedID;
    public static int mixpanelSamplerRange;

    // Use this for initialization
    void Awake()
    {
        mixpanelSamplerRange = 1;

        if (PlayerPrefs.HasKey("mixpanelGeneratedID"))
        {
            mixpanelGeneratedID = PlayerPrefs.GetInt("mixpanelGeneratedID");
            Debug.Log("MPID already assigned : " + mixpanelGeneratedID);
        }
        else {
            // The integer overload excludes the upper bound, so the ID is between 1 and 100.
            mixpanelGeneratedID = Random.Range(1, 101);
            if (PlayerPrefs.HasKey("hasSeenTuto"))
            {
                Debug.Log("Override MPID, hasSeenTuto exists : " + mixpanelGeneratedID);
                // they already seen the tutorial ergo no tip, therefore no need to log/export
                mixpanelGeneratedID = 0;
            }
            // The ID is saved even when it is 0, so a player who had already seen the tutorial
            // keeps 0 on every later launch.
            PlayerPrefs.SetInt("mixpanelGeneratedID", mixpanelGeneratedID);
        }
    }
}
