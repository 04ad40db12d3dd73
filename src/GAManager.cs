using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Analytics front: design and progression events go to GameAnalytics. Kept across scene loads.
/// </summary>
public class GAManager : SingeltonBase<GAManager>
{
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void LogDesignEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }

    /// <summary>
    /// The three names go to the SDK as the progression's levels; the score is not sent.
    /// </summary>
    public void LogProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
    {
        GameAnalytics.NewProgressionEvent(status, progression01, progression02, progression03);
    }
}
