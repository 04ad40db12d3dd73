using UnityEngine;

/// <summary>
/// Episode carousel: unlocks episodes in UserPrefs and draws a lock overlay over each episode
/// still locked. Episodes are numbered from 1; episode n is entry n - 1 of
/// UserPrefs.episodeUnlockArray and of episodeLockOverlays.
/// </summary>
public class CarouselEventListenerNew : MonoBehaviour
{
    public GameObject[] episodeLockOverlays;

    void Start()
    {
        updateOverlay();
    }

    /// <summary>
    /// An episode number outside the array is ignored.
    /// </summary>
    public void UnlockEpisdoe(int episodeNumber)
    {
        if (episodeNumber >= 1 && episodeNumber <= UserPrefs.episodeUnlockArray.Length)
        {
            UserPrefs.episodeUnlockArray[episodeNumber - 1] = true;
            UserPrefs.Save();
        }
    }

    public void updateOverlay()
    {
        for (int i = 0; i < episodeLockOverlays.Length; i++)
        {
            episodeLockOverlays[i].SetActive(!UserPrefs.episodeUnlockArray[i]);
        }
    }
}
