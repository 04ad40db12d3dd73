/*
 * Keeps the game's settings and progress in static fields that any script reads and writes
 * directly, and moves the saved ones to and from storage through the PreviewLabs PlayerPrefs
 * class, aliased so the calls read like Unity's own. Load reads each saved key with the field's
 * current value as its fallback. So it belongs before anything changes those fields, or a changed
 * value stands in for a key never saved. Save writes the same keys and then calls Flush.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Settings and progress shared by every scene. Load and Save go through PlayerPrefs; arrays are
/// stored one key per entry. The respawn point and the counters of a run live only in memory.
/// totalCoins is the player's cash, kept by PlayerData.
/// </summary>
public static class UserPrefs
{
    /// <summary>
    /// Both initializers below list exactly three values; C# requires an initializer to match a
    /// constant size, so changing this count means changing them too.
    /// </summary>
    private const int EpisodeCount = 3;
    /// <summary>
    /// starsAgainstLevel gets one slot per level of a single episode, so its keys run from
    /// starsAgainstLevel0 to starsAgainstLevel15, not one set per episode.
    /// </summary>
    public const int LevelsPerEpisode = 16;
    private const int SpecialPackageCount = 5;

    #region Saved settings and progress

    public static bool isSound = true;
    public static bool isTraffic = true;
    public static bool isRatesUS = false;
    public static bool isTutorialShown = false;

    /// <summary>
    /// Kept as an int cast from the enum so it can be stored with GetInt and SetInt.
    /// </summary>
    public static int accelerometerFactor = (int)Constants.ACCELEROMETER_STATE.STEER;

    /// <summary>
    /// 1-based: SceneManagerScript spawns vehicles[currentVehicle - 1], so 1 is the first prefab
    /// and 0 would be out of range.
    /// </summary>
    public static int currentVehicle = 1;
    public static int careerModeLevelNumber = 0;

    public static int currentEpisode = 1;
    public static int currentLevel = 1;
    public static int currentFontEpisode = 0;
    public static int unlockedEpisodeNumber = 1;
    public static bool isNewEpisodeUnlocked = false;

    /// <summary>
    /// Only the first episode starts unlocked, and each episode starts with one level open.
    /// </summary>
    public static bool[] episodeUnlockArray = new bool[EpisodeCount] { true, false, false };
    public static int[] unlockLevelsArrays = new int[EpisodeCount] { 1, 1, 1 };
    public static int[] starsAgainstLevel = new int[LevelsPerEpisode];
    public static bool[] specialPackagesBoughtArray = new bool[SpecialPackageCount];

    #endregion

    #region Not saved

    public static bool isAmazonBuild = false;

    // Set while a popup has muted the sound that was on, so closing it can turn sound back on.
    public static bool isAudioDisabled = false;

    public static GameObject RespawnPoint;
    public static Vector3 respawnPosition;
    public static Quaternion respawnRotation = Quaternion.identity;

    public static int hits;
    public static int mistakes;
    public static int timeBonus;
    public static int adCounter;

    #endregion

    /// <summary>
    /// Each access goes through SingeltonBase&lt;PlayerData&gt;.Instance, which creates a
    /// PlayerData object if none is found in the scene.
    /// </summary>
    public static int totalCoins
    {
        get
        {
            return SingeltonBase<PlayerData>.Instance.playerStats.currentCash;
        }
        // A compound update such as totalCoins += 50 reads currentCash, writes the sum back and
        // then calls RefreshStatus once.
        set
        {
            SingeltonBase<PlayerData>.Instance.playerStats.currentCash = value;
            SingeltonBase<PlayerData>.Instance.RefreshStatus();
        }
    }

    /// <summary>
    /// The values in memory are the defaults for keys that were never saved.
    /// </summary>
    public static void Load()
    {
        // On a first run nothing is stored, so each field keeps the value from its initializer
        // above.
        isSound = PlayerPrefs.GetBool("isSound", isSound);
        isTraffic = PlayerPrefs.GetBool("isTraffic", isTraffic);
        isRatesUS = PlayerPrefs.GetBool("isRatesUS", isRatesUS);
        isTutorialShown = PlayerPrefs.GetBool("isTutorialShown", isTutorialShown);

        accelerometerFactor = PlayerPrefs.GetInt("accelerometerFactor", accelerometerFactor);

        currentVehicle = PlayerPrefs.GetInt("currentVehicle", currentVehicle);
        careerModeLevelNumber = PlayerPrefs.GetInt("careerModeLevelNumber", careerModeLevelNumber);

        currentEpisode = PlayerPrefs.GetInt("currentEpisode", currentEpisode);
        currentLevel = PlayerPrefs.GetInt("currentLevel", currentLevel);
        currentFontEpisode = PlayerPrefs.GetInt("currentFontEpisode", currentFontEpisode);
        unlockedEpisodeNumber = PlayerPrefs.GetInt("unlockedEpisodeNumber", unlockedEpisodeNumber);
        isNewEpisodeUnlocked = PlayerPrefs.GetBool("isNewEpisodeUnlocked", isNewEpisodeUnlocked);

        // The loops follow the array lengths, so they read exactly the keys Save writes, for
        // example episodeUnlock0 to episodeUnlock2.
        for (int i = 0; i < episodeUnlockArray.Length; i++)
        {
            episodeUnlockArray[i] = PlayerPrefs.GetBool("episodeUnlock" + i, episodeUnlockArray[i]);
        }
        for (int i = 0; i < unlockLevelsArrays.Length; i++)
        {
            unlockLevelsArrays[i] = PlayerPrefs.GetInt("unlockLevels" + i, unlockLevelsArrays[i]);
        }
        for (int i = 0; i < starsAgainstLevel.Length; i++)
        {
            starsAgainstLevel[i] = PlayerPrefs.GetInt("starsAgainstLevel" + i, starsAgainstLevel[i]);
        }
        for (int i = 0; i < specialPackagesBoughtArray.Length; i++)
        {
            specialPackagesBoughtArray[i] = PlayerPrefs.GetBool("specialPackageBought" + i, specialPackagesBoughtArray[i]);
        }
    }

    public static void Save()
    {
        PlayerPrefs.SetBool("isSound", isSound);
        PlayerPrefs.SetBool("isTraffic", isTraffic);
        PlayerPrefs.SetBool("isRatesUS", isRatesUS);
        PlayerPrefs.SetBool("isTutorialShown", isTutorialShown);

        PlayerPrefs.SetInt("accelerometerFactor", accelerometerFactor);

        PlayerPrefs.SetInt("currentVehicle", currentVehicle);
        PlayerPrefs.SetInt("careerModeLevelNumber", careerModeLevelNumber);

        PlayerPrefs.SetInt("currentEpisode", currentEpisode);
        PlayerPrefs.SetInt("currentLevel", currentLevel);
        PlayerPrefs.SetInt("currentFontEpisode", currentFontEpisode);
        PlayerPrefs.SetInt("unlockedEpisodeNumber", unlockedEpisodeNumber);
        PlayerPrefs.SetBool("isNewEpisodeUnlocked", isNewEpisodeUnlocked);

        for (int i = 0; i < episodeUnlockArray.Length; i++)
        {
            PlayerPrefs.SetBool("episodeUnlock" + i, episodeUnlockArray[i]);
        }
        for (int i = 0; i < unlockLevelsArrays.Length; i++)
        {
            PlayerPrefs.SetInt("unlockLevels" + i, unlockLevelsArrays[i]);
        }
        for (int i = 0; i < starsAgainstLevel.Length; i++)
        {
            PlayerPrefs.SetInt("starsAgainstLevel" + i, starsAgainstLevel[i]);
        }
        for (int i = 0; i < specialPackagesBoughtArray.Length; i++)
        {
            PlayerPrefs.SetBool("specialPackageBought" + i, specialPackagesBoughtArray[i]);
        }

        // Called after every key is set.
        PlayerPrefs.Flush();
    }
}
