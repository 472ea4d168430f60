// Stand-in for the ad SDKs (MoPub with its mediation settings, Supersonic, Ogury's WPresage): every
// request is filled at the next frame through MoPubManager's events; a shown rewarded video counts
// as watched (onRewardedVideoShownEvent), an interstitial is shown then dismissed. Each call is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition { BottomCenter }

public class MoPubMediationSetting : Dictionary<string, object>
{
    public MoPubMediationSetting(string adVendor) { Add("adVendor", adVendor); }
}

public static class MoPubManager
{
    public static event Action<string> onRewardedVideoLoadedEvent, onRewardedVideoShownEvent, onRewardedVideoExpiredEvent,
        onRewardedVideoFailedToPlayEvent, onRewardedVideoFailedEvent;
    public static event Action<string> onInterstitialLoadedEvent, onInterstitialFailedEvent, onInterstitialExpiredEvent,
        onInterstitialShownEvent, onInterstitialClickedEvent, onInterstitialDismissedEvent;
    public static event Action<string> onAdClickedEvent;

    static readonly NextFrame pending = new NextFrame();

    static MoPubManager()
    {
        Host.Resetting += () =>
        {
            onRewardedVideoLoadedEvent = onRewardedVideoShownEvent = onRewardedVideoExpiredEvent = null;
            onRewardedVideoFailedToPlayEvent = onRewardedVideoFailedEvent = null;
            onInterstitialLoadedEvent = onInterstitialFailedEvent = onInterstitialExpiredEvent = null;
            onInterstitialShownEvent = onInterstitialClickedEvent = onInterstitialDismissedEvent = null;
            onAdClickedEvent = null;
            MoPub.loadedRewarded.Clear();
            MoPub.loadedInterstitials.Clear();
        };
    }

    internal enum Kind { RewardedLoaded, RewardedShown, RewardedFailedToPlay, InterstitialLoaded, InterstitialShown, InterstitialDismissed, InterstitialFailed }

    // Raises the event at the next frame (read at that time, so handlers added meanwhile get it).
    internal static void Later(Kind kind, string arg)
    {
        pending.Add(() =>
        {
            Action<string> e = null;
            switch (kind)
            {
                case Kind.RewardedLoaded: e = onRewardedVideoLoadedEvent; break;
                case Kind.RewardedShown: e = onRewardedVideoShownEvent; break;
                case Kind.RewardedFailedToPlay: e = onRewardedVideoFailedToPlayEvent; break;
                case Kind.InterstitialLoaded: e = onInterstitialLoadedEvent; break;
                case Kind.InterstitialShown: e = onInterstitialShownEvent; break;
                case Kind.InterstitialDismissed: e = onInterstitialDismissedEvent; break;
                case Kind.InterstitialFailed: e = onInterstitialFailedEvent; break;
            }
            if (e != null) e(arg);
        });
    }
}

public static class MoPub
{
    internal static readonly HashSet<string> loadedRewarded = new HashSet<string>();
    internal static readonly HashSet<string> loadedInterstitials = new HashSet<string>();

    static void Log(string s) { Debug.Log("MoPub: " + s); }

    /// <summary>
    /// These plugin loaders only write to the Unity log, while the real MoPub SDK sets up its
    /// native plugins for the listed ad units.
    /// </summary>
    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { Log("load rewarded video plugins for " + string.Join(", ", adUnitIds)); }
    public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds) { Log("load interstitial plugins for " + string.Join(", ", adUnitIds)); }
    public static void loadBannerPluginsForAdUnits(string[] adUnitIds) { Log("load banner plugins for " + string.Join(", ", adUnitIds)); }
    public static void initializeRewardedVideo() { Log("initialize rewarded video"); }

    /// <summary>
    /// Every request succeeds here. The unit is marked loaded and onRewardedVideoLoadedEvent fires
    /// at the next frame with no network fetch. The real SDK loads asynchronously and can raise
    /// onRewardedVideoFailedEvent instead.
    /// </summary>
    public static void requestRewardedVideo(string adUnitId, List<MoPubMediationSetting> mediationSettings)
    {
        Log("request rewarded video " + adUnitId + " (" + (mediationSettings == null ? 0 : mediationSettings.Count) + " mediation settings)");
        loadedRewarded.Add(adUnitId);
        MoPubManager.Later(MoPubManager.Kind.RewardedLoaded, adUnitId);
    }

    public static void showRewardedVideo(string adUnitId)
    {
        if (!loadedRewarded.Remove(adUnitId))
        {
            Log("rewarded video " + adUnitId + " is not loaded");
            MoPubManager.Later(MoPubManager.Kind.RewardedFailedToPlay, adUnitId);
            return;
        }
        Log("show rewarded video " + adUnitId + " (watched)");
        MoPubManager.Later(MoPubManager.Kind.RewardedShown, adUnitId);
    }

    public static void requestInterstitialAd(string adUnitId)
    {
        Log("request interstitial " + adUnitId);
        loadedInterstitials.Add(adUnitId);
        MoPubManager.Later(MoPubManager.Kind.InterstitialLoaded, adUnitId);
    }

    /// <summary>
    /// In this stub a loaded interstitial raises shown and then dismissed on the same next frame.
    /// The real SDK raises dismissed only when the player closes the ad.
    /// </summary>
    public static void showInterstitialAd(string adUnitId)
    {
        if (!loadedInterstitials.Remove(adUnitId))
        {
            Log("interstitial " + adUnitId + " is not loaded");
            MoPubManager.Later(MoPubManager.Kind.InterstitialFailed, "not loaded: " + adUnitId);
            return;
        }
        Log("show interstitial " + adUnitId);
        MoPubManager.Later(MoPubManager.Kind.InterstitialShown, adUnitId);
        MoPubManager.Later(MoPubManager.Kind.InterstitialDismissed, adUnitId);
    }

    public static void createBanner(string adUnitId, MoPubAdPosition position) { Log("create banner " + adUnitId + " at " + position); }
    public static void showBanner(string adUnitId, bool shouldShow) { Log((shouldShow ? "show" : "hide") + " banner " + adUnitId); }
}

namespace Supersonic
{
    public static class Agent
    {
        public static void start() { Debug.Log("Supersonic: start"); }
        public static void onPause() { Debug.Log("Supersonic: pause"); }
        public static void onResume() { Debug.Log("Supersonic: resume"); }
    }
}

public static class WPresage
{
    public interface IADHandler
    {
        void OnAdNotFound();
        void OnAdFound();
        void OnAdClosed();
        void OnAdError(int code);
        void OnAdDisplayed();
    }

    public static void Initialize() { Debug.Log("WPresage: initialize"); }
}
