using UnityEngine;

/// <summary>
/// Root of the gameplay scene. It places the player's chosen vehicle, hands it to the HUD, camera
/// and mini map, switches on only the handler of the current game mode, keeps the counters of the
/// run, passes the distance driven on to the player's stats and tells a speed limit mission when
/// the car goes over its limit.
/// </summary>
public class SceneManagerScript : SingeltonBase<SceneManagerScript>
{
    public GameObject[] vehicles;
    public GameObject vehicleSpawnPoint;

    public HUDMenuEventListner hud;
    public RCC_Camera rccCamera;
    public MiniMapHandler map;

    public CareerModeHandler CareerMode;
    public MissionModeHandler MissionHandler;
    public FreeModeHandler FreeMode;

    [HideInInspector]
    public GameObject currentVehicle;
    [HideInInspector]
    public PersonController CurrentPassenger;

    [HideInInspector]
    public int cashEarned;
    [HideInInspector]
    public int xpEarned;
    [HideInInspector]
    public int crashes;
    [HideInInspector]
    public int violations;
    [HideInInspector]
    public int numberOfPassengersForMission;
    [HideInInspector]
    public float timeForMission;

    private int passengersServed;

    // Distance is kept in metres here and reaches the stats in whole kilometres.
    private const float MetresPerStatUnit = 1000f;
    // A move faster than this in one frame is a respawn or reposition, not driving.
    private const float MaxDrivingSpeed = 100f;
    private float metresDriven;
    private Vector3 lastVehiclePosition;

    void Awake()
    {
        PlaceVehicle();
        KeepMissionStartValues();
        SwitchOnModeHandler();
    }

    void Start()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
    }

    void Update()
    {
        TrackDistance();
        CheckSpeedLimit();
    }

    /// <summary>
    /// UserPrefs.currentVehicle is 1-based, as in the garage.
    /// </summary>
    private void PlaceVehicle()
    {
        currentVehicle = Instantiate(vehicles[UserPrefs.currentVehicle - 1], vehicleSpawnPoint.transform.position, vehicleSpawnPoint.transform.rotation) as GameObject;
        lastVehiclePosition = currentVehicle.transform.position;

        RCC_CarControllerV3 car = currentVehicle.GetComponent<RCC_CarControllerV3>();
        hud.target = car;
        rccCamera.playerCar = car;
        map.SetPlayerOnMap(currentVehicle.transform);
    }

    /// <summary>
    /// The mission counts down its shared passengers and time while it runs; restart and exit put
    /// these starting values back.
    /// </summary>
    private void KeepMissionStartValues()
    {
        if (Constants.GameMode != Constants.GAME_MODE.MISSIONS)
        {
            return;
        }

        MissionManager missionManager = SingeltonBase<MissionManager>.Instance;
        numberOfPassengersForMission = missionManager.Missions[missionManager.currentMission].NumberOfPassengers;
        timeForMission = missionManager.Missions[missionManager.currentMission].totalTimeAllowed;
    }

    private void SwitchOnModeHandler()
    {
        SwitchHandler(CareerMode, Constants.GameMode == Constants.GAME_MODE.CAREER);
        SwitchHandler(MissionHandler, Constants.GameMode == Constants.GAME_MODE.MISSIONS);
        SwitchHandler(FreeMode, Constants.GameMode == Constants.GAME_MODE.FREE);
    }

    private void SwitchHandler(MonoBehaviour handler, bool on)
    {
        handler.gameObject.SetActive(on);
    }

    /// <summary>
    /// Adds up how far the car moves during gameplay. Each whole kilometre raises the stored total
    /// by one, and the remainder carries on to the next.
    /// </summary>
    private void TrackDistance()
    {
        Vector3 position = currentVehicle.transform.position;
        float moved = Vector3.Distance(position, lastVehiclePosition);
        lastVehiclePosition = position;

        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }
        if (moved > MaxDrivingSpeed * Time.deltaTime + 1f)
        {
            return;
        }

        metresDriven += moved;
        while (metresDriven >= MetresPerStatUnit)
        {
            metresDriven -= MetresPerStatUnit;
            PlayerData playerData = SingeltonBase<PlayerData>.Instance;
            playerData.updateDistance(playerData.playerStats.distanceTravel + 1);
            playerData.RefreshStatus();
            VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].RefreshStatus();
        }
    }

    /// <summary>
    /// In a running speed limit mission, driving faster than the mission's limit crosses it.
    /// </summary>
    private void CheckSpeedLimit()
    {
        if (Constants.GameMode != Constants.GAME_MODE.MISSIONS)
        {
            return;
        }

        MissionManager missionManager = SingeltonBase<MissionManager>.Instance;
        if (missionManager.isMissionStart
            && missionManager.Missions[missionManager.currentMission].currentMissionType == MissionManager.missionType.SPEEDLIMIT
            && currentVehicle.GetComponent<RCC_CarControllerV3>().speed > MissionHandler.speedLimit)
        {
            MissionHandler.speedLimitCrossed = true;
        }
    }

    public void updateCashCount()
    {
        hud.updateCashLabel();
    }

    public void updatePassengerCount()
    {
        passengersServed++;
        hud.updatePassengerLabel(passengersServed);
    }

    /// <summary>
    /// In a mission the violation also counts against the reward.
    /// </summary>
    public void updateViolations()
    {
        violations++;
        hud.updateViolationsLabel(violations);

        if (Constants.GameMode == Constants.GAME_MODE.MISSIONS)
        {
            MissionHandler.violationCount++;
        }
    }

    /// <summary>
    /// Opens the car's door for a second, through the car's Animator if it has one.
    /// </summary>
    public void OpenCarDoor()
    {
        Animator doorAnimator = currentVehicle.GetComponent<Animator>();
        if (doorAnimator)
        {
            doorAnimator.SetBool("OpenDoor", true);
            Invoke("CloseCarDoor", 1f);
        }
    }

    void CloseCarDoor()
    {
        currentVehicle.GetComponent<Animator>().SetBool("OpenDoor", false);
    }
}
