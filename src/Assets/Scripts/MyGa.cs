/*
 * Sends GameAnalytics design events about progress: the level reached, bucketed round and level
 * durations, and the level on which a game over happens. Each event name is a colon-separated path
 * with a value of 1. A single scene instance is reached through the static field, which UiManager
 * uses after a level is completed and on game over. A PlayerPrefs flag makes sure the
 * first-game-over event is sent only once per device.
 */
using UnityEngine;

public class MyGa : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static MyGa instance;
    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// UiManager calls this after incrementing the level, so finishing level 3 reports 4.
    /// </summary>
    public void ReachedLevel(int level)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:ReachedLevels:" + level.ToString(), 1f);
    }

    /// <summary>
    /// Sends the first bucket whose upper bound is at least the duration. The bounds are inclusive,
    /// so 10 gives "10" and 10.5 gives "20". Anything over 500 gives the overflow bucket, and zero
    /// or negative values give "10".
    /// </summary>
    public void RoundDuration(float duration)
    {
        if (duration <=10)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:10", 1f);
        }
        else if (duration <= 20)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:20", 1f);
        }
        else if (duration <= 50)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:50", 1f);
        }
        else if (duration <= 75)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:75", 1f);
        }
        else if (duration <= 100)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:100", 1f);
        }
        else if (duration <= 150)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:150", 1f);
        }
        else if (duration <= 250)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:250", 1f);
        }
        else if (duration <= 500)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:500", 1f);
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:RoundDuration:>500++", 1f);
        }

    }

    /// <summary>
    /// Uses the same inclusive bucketing as RoundDuration, in steps of 10 up to 80. For example, 35
    /// gives "40" and 81 gives the overflow bucket.
    /// </summary>
    public void LevelDuration(float duration)
    {
        if (duration <= 10)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:10", 1f);
        }
        else if (duration <= 20)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:20", 1f);
        }
        else if (duration <= 30)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:30", 1f);
        }
        else if (duration <= 40)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:40", 1f);
        }
        else if (duration <= 50)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:50", 1f);
        }
        else if (duration <= 60)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:60", 1f);
        }
        else if (duration <= 70)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:70", 1f);
        }
        else if (duration <= 80)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:80", 1f);
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:LevelDuration:>80++", 1f);
        }
    }
    /// <summary>
    /// UiManager.GameOver calls this without changing the level, so UserLevel is the level the
    /// player was on.
    /// </summary>
    public void GameOverLevel()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:GameOverrLevel:"+ LevelParameters.UserLevel.ToString(), 1f);
        
        // The check only compares against 0, so any nonzero stored value counts as already sent.
        // The flag persists across sessions.
        if (PlayerPrefs.GetInt("FirstGameOverrLevel", 0) == 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MyMetaData:FirstGameOverrLevel:"+ LevelParameters.UserLevel.ToString(), 1f);

            PlayerPrefs.SetInt("FirstGameOverrLevel", 23213);
        }
    }
}
