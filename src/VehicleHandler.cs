using UnityEngine;

/// <summary>
/// On each player car: the guide arrow, the points a passenger walks along to get in and out, the
/// seat, the rings it passes, and the crash count when the car hits something during gameplay.
/// </summary>
public class VehicleHandler : MonoBehaviour
{
    public GameObject Arrow;
    public GameObject PassengerPosition;
    public GameObject PassengerSittingPosition;
    public GameObject LeftFront;
    public GameObject RightFront;
    public GameObject RightMid;
    public GameObject RightBack;
    public GameObject LeftBack;

    /// <summary>
    /// Passing through a ring (an object with RingsControl) hands it to the rings manager, which
    /// advances only on the current ring.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<RingsControl>() != null)
        {
            FindObjectOfType<RingsManager>().NextRing(other.gameObject.GetInstanceID());
        }
    }

    /// <summary>
    /// A crash mission counts the crash against its allowance, which also sets the passenger's
    /// face; elsewhere the passenger looks angry for a moment.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

        SceneManagerScript sceneManager = SingeltonBase<SceneManagerScript>.Instance;
        sceneManager.crashes++;
        sceneManager.hud.updateCrashesLabel(sceneManager.crashes);

        if (Constants.GameMode == Constants.GAME_MODE.MISSIONS
            && SingeltonBase<MissionManager>.Instance.isMissionStart
            && SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].currentMissionType == MissionManager.missionType.CRASH)
        {
            sceneManager.MissionHandler.crashCount();
        }
        else
        {
            sceneManager.hud.ChangePassengerReaction();
        }
    }
}
