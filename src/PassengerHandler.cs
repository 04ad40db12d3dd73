/*
 * Runs the taxi ride loop: a passenger spawns at a starting point, the car picks them up, a guide
 * arrow and a map path lead to the matching ending point, and the passenger is dropped there.
 * PositionIndex pairs each starting point with the ending point at the same index, so the two
 * arrays need the same order and length. Pickup and drop each start Wait, which four seconds later
 * shows the destination or spawns the next passenger, depending on IsWithPassenger at that moment.
 * The passenger's walking and sitting are handed to PersonController, and scene objects are
 * reached through SceneManagerScript.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PassengerHandler : MonoBehaviour
{
    /// <summary>
    /// Index into both PassengerStartingPosition and PassengerEndingPosition for the current ride.
    /// </summary>
    public int PositionIndex;
    private int PassengerIndex;

    public string[] PassengersPrefabs;

    public PersonController CurrentPassenger;
    [HideInInspector]
    public bool IsWithPassenger;

    public HUDMenuEventListner hud;

    public GameObject[] PassengerStartingPosition;
    public GameObject[] PassengerEndingPosition;
    public GameObject TempPassengerPosition;

    public GameObject Guide;

    public Vector3 angleAdjustments;

	void Start () {

    }
	
	// Update is called once per frame
	void Update () {

        if (Guide == null)
        {
            if (SceneManagerScript.Instance.currentVehicle == null)
                return;

            hud = SceneManagerScript.Instance.hud;
            Guide = SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().Arrow;
            return;
        }

        // Aims at the pickup point while empty and at the drop-off point while carrying. LookAt
        // resets the rotation each frame, so the 180° turn and the offsets below are applied fresh
        // every frame rather than piling up.
        if (!IsWithPassenger)
        {
            Guide.transform.LookAt(PassengerStartingPosition[PositionIndex].transform.position);
            Guide.transform.rotation *= Quaternion.Euler(0,180f,0);
        }
        else
        {
            Guide.transform.LookAt(PassengerEndingPosition[PositionIndex].transform.position);
            Guide.transform.rotation *= Quaternion.Euler(0,180f,0);
        }

        // Adds the per-axis offsets in local Euler degrees after the flip; for example,
        // angleAdjustments (0, 90, 0) turns the arrow a further 90° about its local Y.
        Guide.transform.localEulerAngles = new Vector3(Guide.transform.localEulerAngles.x + angleAdjustments.x, Guide.transform.localEulerAngles.y + angleAdjustments.y, Guide.transform.localEulerAngles.z + angleAdjustments.z );

    }

    /// <summary>
    /// Does nothing while a passenger is already aboard. ParkingPosition picks the walking route: a
    /// good stop sends the passenger straight to the vehicle's PassengerPosition, otherwise they go
    /// via LeftFront and RightFront first. Because IsWithPassenger is set to true before Wait
    /// starts, Wait calls ActivateDestination four seconds later.
    /// </summary>
    public void PickupPassenger(bool ParkingPosition, bool isMissionMode = false)
    {

        if(!IsWithPassenger)
        {
            Guide.SetActive(false);
            if (!IsWithPassenger)
            {
                if(ParkingPosition)
                {
                    SitInCar(IsWithPassenger, new GameObject[] { SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().PassengerPosition });
                }
                else
                {
                    SitInCar(IsWithPassenger, new GameObject[] { SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().LeftFront,
                                                              SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().RightFront,
                                                              SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().PassengerPosition
                    });
                }
            }
            IsWithPassenger = true;
            StartCoroutine(Wait());

            if(!isMissionMode)
            {
                // Only career rides log this analytics event.
                GAManager.Instance.LogDesignEvent("CareerMode:RideStart");
            }

        }


    }

    /// <summary>
    /// Only acts while carrying a passenger. GetOutOfCar clears IsWithPassenger itself, so when
    /// Wait resumes the flag is false and the next passenger is spawned. The assignment at the end
    /// also clears it when nothing was aboard.
    /// </summary>
    public void DropPassenger(bool ParkingPosition, bool isMissionMode = false)
    {
        
        if(IsWithPassenger)
        {
            Guide.SetActive(false);

            // A good stop lets the passenger walk straight to the drop-off point; otherwise they
            // go round the car via RightMid, RightBack and LeftBack first.
            if (ParkingPosition)
            {
                GetOutOfCar(IsWithPassenger, new GameObject[]{ PassengerEndingPosition[PositionIndex] });
            }
            else
            {
                GetOutOfCar(IsWithPassenger, new GameObject[]{
                                                     SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().RightMid,
                                                     SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().RightBack,
                                                     SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().LeftBack,
                                                     PassengerEndingPosition[PositionIndex]
                                                   });
            }
            // Wait() starts only when a passenger is dropped; after 4 seconds it spawns the next passenger.
            StartCoroutine(Wait());
        }
        

        IsWithPassenger = false;
    }

    /// <summary>
    /// IsWithPassenger is read after the delay, not when Wait starts, so a change during the four
    /// seconds decides the branch. Career levels below 5 hand spawning to the career handler; level
    /// 5 and above, and other modes, spawn here at the point LookForPosition picks.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(4.0f);
        if (!IsWithPassenger)
        {
            if (Constants.GameMode == Constants.GAME_MODE.CAREER)
            {
                
                if(UserPrefs.careerModeLevelNumber >= 5)
                {
                    ActivatePassenger(IsWithPassenger);
                }
                else
                {
                    SceneManagerScript.Instance.CareerMode.ActivatePassenger();
                    
                }

            }
            else
            {
                ActivatePassenger(IsWithPassenger);
            }
        }
        else
        {
            ActivateDestination();
        }
    }

    /// <summary>
    /// Hides the previous drop-off marker before PositionIndex moves. Then spawns a random prefab
    /// loaded from Resources/Passengers at the nearest starting point and shares it with
    /// SceneManagerScript. PassengersPrefabs needs at least one name, because Next(0, 0) gives 0
    /// and indexing an empty array throws.
    /// </summary>
    public void ActivatePassenger(bool withPassenger)
    {
        if (!withPassenger)
        {
            PassengerEndingPosition[PositionIndex].SetActive(false);
            Guide.SetActive(true);
            PositionIndex = LookForPosition();
            PassengerStartingPosition[PositionIndex].SetActive(true);

            PassengerIndex = new System.Random().Next(0, PassengersPrefabs.Length);

            var newPassenger = Instantiate(Resources.Load("Passengers/" + PassengersPrefabs[PassengerIndex], typeof(GameObject)), PassengerStartingPosition[PositionIndex].transform.position,
                               PassengerStartingPosition[PositionIndex].transform.rotation) as GameObject;

            CurrentPassenger = newPassenger.GetComponent<PersonController>();
            SceneManagerScript.Instance.CurrentPassenger = CurrentPassenger;

        }
    }

    /// <summary>
    /// Same as ActivatePassenger, but the caller chooses the starting point; point must be a valid
    /// index into both position arrays.
    /// </summary>
    public void ActivateFirstPassenger(bool withPassenger, int point)
    {
        if (!withPassenger)
        {
            PassengerEndingPosition[PositionIndex].SetActive(false);
            Guide.SetActive(true);
            PositionIndex = point;
            PassengerStartingPosition[PositionIndex].SetActive(true);

            PassengerIndex = new System.Random().Next(0, PassengersPrefabs.Length);

            var newPassenger = Instantiate(Resources.Load("Passengers/" + PassengersPrefabs[PassengerIndex], typeof(GameObject)), PassengerStartingPosition[PositionIndex].transform.position,
                               PassengerStartingPosition[PositionIndex].transform.rotation) as GameObject;

            CurrentPassenger = newPassenger.GetComponent<PersonController>();
            SceneManagerScript.Instance.CurrentPassenger = CurrentPassenger;

        }
    }

    /// <summary>
    /// The withPassenger argument is not read; the path is handed to the passenger to walk.
    /// </summary>
    public void SitInCar(bool withPassenger, GameObject[] path)
    {
        CurrentPassenger.WalkTowardCar(path);
    }

    public void GetOutOfCar(bool withPassenger, GameObject[] path)
    {
        if(withPassenger)
        {
            // Cleared here so that Wait, which DropPassenger starts right after, sees no
            // passenger.
            IsWithPassenger = false;
            TempPassengerPosition = SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().PassengerPosition;
            // Reactivates the passenger object before its exit walk starts.
            CurrentPassenger.gameObject.SetActive(true);
            CurrentPassenger.GetOutOfCar(path);
            // Only the career branch below calls AddCoins, and that call's save also stores this
            // count.
            PlayerData.Instance.playerStats.customersServed++;

            // Career pay is 200 plus 5% per vehicle above the first, in integer math. Vehicle 3
            // gives 200 + 200*10/100 = 220 coins and 110 XP; vehicle 1 or lower stays at 200.
            if (Constants.GameMode == Constants.GAME_MODE.CAREER)
            {
                int cashEarned = 200;

                if (UserPrefs.currentVehicle - 1 > 0)
                {
                    cashEarned = cashEarned + (cashEarned * ((UserPrefs.currentVehicle - 1) * 5) / 100);
                }

                PlayerData.Instance.AddCoins(cashEarned);
                PlayerData.Instance.AddXP(cashEarned / 2);
            }

            SceneManagerScript.Instance.updatePassengerCount();

            if (Constants.GameMode == Constants.GAME_MODE.MISSION)
            {
                if(MissionManager.Instance.Missions[MissionManager.Instance.currentMission].currentMissionType == MissionManager.missionType.CASHSPREE)
                {
                    // In a cash-spree mission each delivery counts 100 toward the mission's cash target.
                    SceneManagerScript.Instance.MissionHandler.deductCash(100);
                }
            }
            else if (Constants.GameMode == Constants.GAME_MODE.CAREER)
            {
                SceneManagerScript.Instance.hud.ShowRideCompletePopup();
            }

            SceneManagerScript.Instance.map.HideMapPath();
        }
    }

    public void ActivateDestination()
    {
        IsWithPassenger = true;
        Guide.SetActive(true);
        // Swaps the pickup marker for the drop-off marker of the same index and draws the map
        // route to it.
        PassengerStartingPosition[PositionIndex].SetActive(false);
        PassengerEndingPosition[PositionIndex].SetActive(true);
        SceneManagerScript.Instance.map.DrawPath(PassengerEndingPosition[PositionIndex].transform);
    }

    public void CarStopped()
    {
        CurrentPassenger.GetComponent<PersonController>().CarStopped();
    }

    /// <summary>
    /// Returns the starting point nearest the HUD target within 1500 units. On equal distances the
    /// lower index stays, since only a strictly smaller distance replaces it. When no point is
    /// closer than 1500, or the array is empty, it returns 0.
    /// </summary>
    int LookForPosition()
    {
        float dis = 1500;
        float newDis = 0;
        int index = -1;

        for (int i = 0; i < PassengerStartingPosition.Length; i++)
        {
            newDis = Vector3.Distance(SceneManagerScript.Instance.hud.target.gameObject.transform.position, PassengerStartingPosition[i].transform.position);

            if (newDis < dis)
            {
                index = i;
                dis = newDis;
            }
        }

        if (index == -1)
        {
            index = 0;
        }

        return index;
    }

}
