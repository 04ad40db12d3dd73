/*
 * Runs the active mission in a gameplay scene: it takes the mission index from MissionManager,
 * starts the mission after one second, and judges success or failure by the mission's type. The
 * MissionData at that index is changed in place, so its remaining time and passenger count are
 * used up as the mission runs. Passenger pickups and drops go through PassengerHandler, and each
 * drop checks for completion three seconds later. The public counter methods lower the cash,
 * signal and crash limits. Both outcomes stop the mission, save progress, log GameAnalytics events
 * and give GameManager a new state.
 */
using UnityEngine;
using System.Collections;

public class MissionModeHandler : MonoBehaviour {

    public GameObject DirectionArrow;
    public RCC_CarControllerV3 player;
    public PassengerHandler passengerhandler;
    public HUDMenuEventListner hud;
    public int currentMission;
    public int cashToEarn;
    public int crashesAllowed;
    public int signalCount;
    public int speedLimit;
    public bool speedLimitCrossed = false;
    public GameObject[] CarSpawningPosition;
    public GameObject[] LevelLocks;
    public int[] FirstPassengerSpawnPosition;
    /// <summary>
    /// Each violation lowers the completion reward by 5 coins, and the count is reset after either
    /// outcome.
    /// </summary>
    public int violationCount;
    /// <summary>
    /// While this is true, the next passenger uses the first-passenger spawn index of the current
    /// mission.
    /// </summary>
    private bool isFirstPassenger = true;
    [HideInInspector]
    public bool IsWithPassenger = false;
    void Start()
    {              
        // When none is assigned, the PassengerHandler on the parent object is used.
        if (!passengerhandler)
        {
            passengerhandler = transform.parent.GetComponent<PassengerHandler>();   
        }

		hud = SceneManagerScript.Instance.hud;
        currentMission = MissionManager.Instance.currentMission;
        GAManager.Instance.LogDesignEvent("MissionModeStarted");
        // StartMission is invoked by name one second later, so renaming it stops the mission from
        // starting.
        Invoke("StartMission", 1.0f);
    }

    void Update()
    {
        if (MissionManager.Instance.isMissionStart)
        {
            // Time counts down for TIMETRIAL missions and for any mission flagged isTimed, taken
            // straight from the shared MissionData. The label shows whole seconds, so 12.7 shows
            // 12. Reaching 0 fails the mission, and because isMissionStart is then false, the
            // checks stop.
            if (MissionManager.Instance.Missions[currentMission].isTimed || MissionManager.Instance.Missions[currentMission].currentMissionType == MissionManager.missionType.TIMETRIAL)
            {   
                if (MissionManager.Instance.Missions[currentMission].totalTimeAllowed <= 0)
                {
                    MissionFail();
                }
                else
                {
                    MissionManager.Instance.Missions[currentMission].totalTimeAllowed -= Time.deltaTime;

                    hud.timerLabel.text = ((int)MissionManager.Instance.Missions[currentMission].totalTimeAllowed).ToString();
                }
            }
        }

        // In a SPEEDLIMIT mission, a crossed limit is first cleared and then fails the mission.
        if (MissionManager.Instance.isMissionStart && MissionManager.Instance.Missions[currentMission].currentMissionType == MissionManager.missionType.SPEEDLIMIT && speedLimitCrossed)
        {
            speedLimitCrossed = false;
            MissionFail();
            
        }
    }

    private void StartMission()
    {
        isFirstPassenger = true;
        // The mission's spawn point is also stored as the respawn point.
        UserPrefs.RespawnPoint = CarSpawningPosition[currentMission];

        ActivatePassenger();
        // Mission 0 starts with the first passenger already seated and the destination already
        // active. LevelLocks[0] is turned on here, and DropPassenger turns it off.
        if (currentMission == 0)
        {
            LevelLocks[0].SetActive(true);
            StartCoroutine(passengerhandler.CurrentPassenger.GetComponent<PersonController>().Sit());
            passengerhandler.CurrentPassenger.GetComponent<PersonController>().ChangePassengerStateToSitting();
            passengerhandler.CurrentPassenger.GetComponent<PersonController>().state = PersonController.PersonState.SittingInCar;
            ActivateDestination();
        }

        if (hud == null)
        {
            hud = SceneManagerScript.Instance.hud;
        }
        hud.missionObjectiveText.text = MissionManager.Instance.Missions[currentMission].missionObjective;
        hud.OnClickShowMissionObjectivePopup();

        // The target for the mission type is copied into this object's counter; TIMETRIAL only
        // shows its starting time.
        switch (MissionManager.Instance.Missions[currentMission].currentMissionType)
        {
            case MissionManager.missionType.TIMETRIAL:
                hud.timerLabel.text = ((int)MissionManager.Instance.Missions[currentMission].totalTimeAllowed).ToString();
                break;
            case MissionManager.missionType.CASHSPREE:
                cashToEarn = MissionManager.Instance.Missions[currentMission].cashTarget;
                break;
            case MissionManager.missionType.CRASH:
                crashesAllowed = MissionManager.Instance.Missions[currentMission].crashesAllowed;
                break;
            case MissionManager.missionType.REDSIGNAL:
                signalCount = MissionManager.Instance.Missions[currentMission].signalCount;
                break;
            case MissionManager.missionType.SPEEDLIMIT:
                speedLimit = MissionManager.Instance.Missions[currentMission].speedLimit;
                break;
            case MissionManager.missionType.PASSENGER:
                break;
        }

        // The vehicle is moved half a second later, but isMissionStart turns on at once, so the
        // countdown starts now.
        Invoke("RepositionVehicle", 0.5f);
        MissionManager.Instance.isMissionStart = true;
        GAManager.Instance.LogDesignEvent("MissionMode:MissionStart:Mission" + currentMission);
		GAManager.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "indoor", "MissionStart", "Mission" + currentMission, 0);
    }

    private void RepositionVehicle()
    {
        // If the player is not yet assigned, the scene's current vehicle is looked up and moved.
        if (player == null)
        {
            player = SceneManagerScript.Instance.currentVehicle.GetComponent<RCC_CarControllerV3>();
        }
        player.gameObject.transform.position = CarSpawningPosition[currentMission].transform.position;
        player.gameObject.transform.rotation = CarSpawningPosition[currentMission].transform.rotation;
    }

    private void ActivatePassenger()
    {
        // When no passengers are left, nothing spawns and only an error is logged.
        if (MissionManager.Instance.Missions[currentMission].NumberOfPassengers >= 1)
        {
            // The first call in a mission uses FirstPassengerSpawnPosition at the mission index,
            // and later calls use the handler's normal spawn.
            if (!isFirstPassenger)
                passengerhandler.ActivatePassenger(IsWithPassenger);
            else
            {
                passengerhandler.ActivateFirstPassenger(IsWithPassenger, FirstPassengerSpawnPosition[currentMission]);
                isFirstPassenger = false;
            }
        }
        else
        {
            Debug.LogError("LevelComplete");
        }
    }

    private void ActivateDestination()
    {
        passengerhandler.ActivateDestination();

    }

    public void PickupPassenger(bool ParkingPosition)
    {   
        passengerhandler.PickupPassenger(ParkingPosition, true);
    }

    public void DropPassenger(bool ParkingPosition)
    {      
        passengerhandler.DropPassenger(ParkingPosition, true);

        if (currentMission == 0)
        {
            LevelLocks[0].SetActive(false);
        }
        
        // The passenger count on the shared MissionData drops before the delayed check reads it.
        MissionManager.Instance.Missions[currentMission].NumberOfPassengers--;

        StartCoroutine(PassengerWait());
    }

    private IEnumerator PassengerWait()
    {
        yield return new WaitForSeconds(3);
        missionCompleteCheck();
    }

    public void missionCompleteCheck()
    { 
        // CASHSPREE completes as soon as the cash target is met, whatever the passenger count.
        // Every other type also needs all passengers dropped while its limit still holds; for
        // example, CRASH needs at least one crash left.
        switch (MissionManager.Instance.Missions[currentMission].currentMissionType)
        {
            case MissionManager.missionType.TIMETRIAL:
                if (MissionManager.Instance.Missions[currentMission].totalTimeAllowed > 0 && MissionManager.Instance.Missions[currentMission].NumberOfPassengers == 0)
                {
                    MissionComplete();
                }
                break;
            case MissionManager.missionType.CASHSPREE:
                if (cashToEarn <= 0)
                {
                    MissionComplete();
                }
                break;
            case MissionManager.missionType.CRASH:
                if (crashesAllowed > 0 && MissionManager.Instance.Missions[currentMission].NumberOfPassengers == 0)
                {
                    MissionComplete();
                }
                break;
            case MissionManager.missionType.REDSIGNAL:
                if (signalCount > 0 && MissionManager.Instance.Missions[currentMission].NumberOfPassengers == 0)
                {
                    MissionComplete();
                }
                break;
            case MissionManager.missionType.SPEEDLIMIT:
                if (!speedLimitCrossed && MissionManager.Instance.Missions[currentMission].NumberOfPassengers == 0)
                {
                    MissionComplete();
                }
                break;
            case MissionManager.missionType.PASSENGER:

                if (MissionManager.Instance.Missions[currentMission].NumberOfPassengers == 0)
                {
                    MissionComplete();
                }
                break;
        }
    }

    /// <summary>
    /// This lowers the cash still to earn and shows the amount earned so far: with a target of 300,
    /// two deductions of 100 show 200. Completion is judged in missionCompleteCheck, not here.
    /// </summary>
    public void deductCash(int amount)
    {
        cashToEarn -= amount;
		hud.updateCashLabel(MissionManager.Instance.Missions[currentMission].cashTarget - cashToEarn);
    }

    /// <summary>
    /// Each call removes one from signalCount, so with 3 allowed, the third call fails the mission.
    /// </summary>
    public void incrementSignalCount()
    {
        signalCount -= 1;
        if (signalCount <= 0)
        {
            MissionFail();
        }
    }

    public void crashCount()
    {
    	crashesAllowed -= 1;

		// The integer half of the configured limit picks the face. With 5 allowed, remaining
		// values of 4 to 2 show the sad passenger, while 1 and 0 show the angry one, and 0 then
		// fails the mission.
		if (crashesAllowed >= (MissionManager.Instance.Missions[currentMission].crashesAllowed)/2)
			hud.ShowSadPassenger ();
		else
			hud.ShowAngryPassenger ();

        if (crashesAllowed <= 0)
        {
            MissionFail();
        }
    }

    void MissionFail()
    {
        MissionManager.Instance.isMissionStart = false;
        violationCount = 0;
        // Progress is saved with isComplete left as it was.
        PlayerData.Instance.RefreshStatus();

        MissionManager.Instance.Missions[currentMission].RefreshStatus();
        GAManager.Instance.LogDesignEvent("MissionMode:MissionFailed:Mission" + currentMission);
		GAManager.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "indoor", "MissionFailed", "Mission" + currentMission, 0);
        GameManager.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND, GameManager.GameState.CRASHED);
    }

    void MissionComplete()
    {   
        MissionManager.Instance.isMissionStart = false;
        // UserPrefs.currentVehicle is one-based here, so vehicle 1 reads index 0.
        int currentPrice = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].price;

        // For example, a price of 20000, 2 violations and vehicle 3 give 500 plus 1000 minus 10,
        // which is 1490. The 10 percent bonus of 149 brings this to 1639 coins and 819 XP, both
        // worked out by integer division.
        int coinsEarned = (int)(500 + currentPrice * 0.05f - violationCount * 5);
        if (UserPrefs.currentVehicle - 1 > 0)           
            coinsEarned += (coinsEarned * ((UserPrefs.currentVehicle - 1) * 5) / 100);	

         PlayerData.Instance.AddCoins(coinsEarned);
         PlayerData.Instance.AddXP(coinsEarned/2);

        violationCount = 0;
        PlayerData.Instance.RefreshStatus();
        // isComplete is set before RefreshStatus, so the saved record marks the mission as done.
        MissionManager.Instance.Missions[currentMission].isComplete = true;
        MissionManager.Instance.Missions[currentMission].RefreshStatus();
        GAManager.Instance.LogDesignEvent("MissionMode:MissionComplete:Mission" + currentMission);
		GAManager.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "indoor", "MissionComplete", "Mission" + currentMission, 0);
		GameManager.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND, GameManager.GameState.LEVELCOMPLETE);
		
    }
}
