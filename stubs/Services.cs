// Stand-ins for the Facebook SDK for Unity (Facebook.Unity.FB) and the GameAnalytics SDK for Unity
// (GameAnalyticsSDK.GameAnalytics): they send nothing anywhere and write to the player's log what they are asked to do.
// Not the makers' code.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            Debug.Log("FB.Init");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics.Initialize");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics.NewDesignEvent " + eventName + " " + eventValue);
        }
    }
}
