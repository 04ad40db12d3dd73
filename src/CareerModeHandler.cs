/*
 * Runs career mode. On start it picks a random respawn point. After a short delay it places the
 * player vehicle and starts the current level's passenger job through the PassengerHandler on the
 * parent object. Levels below 5 use a fixed spawn point and a first-passenger index for each
 * level, and levels 0 and 1 also show a lock object. From level 5 on, the random spawn point and a
 * general passenger activation are used. Dropping a passenger logs the completion, advances
 * UserPrefs.careerModeLevelNumber and saves, so the next start reads the new level.
 */
using UnityEngine;

public class CareerModeHandler : MonoBehaviour
{
	public GameObject[] SpawnPosition;
	public GameObject DirectionArrow;
	public PassengerHandler passengerhandler;
	private HUDMenuEventListner hud;
	public GameObject targetVehcile;
	private int SpawnPositionIndex;
	public GameObject[] careerModeLevelPlayerSpawnPositions;
	public int[] FirstPassengerSpawnPosition;
	public GameObject[] LevelLocks;
	[HideInInspector]
	public bool IsWithPassenger=false;

	void Start ()
	{	
		// Next(0, Length) returns an index from 0 to Length-1, so the draw covers every entry in
		// SpawnPosition.
		SpawnPositionIndex=new System.Random().Next(0,SpawnPosition.Length);
		UserPrefs.RespawnPoint = SpawnPosition[SpawnPositionIndex];
		passengerhandler=transform.gameObject.transform.parent.GetComponent<PassengerHandler>();
		hud=SingeltonBase<SceneManagerScript>.Instance.hud;
		// Placement runs 0.6 s later rather than here. Until then targetVehcile may still be null;
		// RepositionVehicle fills it from the scene manager's current vehicle.
		Invoke("RepositionVehicle",0.6f);

		SingeltonBase<GAManager>.Instance.LogDesignEvent("CareerMode:ModeStarted");
	}

	void RepositionVehicle()
	{
		// If no target is set yet, the scene's current vehicle is the one moved.
		if(targetVehcile==null)
		{
			targetVehcile=SingeltonBase<SceneManagerScript>.Instance.currentVehicle;
		}
		     
		// The level number picks the spawn source. For example, level 3 uses
		// careerModeLevelPlayerSpawnPositions[3], while level 7 uses the SpawnPosition entry drawn
		// in Start.
		if(UserPrefs.careerModeLevelNumber >= 5)
		{
			targetVehcile.transform.position=SpawnPosition[SpawnPositionIndex].transform.position;
			targetVehcile.transform.rotation=SpawnPosition[SpawnPositionIndex].transform.rotation;
		}
		else
		{
			targetVehcile.transform.position=careerModeLevelPlayerSpawnPositions[UserPrefs.careerModeLevelNumber].transform.position;
			targetVehcile.transform.rotation=careerModeLevelPlayerSpawnPositions[UserPrefs.careerModeLevelNumber].transform.rotation;
		}

		ActivatePassenger();
	}

	void Update () {
	
	}

	public void ActivatePassenger()
	{
		if(UserPrefs.careerModeLevelNumber >= 5)
			passengerhandler.ActivatePassenger(IsWithPassenger);
		else
		{
			// Only levels 0 and 1 use a LevelLocks entry here, and DropPassenger hides the same
			// entry again.
			if(UserPrefs.careerModeLevelNumber < 2)
			{
				LevelLocks[UserPrefs.careerModeLevelNumber].SetActive(true);
			}

			// Analytics names are one-based, so level number 0 logs LevelStart1.
			SingeltonBase<GAManager>.Instance.LogDesignEvent("CareerMode:LevelStart"+(UserPrefs.careerModeLevelNumber+1));
			SingeltonBase<GAManager>.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "indoor","CareerMode", "LevelStart"+(UserPrefs.careerModeLevelNumber+1),0);

			targetVehcile.transform.position=careerModeLevelPlayerSpawnPositions[UserPrefs.careerModeLevelNumber].transform.position;
			targetVehcile.transform.rotation=careerModeLevelPlayerSpawnPositions[UserPrefs.careerModeLevelNumber].transform.rotation;
			passengerhandler.ActivateFirstPassenger(IsWithPassenger,FirstPassengerSpawnPosition[UserPrefs.careerModeLevelNumber]);
		}
	}

	void ActivateDestination()
	{
		passengerhandler.ActivateDestination();
	}

	public void PickupPassenger(bool ParkingPosition)
	{
		passengerhandler.PickupPassenger(ParkingPosition,false);
	}

	public void DropPassenger(bool ParkingPosition)
	{
		passengerhandler.DropPassenger(ParkingPosition,false);

		if(UserPrefs.careerModeLevelNumber < 2)
		{
			LevelLocks[UserPrefs.careerModeLevelNumber].SetActive(false);
		}

		SingeltonBase<GAManager>.Instance.LogDesignEvent("CareerMode:LevelComplete"+(UserPrefs.careerModeLevelNumber+1));
		SingeltonBase<GAManager>.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "indoor","CareerMode", "LevelComplete"+(UserPrefs.careerModeLevelNumber+1),0);
		// The increment comes after logging, so the complete events carry the finished level's
		// one-based number. Save then persists the advanced level.
		UserPrefs.careerModeLevelNumber++;
		UserPrefs.Save();
	}
}
