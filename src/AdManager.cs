/*
 * Drives rewarded videos, interstitials and banners through the MoPub plugin and tracks which ad
 * units have reported a load. Start builds the unit arrays from the dictionaries, subscribes to
 * the plugin's static events and makes the first requests. Load events add unit ids to the two
 * lists, while show, expiry and failure events empty them and request again. The fetch methods
 * allow one request batch per 60 seconds, and handlers reset the start time to zero to lift that
 * limit. A shown rewarded video applies the reward chosen by GameManager.rewardedVideoMode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it is still null for any script that reads it before
    /// this component's Start has run.
    /// </summary>
    public static AdManager instance = null;

    /// <summary>
    /// Ids of rewarded units that have loaded and not yet been shown. The list is emptied when one
    /// is shown and when a new request batch starts.
    /// </summary>
    public List<string> rewardedVideoAdUnitsLoaded = new List<string>();
    /// <summary>
    /// Ids of loaded interstitial units. showInterstitial plays the first entry and then empties
    /// the list.
    /// </summary>
    public List<string> interstitialAdUnitsLoaded = new List<string>();

    /// <summary>
    /// Union of the unit ids from the active dictionaries, filled once in Start and reused by every
    /// fetch.
    /// </summary>
    private string[] allRewardedVideoAdUnits;
    private string[] allInterstitialAdUnits;
    private string[] allBannerAdUnits;

    private List<MoPubMediationSetting> mediationSettings = new List<MoPubMediationSetting>();


    /// <summary>
    /// Time.time of the last request batch. Zero means no throttle, so the next fetch call requests
    /// at once.
    /// </summary>
    float interstitialFetchStartTime;
    float rewardedVideoFetchStartTime;

    /// <summary>
    /// Static gate for ShowBanner and HideBanner; while it is false, both methods return without
    /// doing anything.
    /// </summary>
    public static bool showBanner = false;
    /// <summary>
    /// Set by FetchBanners, so ShowBanner creates the banners on its first call and only toggles
    /// their visibility afterwards.
    /// </summary>
    bool bannerCreated = false;
    /// <summary>
    /// Either this flag or the matching test nickname selects the alternate interstitial units and,
    /// outside the editor, initialises WPresage.
    /// </summary>
    public static bool testOgury = false;

    /// <summary>
    /// Each dictionary maps an ad kind to unit ids. Start swaps in the test or alternate
    /// dictionaries before merging their values, and the banner methods read index 0 of the Banner
    /// key.
    /// </summary>
    private Dictionary<string, string[]> _rewardedVideoDict = new Dictionary<string, string[]>
    {
        { "Rewarded", new[] { "YOUR_REWARDED_AD_UNIT_ID" } }
    };

    private Dictionary<string, string[]> _rewardedVideoDictTest = new Dictionary<string, string[]>
    {
        { "Rewarded", new[] { "YOUR_TEST_REWARDED_AD_UNIT_ID" } }
    };

    private Dictionary<string, string[]> _interstitialDict = new Dictionary<string, string[]>
    {
        { "Interstitial", new[] { "YOUR_INTERSTITIAL_AD_UNIT_ID" } }
    };

    private Dictionary<string, string[]> _interstitialDictTest = new Dictionary<string, string[]>
    {
        { "Interstitial", new[] { "YOUR_TEST_INTERSTITIAL_AD_UNIT_ID" } }
    };

    private Dictionary<string, string[]> _interstitialOgury = new Dictionary<string, string[]>
    {
        { "Interstitial", new[] { "YOUR_OGURY_INTERSTITIAL_AD_UNIT_ID" } }
    };

    private Dictionary<string, string[]> _bannerDict = new Dictionary<string, string[]>
    {
        { "Banner", new[] { "YOUR_BANNER_AD_UNIT_ID" } }
    };

    private Dictionary<string, string[]> _bannerDictTest = new Dictionary<string, string[]>
    {
        { "Banner", new[] { "YOUR_TEST_BANNER_AD_UNIT_ID" } }
    };

    // Use this for initialization
    void Start()
    {
        instance = this;

        // The agent starts before any ad request is made; OnApplicationPause later forwards pause
        // and resume to it.
        Supersonic.Agent.start();

        if (testOgury || GameManager.instance.savedNickname == "Ogurytest")
        {
            if(!Application.isEditor) WPresage.Initialize();
        }

        // Handlers are attached before the first request, so load events from that request reach
        // the lists. OnDestroy removes the same set.
        MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoShownEvent += onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;

        MoPubManager.onInterstitialLoadedEvent += onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent += onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent += onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent += onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent += onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissed;

        MoPubManager.onAdClickedEvent += onAdClicked;

        allRewardedVideoAdUnits = new string[0];
        allInterstitialAdUnits = new string[0];
        allBannerAdUnits = new string[0];

        // The test nickname replaces all three dictionaries. The interstitial check below runs
        // after it, so the alternate interstitial units take precedence when both conditions hold.
        if (GameManager.instance.savedNickname == "Mopubtest")
        {
            _rewardedVideoDict = _rewardedVideoDictTest;
            _interstitialDict = _interstitialDictTest;
            _bannerDict = _bannerDictTest;
        }

        if (testOgury || GameManager.instance.savedNickname == "Ogurytest")
        {
            _interstitialDict = _interstitialOgury;
        }

        // Union also removes duplicates, so an id listed under two keys is requested only once.
        foreach (string[] unit in _rewardedVideoDict.Values)
        {
            allRewardedVideoAdUnits = allRewardedVideoAdUnits.Union(unit).ToArray();
        }

        foreach (string[] unit in _interstitialDict.Values)
        {
            allInterstitialAdUnits = allInterstitialAdUnits.Union(unit).ToArray();
        }

        foreach (string[] unit in _bannerDict.Values)
        {
            allBannerAdUnits = allBannerAdUnits.Union(unit).ToArray();
        }

        // Plugins are loaded for every unit kind before any request or banner creation.
        MoPub.loadRewardedVideoPluginsForAdUnits(allRewardedVideoAdUnits);
        MoPub.loadInterstitialPluginsForAdUnits(allInterstitialAdUnits);
        MoPub.loadBannerPluginsForAdUnits(allBannerAdUnits);

        // Mediation settings must be built before FetchVideos, which passes them with each
        // rewarded request.
        SetMediationSettings();

        // Rewarded video is initialised only when at least one rewarded unit exists.
        if (!IsAdUnitArrayNullOrEmpty(allRewardedVideoAdUnits))
        {
            MoPub.initializeRewardedVideo();
        }
        FetchVideos();

        FetchInterstitials();
    }

    // Unsubscribe when the scene that holds this manager is unloaded, so the static events do
    // not call back into a destroyed manager.
    void OnDestroy()
    {
        MoPubManager.onRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoShownEvent -= onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent -= onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;

        MoPubManager.onInterstitialLoadedEvent -= onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent -= onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent -= onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent -= onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent -= onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent -= onInterstitialDismissed;

        MoPubManager.onAdClickedEvent -= onAdClicked;
    }

    /// <summary>
    /// Forwards app pause and resume to the agent started in Start.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
            Supersonic.Agent.onPause();
        else
            Supersonic.Agent.onResume();
    }

    /// <summary>
    /// Builds two network entries holding fixed user-id and dialog texts. Each call appends to
    /// mediationSettings rather than replacing it.
    /// </summary>
    private void SetMediationSettings()
    {
        // Chartboost setting
        MoPubMediationSetting chartboostMediationSetting = new MoPubMediationSetting("Chartboost");
        chartboostMediationSetting.Add("customId", "the-user-id");

        // Vungle setting
        MoPubMediationSetting vungleMediationSetting = new MoPubMediationSetting("Vungle");
        vungleMediationSetting.Add("userId", "the-user-id");
        vungleMediationSetting.Add("cancelDialogBody", "Cancel Body");
        vungleMediationSetting.Add("cancelDialogCloseButton", "Shut it Down");
        vungleMediationSetting.Add("cancelDialogKeepWatchingButton", "Watch On");
        vungleMediationSetting.Add("cancelDialogTitle", "Cancel Title");

        mediationSettings.Add(chartboostMediationSetting);
        mediationSettings.Add(vungleMediationSetting);
    }

    #region Rewarded Ad methods

    /// <summary>
    /// In the editor a video always counts as ready, which matches ShowRewardedVideo granting the
    /// reward there without showing anything.
    /// </summary>
    public bool HasRewardedVideoReady()
    {
        if (Application.isEditor) return true;
        return rewardedVideoAdUnitsLoaded.Count > 0;
    }

    /// <summary>
    /// There is no editor shortcut here, so this is true only after a load event has arrived.
    /// </summary>
    public bool HasIntersitialReady()
    {
        return interstitialAdUnitsLoaded.Count > 0;
    }

    public void ShowRewardedVideo()
    {
        // In the editor the reward handler runs directly, with unit id "1".
        if (Application.isEditor)
        {
            onRewardedVideoSucceed("1");
            return;
        }
        if (HasRewardedVideoReady())
        {
            // Only the first loaded unit is shown. Clearing the list makes HasRewardedVideoReady
            // false until a new load event arrives.
            var adUnitIdToShow = rewardedVideoAdUnitsLoaded[0];
            // only play the same advertiser once
            rewardedVideoAdUnitsLoaded.Clear();

            MoPub.showRewardedVideo(adUnitIdToShow);
        }
    }

    /// <summary>
    /// Shows the first loaded interstitial and then forgets all loaded units, so the next show must
    /// wait for the refetch that onInterstitialShown starts.
    /// </summary>
    public void showInterstitial()
    {
        if (HasIntersitialReady())
        {
            Debug.Log("Calling show interstitial on " + interstitialAdUnitsLoaded[0]);
            MoPub.showInterstitialAd(interstitialAdUnitsLoaded[0]);
            interstitialAdUnitsLoaded.Clear();
        }
    }

    public void FetchVideos()
    {
        if (Application.isEditor) return;

        // Requests only when the timer is zero or the last batch is more than 60 seconds old, and
        // only if no video is loaded. For example, a batch at t=10 blocks further calls until
        // after t=70, but a failure handler that zeroes the timer allows a new batch at once.
        if (rewardedVideoFetchStartTime == 0 || (Time.time - rewardedVideoFetchStartTime) > 60f)
        {
            if (rewardedVideoAdUnitsLoaded.Count <= 0)
            {
                rewardedVideoFetchStartTime = Time.time;
                rewardedVideoAdUnitsLoaded = new List<string>();

                foreach (var adUnitId in allRewardedVideoAdUnits)
                {
                    MoPub.requestRewardedVideo(adUnitId, mediationSettings);
                }
            }
        }
    }

    public void FetchInterstitials()
    {
        if (GameManager.instance.noAds) return;
        // Uses the same 60-second throttle as FetchVideos but without the loaded-count check, so a
        // new batch discards interstitials that were already loaded. Nothing is requested while
        // noAds is set.
        if (interstitialFetchStartTime == 0 || (Time.time - interstitialFetchStartTime) > 60f)
        {
            interstitialFetchStartTime = Time.time;
            interstitialAdUnitsLoaded = new List<string>();
            foreach (var adUnitId in allInterstitialAdUnits)
            {
                MoPub.requestInterstitialAd(adUnitId);
            }
        }
    }

    /// <summary>
    /// Creates a bottom-centre banner for every banner unit and marks the banners as created.
    /// Nothing is created while noAds is set.
    /// </summary>
    public void FetchBanners()
    {
        if (GameManager.instance.noAds) return;
        foreach (var adUnitId in allBannerAdUnits)
        {
            MoPub.createBanner(adUnitId, MoPubAdPosition.BottomCenter);
        }
        bannerCreated = true;
    }

    #endregion

    private static bool IsAdUnitArrayNullOrEmpty(string[] adUnitArray)
    {
        return adUnitArray == null || adUnitArray.Length == 0;
    }

    public void ShowBanner()
    {
        if (!showBanner || GameManager.instance.noAds) return;

        // The first call creates the banners; later calls show the first Banner unit, which is the
        // same unit HideBanner hides.
        if (!bannerCreated) FetchBanners();
        else MoPub.showBanner(_bannerDict["Banner"][0], true);
    }

    public void HideBanner()
    {
        if (!showBanner || GameManager.instance.noAds) return;

        MoPub.showBanner(_bannerDict["Banner"][0], false);
    }

    #region Video Events

    /// <summary>
    /// Each load event appends its unit id, so the list keeps loaded units in the order they
    /// arrived.
    /// </summary>
    private void onRewardedVideoLoadedEvent(string adUnitId)
    {
        rewardedVideoAdUnitsLoaded.Add(adUnitId);
    }

    /// <summary>
    /// Subscribed to the shown event, so the reward applies as soon as the video is shown. It saves
    /// progress, then respawns with an extra life, plays the extra-life animation before
    /// respawning, or returns to the menu with extralife set. Finally it zeroes the timer and
    /// requests the next video.
    /// </summary>
    public void onRewardedVideoSucceed(string adUnitId)
    {
        Debug.Log("onRewardedVideoSucceed " + adUnitId);

        AnalyticsManager.LogRewardedVideo();

        GameManager.instance.SaveProgress();

        if (GameManager.instance.rewardedVideoMode == GameManager.RewardedVideoMode.extraLife)
        {
            GameManager.instance.SpawnPlayer();
            GameManager.instance.extralife = true;
        }

        else if (GameManager.instance.rewardedVideoMode == GameManager.RewardedVideoMode.instantExtraLife)
        {
            StartCoroutine(PlayExtraLife());
        }
        else
        {
            GameManager.instance.ShowMenu();
            GameManager.instance.extralife = true;
        }

        rewardedVideoFetchStartTime = 0f;
        rewardedVideoAdUnitsLoaded = new List<string>();

        FetchVideos();
    }

    /// <summary>
    /// Coroutine for the instant extra life. It marks the life as used, hides the offer screen,
    /// plays the animation, and respawns the player after Player.extraLifeAnimDuration seconds.
    /// </summary>
    private System.Collections.IEnumerator PlayExtraLife()
    {
        CellManager.instance.mainPlayer.GetComponent<Player>().extraLifeUsed = true;
        UIManager.instance.HideExtraLifeScreen();

        CellManager.instance.mainPlayer.GetComponent<Player>().ShowExtraLife();
        yield return new WaitForSeconds(Player.extraLifeAnimDuration);

        CellManager.instance.mainPlayer.GetComponent<Player>().Respawn();
    }

    /// <summary>
    /// The expired, failed-to-play and failed events all zero the timer and empty the list, so
    /// FetchVideos requests again immediately.
    /// </summary>
    public void onRewardedVideoExpired(string adUnitId)
    {
        rewardedVideoFetchStartTime = 0f;
        rewardedVideoAdUnitsLoaded = new List<string>();
        FetchVideos();
    }

    public void onRewardedVideoFailedToPlay(string adUnitId)
    {
        rewardedVideoFetchStartTime = 0f;
        rewardedVideoAdUnitsLoaded = new List<string>();
        FetchVideos();
    }

    public void onRewardedVideoFailed(string error)
    {
        rewardedVideoFetchStartTime = 0f;
        Debug.Log("Failed");
    }

    private void onRewardedVideoFailedEvent(string errorMsg)
    {
        rewardedVideoFetchStartTime = 0f;
        rewardedVideoAdUnitsLoaded = new List<string>();
        FetchVideos();
    }

    #endregion

    #region Interstitial Events		

    /// <summary>
    /// Appends the loaded interstitial id; showInterstitial uses the first entry in the list.
    /// </summary>
    private void onInterstitialLoaded(string adUnitId)
    {
        rewardedVideoFetchStartTime = 0f;
        interstitialAdUnitsLoaded.Add(adUnitId);
    }

    /// <summary>
    /// Failure and expiry drop all loaded units and bypass the throttle so a new request goes out
    /// immediately.
    /// </summary>
    private void onInterstitialFailed(string errorMsg)
    {
        interstitialFetchStartTime = 0f;
        interstitialAdUnitsLoaded = new List<string>();
        FetchInterstitials();
    }

    private void onInterstitialExpired(string adUnitId)
    {
        interstitialFetchStartTime = 0f;
        interstitialAdUnitsLoaded = new List<string>();
        FetchInterstitials();
    }

    /// <summary>
    /// Requests again as soon as an interstitial is shown, so loading the next one starts while
    /// this one is still displayed.
    /// </summary>
    private void onInterstitialShown(string adUnitId)
    {
        interstitialFetchStartTime = 0f;
        interstitialAdUnitsLoaded = new List<string>();
        FetchInterstitials();

        AnalyticsManager.LogGAetMX("InterstitialShown", 1f);
    }

    private void onInterstitialClicked(string adUnitId)
    {
        AnalyticsManager.AdsClicked();
        AnalyticsManager.LogGAetMX("InterstitialClicked", 1f);
    }

    /// <summary>
    /// Only zeroes the timer, because the refetch already happened when the ad was shown. This lets
    /// the next FetchInterstitials call request immediately.
    /// </summary>
    private void onInterstitialDismissed(string adUnitId)
    {
        interstitialFetchStartTime = 0f;

        AnalyticsManager.LogGAetMX("InterstitialDismissed", 1f);
    }

    #endregion

    #region Banner Events

    /// <summary>
    /// Banner clicks arrive through the generic ad-click event.
    /// </summary>
    private void onAdClicked(string adUnitId)
    {
        AnalyticsManager.AdsClicked();
        AnalyticsManager.LogCustomEvent("BannerClicked", 1f);
    }

    #endregion


    #region handler inner impls

    /// <summary>
    /// Handler for WPresage callbacks. It only logs each callback and changes no ad state.
    /// </summary>
    public class WHandlerImpl : WPresage.IADHandler
    {

        public void OnAdNotFound()
        {
            Debug.Log("onAdNotFound");
        }

        public void OnAdFound()
        {
            Debug.Log("onAdFound");
        }

        public void OnAdClosed()
        {
            Debug.Log("onAdClosed");
        }

        public void OnAdError(int code)
        {
            Debug.Log("onAdError");
        }

        public void OnAdDisplayed()
        {
            Debug.Log("onAdDisplayed");
        }

    }

    #endregion
}
