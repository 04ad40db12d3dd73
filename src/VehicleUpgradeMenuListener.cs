using UnityEngine;

/// <summary>
/// Applies a confirmed engine, brakes, transmission or suspension upgrade to the current vehicle:
/// the next level is bought for its price and saved, up to
/// VehicleManager.TotalEngineUpgradesPerVehicle levels of each kind.
/// </summary>
public class VehicleUpgradeMenuListener : MonoBehaviour
{
    public void ApplyEngineUpgrade()
    {
        VehicleUpgradesData upgrades = CurrentVehicle().upgradesData;
        if (BuyLevel(upgrades.engineUpgradeLevel, upgrades.engineUpgradePrice, "Engine"))
        {
            upgrades.engineUpgradeLevel++;
            SaveVehicle();
        }
    }

    public void ApplyBrakesUpgrade()
    {
        VehicleUpgradesData upgrades = CurrentVehicle().upgradesData;
        if (BuyLevel(upgrades.brakesUpgradeLevel, upgrades.brakesUpgradePrice, "Brakes"))
        {
            upgrades.brakesUpgradeLevel++;
            SaveVehicle();
        }
    }

    public void ApplyTransmissionUpgrade()
    {
        VehicleUpgradesData upgrades = CurrentVehicle().upgradesData;
        if (BuyLevel(upgrades.transmissionUpgradeLevel, upgrades.transmissionUpgradePrice, "Transmission"))
        {
            upgrades.transmissionUpgradeLevel++;
            SaveVehicle();
        }
    }

    public void ApplySuspensionUpgrade()
    {
        VehicleUpgradesData upgrades = CurrentVehicle().upgradesData;
        if (BuyLevel(upgrades.suspensionUpgradeLevel, upgrades.suspensionUpgradePrice, "Suspension"))
        {
            upgrades.suspensionUpgradeLevel++;
            SaveVehicle();
        }
    }

    VehicleData CurrentVehicle()
    {
        // currentVehicle is 1-based.
        return SingeltonBase<VehicleManager>.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1];
    }

    /// <summary>
    /// Takes the price of the level after currentLevel and says whether it was paid. A vehicle at
    /// the top level, or a player short of cash, pays nothing; the shortfall is left in
    /// VehicleMenuManager.CoinsNeeded.
    /// </summary>
    bool BuyLevel(int currentLevel, int[] prices, string upgradeName)
    {
        if (currentLevel >= VehicleManager.TotalEngineUpgradesPerVehicle || currentLevel >= prices.Length)
        {
            return false;
        }

        int price = prices[currentLevel];
        if (SingeltonBase<PlayerData>.Instance.playerStats.currentCash < price)
        {
            VehicleMenuManager.CoinsNeeded = price - SingeltonBase<PlayerData>.Instance.playerStats.currentCash;
            return false;
        }

        SingeltonBase<PlayerData>.Instance.SubtractCoins(price);
        SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleUpgradeMenuListener:" + upgradeName + ":" + (currentLevel + 1));
        return true;
    }

    void SaveVehicle()
    {
        CurrentVehicle().RefreshStatus();
        SingeltonBase<MenuHandler>.Instance.updateHeader();
    }
}
