/// <summary>
/// Game-wide values: the mode being played, the control schemes, the text of the confirmation
/// popup, the free cash reward and the time limit of each level (three episodes of 16 levels, in
/// seconds).
/// </summary>
public static class Constants
{
    public enum GAME_MODE
    {
        CAREER,
        MISSIONS,
        FREE,
        BONUSRIDE,
        TAPJOY,
        MISSION = MISSIONS
    }

    public enum ACCELEROMETER_STATE
    {
        STEER = 0,
        TILT = 1,
        TOUCH = 2
    }

    public static GAME_MODE GameMode = GAME_MODE.CAREER;

    public static string POPUP_MESSAGE = string.Empty;

    public static int rewardedCashAmount = 1000;

    public static int[,] timePerLevel = new int[3, 16]
    {
        { 120, 120, 130, 130, 140, 140, 150, 150, 160, 160, 170, 170, 180, 180, 190, 190 },
        { 150, 150, 160, 160, 170, 170, 180, 180, 190, 190, 200, 200, 210, 210, 220, 220 },
        { 180, 180, 190, 190, 200, 200, 210, 210, 220, 220, 230, 230, 240, 240, 250, 250 }
    };
}
