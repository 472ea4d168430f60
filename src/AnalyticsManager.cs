using UnityEngine;

public class AnalyticsManager : MonoBehaviour {

	public static string tenjinAPIKey = "YOUR_TENJIN_API_KEY";

	public static string ABgroupe = "";

	static bool forceLogMixPanel = false;

	// Use this for initialization
	void Start () {
        Tenjin.getInstance (tenjinAPIKey).Connect ();
		ABTest_SetGroup ();
	}

	static bool ShouldLogMixPanel() {
		return MixPanelSample.mixpanelGeneratedID <= MixPanelSample.mixpanelSamplerRange || forceLogMixPanel;
	}

	static void ABTest_SetGroup() {

		string ABGroupe = "Global";

		if (MixPanelSample.mixpanelGeneratedID > 0) {
			// First test
			if (MixPanelSample.mixpanelGeneratedID <= 5) {
				if (Application.systemLanguage.ToString () != "Chinese" && (PlayerPrefs.GetString ("ABGroupe", "") == "Mission_5" || !TutoManager.hasBeenSeen)) {

					// Save for further logs
					if(PlayerPrefs.GetString ("ABGroupe", "") == "Mission_5") {
						ABGroupe = "Mission_5";
						if (QuestManager.instance != null)
							QuestManager.instance.ToggleEnable (true);
						forceLogMixPanel = true;
					}

				} else if (MixPanelSample.mixpanelGeneratedID <= 10) {
					ABGroupe = "Control_5";
					forceLogMixPanel = true;
				}
			} // Second test
			else if (MixPanelSample.mixpanelGeneratedID <= 10) {
				ABGroupe = "Control_5";
				forceLogMixPanel = true;
			} else if (MixPanelSample.mixpanelGeneratedID <= 15) {
				ABGroupe = "Global";
			} // Third test
			else if (MixPanelSample.mixpanelGeneratedID <= 20 && (!TutoManager.hasBeenSeen || PlayerPrefs.GetString ("ABGroupe", "") == "Hardmode_5")) {
				if(PlayerPrefs.GetString ("ABGroupe", "") == "Hardmode_5") {
					ABGroupe = "Hardmode_5";
					forceLogMixPanel = true;
					UIManager.instance.buttonNormal.SetActive (true);
					UIManager.instance.buttonHard.SetActive (true);
					UIManager.instance.buttonInsane.SetActive (true);
				}
			} else if (MixPanelSample.mixpanelGeneratedID <= 25 && (!TutoManager.hasBeenSeen || PlayerPrefs.GetString ("ABGroupe", "") == "RewardedEndGame_5")) {
				ABGroupe = "RewardedEndGame_5";
				forceLogMixPanel = true;
				GameManager.instance.rewardedVideoMode = GameManager.RewardedVideoMode.instantExtraLife;
			} // Ogury test
			else if (MixPanelSample.mixpanelGeneratedID > 25 && MixPanelSample.mixpanelGeneratedID <= 30) {
				Debug.Log ("testOgurySetToTrue");
				ABGroupe = "Ogury_5";
				forceLogMixPanel = true;
				AdManager.testOgury = true;
			}
			 else {
				ABGroupe = "Global";
			}
		}

		PlayerPrefs.SetString ("ABGroupe", ABGroupe);
		mixpanel.Mixpanel.people.Set ("ABGroup", ABGroupe);
		mixpanel.Mixpanel.Register ("ABGroup", ABGroupe);

		AnalyticsManager.ABgroupe = ABGroupe;
	}

	/// <summary>
	/// First time the app has ever been launched
	/// </summary>
	public static void SetAppLaunchFirst() {
		var date = System.DateTime.UtcNow;
		mixpanel.Mixpanel.people.Set("created", date.ToString("yyyy-MM-dd'T'HH:mm:ss"));
		mixpanel.Mixpanel.people.Set("$created", date.ToString("yyyy-MM-dd'T'HH:mm:ss"));
		PlayerPrefs.SetString ("first_launch", date.ToString("yyyy-MM-dd'T'HH:mm:ss"));

		ABTest_SetGroup ();
		if (!ShouldLogMixPanel ())
			return;
		mixpanel.Mixpanel.Track ("First time app launched");
	}

	/// <summary>
	/// Everytime app starts
	/// </summary>
	public static void MixPanelInitPlayerDatas ()
	{
		if (Application.isEditor)
			return;

		mixpanel.Mixpanel.people.Set ("App version", Application.version);
		mixpanel.Mixpanel.Register ("App version", Application.version);
		mixpanel.Mixpanel.people.Set ("Highscore", GameManager.instance.bestScore);
		mixpanel.Mixpanel.people.Set ("Highscore %", GameManager.ScoreIntToPercent(GameManager.instance.bestScore));

		mixpanel.Mixpanel.people.Set ("Highscore Hardmode", GameManager.instance.bestScore_hard);
		mixpanel.Mixpanel.people.Set ("Highscore % Hardmode", GameManager.ScoreIntToPercent(GameManager.instance.bestScore_hard));

		mixpanel.Mixpanel.people.Set ("Highscore InaneMode", GameManager.instance.bestScore_insane);
		mixpanel.Mixpanel.people.Set ("Highscore % InaneMode", GameManager.ScoreIntToPercent(GameManager.instance.bestScore_insane));

		mixpanel.Mixpanel.people.Set ("AdsFree", GameManager.instance.noAds);
		mixpanel.Mixpanel.people.Set ("OS Type", "Android");
		mixpanel.Mixpanel.Register ("OS Type", "Android");

		#if UNITY_ANDROID
		if(!Application.isEditor) {
			string gascid = "";

			AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject context = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

			var client = new AndroidJavaClass ("com.google.android.gms.ads.identifier.AdvertisingIdClient");
			//Fetch the Info object
			var info = client.CallStatic<AndroidJavaObject> ("getAdvertisingIdInfo", context);
			//Get the advertising id
			gascid = info.Call<string> ("getId").ToString();

		
			mixpanel.Mixpanel.people.Set ("Android Advertising ID", gascid);

		}
		#endif

		if (!ShouldLogMixPanel ())
			return;
		mixpanel.Mixpanel.Track ("Application launch");
	}

	public static void AdsClicked()
	{
		mixpanel.Mixpanel.people.Increment ("Ads Clicked", 1);

		Tenjin.getInstance (tenjinAPIKey).SendEvent ("Ad clicked");

		if (!ShouldLogMixPanel ())
			return;
		mixpanel.Mixpanel.Track ("Ad clicked");
	}

	public static void LogGamePlayed(int score, int nbparties, float duree)
	{
		mixpanel.Mixpanel.people.Increment ("Games played", 1);
		mixpanel.Mixpanel.people.Set ("first_name", GameManager.instance.savedNickname);
		mixpanel.Mixpanel.people.Set ("$name", GameManager.instance.savedNickname);

		if (!ShouldLogMixPanel ())
			return;

		var datas = new mixpanel.Value ();
		datas ["Score"] = score;
		datas ["Score %"] = GameManager.ScoreIntToPercent(score);
		datas ["Game number"] = nbparties;
		datas ["Duree"] = duree;
		datas ["Mode"] = ModeManager.GetMode ();

		mixpanel.Mixpanel.Track ("Game played", datas);
	}

	public static void LogGAetMX(string eventName, float value)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventName, value);
	}

	public static void LogRewardedVideo()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("WatchVideo", 1);
		if (!ShouldLogMixPanel ())
			return;
		mixpanel.Mixpanel.Track ("Rewarded video watched");
		mixpanel.Mixpanel.people.Increment ("Rewarded video watched", 1);
	}

	public static void LogRaterBadReview(int grade, string reason)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Rate_" + grade, 1);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Rate_" + reason, 1);
		if (!ShouldLogMixPanel ())
			return;
		var datas = new mixpanel.Value ();
		datas ["Grade"] = grade;
		datas ["Reason"] = reason;
		mixpanel.Mixpanel.Track ("Bad review", datas);
	}

	public static void LogRewardedVideoProposed()
	{
		if (!ShouldLogMixPanel ())
			return;
		// Only for AB Test
		if (PlayerPrefs.GetString ("ABGroupe") == "Control_5" || PlayerPrefs.GetString ("ABGroupe") == "RewardedEndGame_5") {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("proposedVideo", 1);
			mixpanel.Mixpanel.Track ("Rewarded video proposed");
			mixpanel.Mixpanel.people.Increment ("Rewarded video proposed", 1);
		}
	}

	public static void LogAvatarPurchase(string avatarId, int price)
	{
		if (!ShouldLogMixPanel ())
			return;
		var datas = new mixpanel.Value ();
		datas ["Item"] = avatarId;
		datas ["Price"] = price;
		
		mixpanel.Mixpanel.Track ("Avatar Purchased", datas);
	}

	public static void LogPurchase(string productId, double localizedPrice, string currencyCode, float dollarPrice, string name, bool adsFree)
	{
		if (!Application.isEditor) {
			Tenjin.getInstance (tenjinAPIKey).Transaction (productId, currencyCode, 1, localizedPrice, null, null, null);

			var transactionDatas = new mixpanel.Value();
			transactionDatas["productId"] = productId;

			var datas = new mixpanel.Value ();
			datas ["Item"] = name;
			datas ["Price"] = dollarPrice;
			datas ["ProductId"] = productId;
			datas ["AdsFree"] = adsFree;

			mixpanel.Mixpanel.people.TrackCharge ((double)dollarPrice, transactionDatas);
			mixpanel.Mixpanel.people.Increment ("Money spent", dollarPrice);

			if (!ShouldLogMixPanel ())
				return;
			mixpanel.Mixpanel.Track ("Purchased", datas);
		}
	}

	public static void LogCustomEvent(string eventName, float eventValue)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventName, eventValue);
	}

	public static void LogNbPartiesTenjin(int nbParties)
	{
        Tenjin.getInstance (tenjinAPIKey).SendEvent ("Played " + nbParties.ToString () + " games");
	}

	public static void LogProgression(GameAnalyticsSDK.GAProgressionStatus status, string progressionName, string progressionName2="", string progressionName3="", int score=0) {
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (status, progressionName, progressionName2, progressionName3, score);
	}

	#region when_app_comes_back

	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
			// App just resumed
            Tenjin.getInstance (tenjinAPIKey).Connect ();
		} else {
			// App just paused
		}
	}

	#endregion
}
