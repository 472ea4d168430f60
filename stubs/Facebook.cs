// Stand-in for Facebook.Unity (the Facebook SDK): Init marks the SDK initialized and calls its
// callback; the calls are logged with Debug.Log and do nothing else.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        static FB() { Host.Resetting += () => IsInitialized = false; }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Debug.Log("FB: init");
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { Debug.Log("FB: activate app"); }
    }
}
