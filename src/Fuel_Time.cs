using UnityEngine;

/// <summary>
/// The HUD's level clock. While enabled it counts the seconds of gameplay; when they reach the
/// level's time from Constants.timePerLevel the car is held and the level runs out of time.
/// Bought time is taken off the seconds passed.
/// </summary>
public class Fuel_Time : MonoBehaviour
{
    public float timePassed;

    private HUDMenuEventListner hud;

    void Awake()
    {
        hud = GetComponentInParent<HUDMenuEventListner>();
    }

    void Update()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

        timePassed += Time.deltaTime;
        // The HUD's time is the time used, which the level end scores.
        hud.time = Mathf.Max(0f, timePassed);

        if (timePassed >= LevelTime())
        {
            RunOutOfTime();
        }
    }

    /// <summary>
    /// The clock stops and the car is held until time is bought, which starts both again.
    /// </summary>
    private void RunOutOfTime()
    {
        enabled = false;
        hud.target.GetComponent<Rigidbody>().isKinematic = true;
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND, GameManager.GameState.LEVELOUTOFTIME);
    }

    public void AddTime(float seconds)
    {
        timePassed -= seconds;
        hud.SetHalfFuelTime();
    }

    /// <summary>
    /// Episodes and levels are 1-based, as in the level end's scoring.
    /// </summary>
    private float LevelTime()
    {
        return Constants.timePerLevel[UserPrefs.currentEpisode - 1, UserPrefs.currentLevel - 1];
    }
}
