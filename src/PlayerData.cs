/*
 * Keeps one player profile alive across scenes and mirrors it to PreviewLabs PlayerPrefs. Start
 * sets the quality default, then Initialize logs the launch event and schedules Load 0.3 seconds
 * later. Load reads each key with the current field value as its default and saves straight back.
 * AddCoins, SubtractCoins and AddXP change the stats, copy the change into SceneManagerScript's
 * session totals during gameplay only, and save. License upgrades are announced through
 * liceseUpgradeEvent.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Persistent player profile: settings, cash, XP, licence and selfie. Changes are written
/// straight to PlayerPrefs, except the distance, which the next RefreshStatus saves.
/// </summary>
public class PlayerData : SingeltonBase<PlayerData>
{
    /// <summary>
    /// Callback type for liceseUpgradeEvent; it takes no arguments, so listeners read
    /// currentLicense themselves.
    /// </summary>
    public delegate void LicenseUpgradeEvent ();
    

    /// <summary>
    /// Static prices, not part of Save or Load.
    /// </summary>
    public static int freeModeUnlockPrice = 10000;
    public static int proLicenseUpgradeCost = 5000;
    public static int masterLicenseUpgradeCost = 10000;

    #region Public variables

    public string name = "Player";
    /// <summary>
    /// Not read or written by Load or Save, so it starts from this value on each launch.
    /// </summary>
    public bool isCareerModeObjectiveShown = false;
    public bool isFreeModeUnlocked = false;

    public bool isFacebookRewarded = false;
    public bool isTwitterRewarded = false;
    public bool isReviewRewarded = false;

    public bool isPicInverted = false;
    public bool isAvatarInverted = false;

    public TaxiDataTypes.LicenseTypes currentLicense = TaxiDataTypes.LicenseTypes.Beginner;
    public TaxiDataTypes.TransmissionValue transmission = TaxiDataTypes.TransmissionValue.Manual;
    public TaxiDataTypes.PlayerStats playerStats;
    public TaxiDataTypes.GraphicsQualityValue graphicsQuality = TaxiDataTypes.GraphicsQualityValue.Low;
    public TaxiDataTypes.SpeedMetricsValue speedMetric = TaxiDataTypes.SpeedMetricsValue.KMPH;

    /// <summary>
    /// Not part of Load or Save.
    /// </summary>
    public int tiltSensitivity;

    public int currentVehicleID = 1;

    public int currentAvatar = 0;

    public Sprite[] AvatarImages;

    public Texture2D playerSelfie = null;


    #endregion


    public LicenseUpgradeEvent liceseUpgradeEvent;


    

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Start ()
    {
        SetQuality();
        Initialize();
	}
	
    public void Initialize()
    {
        GAManager.Instance.LogDesignEvent("GameLaunch:Splash");
        
        Invoke("Load", 0.3f);
       
    }

    public void RefreshStatus ()
    {
        Save();
    }

    void Load()
    {
        // UserPrefs loads its own values before the keys below are read.
        UserPrefs.Load();

        isPicInverted = PlayerPrefs.GetBool("isPicInverted", isPicInverted);

        isFreeModeUnlocked = PlayerPrefs.GetBool("playerIsFreeModeUnlocked", isFreeModeUnlocked);

        isFacebookRewarded = PlayerPrefs.GetBool("playerIsFacebookRewarded", isFacebookRewarded);
        isTwitterRewarded = PlayerPrefs.GetBool("playerIsTwitterRewarded", isTwitterRewarded);
        isReviewRewarded = PlayerPrefs.GetBool("playerIsReviewRewarded", isReviewRewarded);

        name = PlayerPrefs.GetString("playerName", name);

        currentLicense = (TaxiDataTypes.LicenseTypes)PlayerPrefs.GetInt("playercurrentLicense", (int)currentLicense);
        graphicsQuality = (TaxiDataTypes.GraphicsQualityValue)PlayerPrefs.GetInt("graphicsQuality", (int)graphicsQuality);
        speedMetric = (TaxiDataTypes.SpeedMetricsValue)PlayerPrefs.GetInt("speedMetric", (int)speedMetric);

        playerStats.customersServed = PlayerPrefs.GetInt("playerCustomersServed", playerStats.customersServed);
        playerStats.distanceTravel = PlayerPrefs.GetInt("playerDistanceTravel", playerStats.distanceTravel);
        playerStats.currentCash = PlayerPrefs.GetInt("playerCurrentCash", playerStats.currentCash);
        playerStats.totalCashEarned = PlayerPrefs.GetInt("playerTotalCash", playerStats.totalCashEarned);
        playerStats.currentXP = PlayerPrefs.GetInt("playerCurrentXP", playerStats.currentXP);

        currentVehicleID = PlayerPrefs.GetInt("playerCurrentVehicle", currentVehicleID);

        currentAvatar = PlayerPrefs.GetInt("playerCurrentAvatar", currentAvatar);

        transmission = (TaxiDataTypes.TransmissionValue)PlayerPrefs.GetInt("transmissionValue", (int)transmission);

        LoadPlayerAvatar();

        // Saving right after loading stores the defaults for any keys that were missing, so every
        // key exists afterward.
        RefreshStatus();
    }

    void Save ()
    {
        PlayerPrefs.SetBool("isPicInverted", isPicInverted);
        PlayerPrefs.SetBool("playerIsFreeModeUnlocked", isFreeModeUnlocked);

        PlayerPrefs.SetBool("playerIsFacebookRewarded", isFacebookRewarded);
        PlayerPrefs.SetBool("playerIsTwitterRewarded", isTwitterRewarded);
        PlayerPrefs.SetBool("playerIsReviewRewarded", isReviewRewarded);

        PlayerPrefs.SetString("playerName", name);

        PlayerPrefs.SetInt("playercurrentLicense", (int)currentLicense);
        PlayerPrefs.SetInt("graphicsQuality", (int)graphicsQuality);
        PlayerPrefs.SetInt("speedMetric", (int)speedMetric);

        PlayerPrefs.SetInt("playerCurrentVehicle", currentVehicleID);

        PlayerPrefs.SetInt("playerCurrentAvatar", currentAvatar);

        PlayerPrefs.SetInt("transmissionValue", (int)transmission);

        PlayerPrefs.SetInt("playerCustomersServed", playerStats.customersServed);
        PlayerPrefs.SetInt("playerDistanceTravel", playerStats.distanceTravel);
        PlayerPrefs.SetInt("playerCurrentCash", playerStats.currentCash);
        PlayerPrefs.SetInt("playerTotalCash", playerStats.totalCashEarned);
        PlayerPrefs.SetInt("playerCurrentXP", playerStats.currentXP);

        // Flush runs on every Save, and Save runs after each coin or XP change.
        PlayerPrefs.Flush();
    }

    /// <summary>
    /// Cash never goes below zero; when it would, the session's cashEarned is also set to 0. With
    /// 100 cash and 30 earned this session, subtracting 150 gives -50, so cash becomes 0 and
    /// cashEarned 0, not -120.
    /// </summary>
    public void SubtractCoins (int coins)
    {
        playerStats.currentCash -= coins;

        if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY)
        {
            SceneManagerScript.Instance.cashEarned -= coins;
            
        }

        if (playerStats.currentCash < 0)
        {
            playerStats.currentCash = 0;

            if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY)
            {
                SceneManagerScript.Instance.cashEarned = 0;
            }
        }
        
        if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY)
        {
            SceneManagerScript.Instance.updateCashCount();
        }

        RefreshStatus();
    }

    /// <summary>
    /// Raises both the spendable cash and the lifetime total. The license check reads XP only, so
    /// coins alone never upgrade it.
    /// </summary>
    public void AddCoins (int coins)
    {
        playerStats.currentCash += coins;
        playerStats.totalCashEarned += coins;

        if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY)
        {
            SceneManagerScript.Instance.cashEarned += coins;
            SceneManagerScript.Instance.updateCashCount();
        }

        CheckLicenseStatus();

        RefreshStatus();
    }

    public void AddXP (int xp)
    {
        playerStats.currentXP += xp;
        // The license check runs before the session total changes, and the session xpEarned rises
        // only during gameplay.
        CheckLicenseStatus();
        if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY)
        {
            SceneManagerScript.Instance.xpEarned += xp;
        }

        RefreshStatus();
    }

    /// <summary>
    /// Sets the total rather than adding to it, and every call costs the current vehicle 0.009
    /// health.
    /// </summary>
    public void updateDistance(int distance)
    {
        playerStats.distanceTravel = distance;
        VehicleManager.Instance.DamageHealth(0.009f);
    }

    /// <summary>
    /// Moves up at most one level per call, and only when XP is strictly above the threshold: 1000
    /// XP stays Beginner, 1001 gives Pro. A jump from 900 to 6000 XP gives Pro now and Master on
    /// the next call; Master has no further step.
    /// </summary>
    void CheckLicenseStatus ()
    {
        switch (currentLicense)
        {
        case TaxiDataTypes.LicenseTypes.Beginner:
            if (playerStats.currentXP > 1000)
            {
                currentLicense = TaxiDataTypes.LicenseTypes.Pro;
                NotifyLicenseUpgrade();
            }
            break;

        case TaxiDataTypes.LicenseTypes.Pro:
            if (playerStats.currentXP > 5000)
            {
                currentLicense = TaxiDataTypes.LicenseTypes.Master;
                NotifyLicenseUpgrade();
            }
            break;

        default:
            break;
        }
    }

    void NotifyLicenseUpgrade ()
    {
        // The null check covers the case with no subscribers.
        if (liceseUpgradeEvent != null)
        {
            liceseUpgradeEvent();
        }
    }

    /// <summary>
    /// Writes PlayerSelfie.png in persistentDataPath, then decodes the same bytes into
    /// playerSelfie; LoadImage replaces the 2×2 placeholder size. Any exception is logged and
    /// swallowed, so a failed write leaves the previous selfie, flag and avatar choice in place.
    /// </summary>
    public void SavePlayerAvatar(byte[] bytes,bool isInverted)
    {
        try
        {            
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/PlayerSelfie.png", bytes);
            playerSelfie = new Texture2D(2, 2);
            playerSelfie.LoadImage(bytes);
            isPicInverted = isInverted;
            currentAvatar = (int)TaxiDataTypes.CharacterAvatars.Player;
            RefreshStatus();
        }
        catch (Exception e)
        {
            Debug.Log("TT: Save File Exception"+e);
        }
    }

    public void LoadPlayerAvatar()
    {
    
        try
        {
            // A missing or empty file leaves playerSelfie as it was.
            if (System.IO.File.Exists(Application.persistentDataPath + "/PlayerSelfie.png"))
            {
                byte[] pngBytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/PlayerSelfie.png");
                if (pngBytes.Length > 0)
                {
                    playerSelfie = new Texture2D(2, 2);
                    playerSelfie.LoadImage(pngBytes);
                }
            }

        }
        catch (Exception e)
        {
            Debug.Log("TT: Loads File Exception" + e);
        }
    }

    /// <summary>
    /// Returns null when no selfie has been saved or loaded.
    /// </summary>
    public Texture2D GetPlayerSelfie()
    {
        if(playerSelfie != null)
        {
            return playerSelfie;
        }
        return null;
    }

    void SetQuality()
    {
        // Devices with more than 3000 MB of memory default to High. Load runs later and reads a
        // stored setting over it, so High stays only when none has been saved.
        if (SystemInfo.systemMemorySize > 3000)
            graphicsQuality = TaxiDataTypes.GraphicsQualityValue.High;

        StartCoroutine(ChangeQualityLevel());
    }

    IEnumerator ChangeQualityLevel()
    {
        yield return new WaitForSeconds(1f);
        
        // Acts only on High, setting quality level 5 without expensive changes; other settings
        // leave the current level as it is. The one-second wait lets Load, scheduled at 0.3
        // seconds, supply the stored value first.
        if (graphicsQuality == TaxiDataTypes.GraphicsQualityValue.High)
        {
            if(QualitySettings.GetQualityLevel() != 5)
            {
                QualitySettings.SetQualityLevel(5, false);
            }
                
            graphicsQuality = TaxiDataTypes.GraphicsQualityValue.High;
            
        }

        yield return new WaitForEndOfFrame();
        
    }
}
