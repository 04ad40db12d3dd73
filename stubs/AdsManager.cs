// Stand-in for the game's ad network manager: no ad is ever available, so no video plays and no
// reward is ever paid.
using UnityEngine;

/// <summary>Ads, reached as SingeltonBase&lt;AdsManager&gt;.Instance.</summary>
public class AdsManager : MonoBehaviour
{
    public bool isLevelStart;

    public void ShowRewardedVideo()
    {
        Debug.Log("AdsManager: no rewarded video available");
    }

    public void HideOverallCP()
    {
        Debug.Log("AdsManager: no cross promotion shown");
    }
}
