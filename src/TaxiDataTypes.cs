using System;

/// <summary>
/// The player profile's value types: licence grades, gearbox, the stats record, graphics quality,
/// speed units and the avatar slot that holds the player's own selfie.
/// </summary>
public static class TaxiDataTypes
{
    public enum LicenseTypes
    {
        Beginner,
        Pro,
        Master
    }

    public enum TransmissionValue
    {
        Manual,
        Automatic
    }

    [Serializable]
    public struct PlayerStats
    {
        public int customersServed;
        public int distanceTravel;
        public int currentCash;
        public int totalCashEarned;
        public int currentXP;
    }

    public enum GraphicsQualityValue
    {
        Low,
        Medium,
        High
    }

    public enum SpeedMetricsValue
    {
        KMPH,
        MpH,
        KMpH = KMPH
    }

    /// <summary>
    /// Slots 0 to 4 are the stock pictures in PlayerData.AvatarImages; slot 5 is the selfie.
    /// </summary>
    public enum CharacterAvatars
    {
        Player = 5
    }
}
