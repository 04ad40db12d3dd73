// Stand-in for the GameAnalytics Unity SDK: design and progression events go to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    /// <summary>The SDK's event calls; each event is written to the log.</summary>
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design event: " + eventName);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, params string[] progression)
        {
            Debug.Log("GameAnalytics progression event: " + progressionStatus + " " + string.Join(":", progression));
        }
    }
}
