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

    void Start()
    {
        FindHud();
    }

    void Update()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

        timePassed += Time.deltaTime;
        FindHud();
        if (hud != null)
        {
            // The HUD's time is the time used, which the level end scores.
            hud.time = System.Math.Max(0f, timePassed);
        }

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
        if (hud != null && hud.target != null)
        {
            hud.target.GetComponent<Rigidbody>().isKinematic = true;
        }
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND, GameManager.GameState.LEVELOUTOFTIME);
    }

    public void AddTime(float seconds)
    {
        timePassed -= seconds;
        FindHud();
        if (hud != null && hud.target != null)
        {
            hud.SetHalfFuelTime();
        }
        else
        {
            enabled = true;
        }
    }

    /// <summary>
    /// Episodes and levels are 1-based, as in the level end's scoring; values outside the table use
    /// its nearest entry.
    /// </summary>
    private float LevelTime()
    {
        int episode = System.Math.Clamp(UserPrefs.currentEpisode - 1, 0, Constants.timePerLevel.GetLength(0) - 1);
        int level = System.Math.Clamp(UserPrefs.currentLevel - 1, 0, Constants.timePerLevel.GetLength(1) - 1);
        return (float)Constants.timePerLevel[episode, level];
    }

    private void FindHud()
    {
        if (hud == null)
        {
            hud = GetComponentInParent<HUDMenuEventListner>();
        }
        if (hud == null)
        {
            hud = FindObjectOfType<HUDMenuEventListner>();
        }
    }
}
