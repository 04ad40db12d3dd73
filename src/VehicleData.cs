/*
 * Holds one vehicle's shop settings and owned state, and mirrors the saved part to PreviewLabs
 * PlayerPrefs. Initialize calls Load, which reads each key with the field's present value as its
 * default. Load then calls RefreshStatus, which calls Save to write every field back and flush.
 * Callers change fields and then call RefreshStatus to keep the change.
 */
using System;
using UnityEngine;
using PreviewLabs;

/// <summary>
/// Paint, rims and performance upgrades bought for one vehicle. Colour and rim slot 0 are owned
/// from the start.
/// </summary>
[Serializable]
public class VehicleUpgradesData
{
    public int currentColor = 0;
    public int currentWheel = 0;

    /// <summary>
    /// Index i here matches index i of colorUnlockPrice. Load and Save walk this array's length, so
    /// five keys, ColorUnlocked0 to ColorUnlocked4, are stored.
    /// </summary>
    public bool[] colorUnlocked = { true, false, false, false, false };
    /// <summary>
    /// Load and Save never read or write any price array, so prices are not kept in PlayerPrefs.
    /// </summary>
    public int[] colorUnlockPrice = { 0, 500, 750, 1000, 1500 };

    public bool[] wheelUnlocked = { true, false, false, false, false, false };
    public int[] wheelUnlockPrice = { 0, 500, 750, 1000, 1500, 2000 };

    /// <summary>
    /// A level of n means n upgrades bought, and entry n of the matching price array is the next
    /// one's cost. For example, engine level 1 means the next upgrade costs 2000, and level 3 runs
    /// past the array.
    /// </summary>
    public int engineUpgradeLevel = 0;
    public int brakesUpgradeLevel = 0;
    public int transmissionUpgradeLevel = 0;
    public int suspensionUpgradeLevel = 0;

    public int[] engineUpgradePrice = { 1000, 2000, 3000 };
    public int[] brakesUpgradePrice = { 1000, 2000, 3000 };
    public int[] transmissionUpgradePrice = { 1000, 2000, 3000 };
    public int[] suspensionUpgradePrice = { 1000, 2000, 3000 };
}

/// <summary>
/// One vehicle of VehicleManager.vehiclesDataArray: its shop settings and what the player owns of
/// it. The saved part goes under keys starting with "vehicle" and the vehicle's id; the field
/// values are the defaults for a vehicle never saved.
/// </summary>
[Serializable]
public class VehicleData
{
    /// <summary>
    /// id is part of every save key, so vehicles with the same id read and write the same entries.
    /// </summary>
    public int id;
    public float health = 1.0f;
    public string registrationText = "Player";
    public bool isLocked = true;
    public int price;
    public int repairPrice;

    public float engineStats;
    public float weightStats;
    public float torqueStats;

    public Color[] vehicleBodyColors = new Color[VehicleManager.TotalColorsPerVehicle];

    public VehicleUpgradesData upgradesData = new VehicleUpgradesData();

    /// <summary>
    /// Loads at once; VehicleManager already spaces the vehicles out in time.
    /// </summary>
    public void Initialize()
    {
        Load();
    }

    /// <summary>
    /// Only writes: it saves the current fields and flushes, and reads nothing back.
    /// </summary>
    public void RefreshStatus()
    {
        Save();
    }

    string Key(string name)
    {
        // Plain concatenation with no separator: id 3 with "Health" gives "vehicle3Health", and id
        // 1 with "ColorUnlocked2" gives "vehicle1ColorUnlocked2".
        return "vehicle" + id + name;
    }

    void Load()
    {
        // A missing key returns the default passed in, which is the field itself, so unsaved
        // vehicles keep their initial values.
        health = PreviewLabs.PlayerPrefs.GetFloat(Key("Health"), health);
        registrationText = PreviewLabs.PlayerPrefs.GetString(Key("RegistrationText"), registrationText);
        isLocked = PreviewLabs.PlayerPrefs.GetBool(Key("IsLocked"), isLocked);

        upgradesData.currentColor = PreviewLabs.PlayerPrefs.GetInt(Key("CurrentColor"), upgradesData.currentColor);
        upgradesData.currentWheel = PreviewLabs.PlayerPrefs.GetInt(Key("CurrentWheel"), upgradesData.currentWheel);
        // The key count follows the array length, so a slot added to the array later finds no key
        // and keeps its initialiser value.
        for (int i = 0; i < upgradesData.colorUnlocked.Length; i++)
        {
            upgradesData.colorUnlocked[i] = PreviewLabs.PlayerPrefs.GetBool(Key("ColorUnlocked" + i), upgradesData.colorUnlocked[i]);
        }
        for (int i = 0; i < upgradesData.wheelUnlocked.Length; i++)
        {
            upgradesData.wheelUnlocked[i] = PreviewLabs.PlayerPrefs.GetBool(Key("WheelUnlocked" + i), upgradesData.wheelUnlocked[i]);
        }

        upgradesData.engineUpgradeLevel = PreviewLabs.PlayerPrefs.GetInt(Key("EngineUpgradeLevel"), upgradesData.engineUpgradeLevel);
        upgradesData.brakesUpgradeLevel = PreviewLabs.PlayerPrefs.GetInt(Key("BrakesUpgradeLevel"), upgradesData.brakesUpgradeLevel);
        upgradesData.transmissionUpgradeLevel = PreviewLabs.PlayerPrefs.GetInt(Key("TransmissionUpgradeLevel"), upgradesData.transmissionUpgradeLevel);
        upgradesData.suspensionUpgradeLevel = PreviewLabs.PlayerPrefs.GetInt(Key("SuspensionUpgradeLevel"), upgradesData.suspensionUpgradeLevel);

        // Writing back right after reading means every key exists after the first load, including
        // the defaults of a new vehicle.
        RefreshStatus();
    }

    void Save()
    {
        PreviewLabs.PlayerPrefs.SetFloat(Key("Health"), health);
        PreviewLabs.PlayerPrefs.SetString(Key("RegistrationText"), registrationText);
        PreviewLabs.PlayerPrefs.SetBool(Key("IsLocked"), isLocked);

        PreviewLabs.PlayerPrefs.SetInt(Key("CurrentColor"), upgradesData.currentColor);
        PreviewLabs.PlayerPrefs.SetInt(Key("CurrentWheel"), upgradesData.currentWheel);
        for (int i = 0; i < upgradesData.colorUnlocked.Length; i++)
        {
            PreviewLabs.PlayerPrefs.SetBool(Key("ColorUnlocked" + i), upgradesData.colorUnlocked[i]);
        }
        for (int i = 0; i < upgradesData.wheelUnlocked.Length; i++)
        {
            PreviewLabs.PlayerPrefs.SetBool(Key("WheelUnlocked" + i), upgradesData.wheelUnlocked[i]);
        }

        PreviewLabs.PlayerPrefs.SetInt(Key("EngineUpgradeLevel"), upgradesData.engineUpgradeLevel);
        PreviewLabs.PlayerPrefs.SetInt(Key("BrakesUpgradeLevel"), upgradesData.brakesUpgradeLevel);
        PreviewLabs.PlayerPrefs.SetInt(Key("TransmissionUpgradeLevel"), upgradesData.transmissionUpgradeLevel);
        PreviewLabs.PlayerPrefs.SetInt(Key("SuspensionUpgradeLevel"), upgradesData.suspensionUpgradeLevel);

        // Without Flush the values set above stay only in memory.
        PreviewLabs.PlayerPrefs.Flush();
    }
}
