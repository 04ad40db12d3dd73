/*
 * Runs a ring-collection sequence in which rings must be passed in array order. Each accepted ring
 * is hidden, and the next one is shown and painted green. The static isAllRingsCollected flag is
 * raised when the last ring becomes current. Shortly after start it also spawns one traffic car,
 * chosen by vehicle parity and level, at the scene's TrafficCarPosition object.
 */
using UnityEngine;

public class RingsManager : MonoBehaviour
{
	public GameObject[] rings;
	public Material greenRingMaterial;
	[HideInInspector]
	public static bool isAllRingsCollected=false;
	public Transform firstWayPoint;
	private GameObject newVehicle;
	private int currentRing;

	void Start()
	{
		isAllRingsCollected=false;
		SetRingMaterial();
		Invoke("InitiateTrafficCar",0.55f);
	}

	void OnDestroy()
	{
		isAllRingsCollected=false;
	}

	public void NextRing(int ringID)
	{
		// ringID is compared with the expected ring's instance ID, so passing any other ring does
		// nothing.
		if(rings[currentRing].GetInstanceID()!=ringID)
		{
			return;
		}

		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.PICKaTHING);
		rings[currentRing].SetActive(false);
		currentRing++;

		// With 5 rings, the flag is set when currentRing reaches 4. That happens once the last
		// ring is shown, not after it is passed.
		if(currentRing==rings.Length-1)
		{
			isAllRingsCollected=true;
		}

		// Past the final ring there is nothing left to show, so the method stops here.
		if(currentRing==rings.Length)
		{
			return;
		}

		rings[currentRing].SetActive(true);
		SetRingMaterial();
	}

	void InitiateTrafficCar()
	{
		GameObject trafficCarPosition=GameObject.FindGameObjectWithTag("TrafficCarPosition");

		if(trafficCarPosition)
		{
			// Even vehicle numbers get the first prefab unless the level is 9; odd numbers always
			// get the second.
			if(UserPrefs.currentVehicle%2==0)
			{
				if(UserPrefs.currentLevel!=9)
					newVehicle=Instantiate(Resources.Load("Vehicles/MultiLevelParkingVehicles/Traffic/ShellyPath"),new Vector3(-48.20f,-10.26f,-0.0281144f),Quaternion.identity) as GameObject;
				else
					newVehicle=Instantiate(Resources.Load("Vehicles/MultiLevelParkingVehicles/Traffic/Mercedes_Benz"),new Vector3(-48.20f,-10.26f,-0.0281144f),Quaternion.identity) as GameObject;
			}
			else
			{
				newVehicle=Instantiate(Resources.Load("Vehicles/MultiLevelParkingVehicles/Traffic/Mercedes_Benz"),new Vector3(-48.20f,-10.26f,-0.0281144f),Quaternion.identity) as GameObject;
			}

			// The constructor position is overwritten at once by the marker object's pose.
			newVehicle.gameObject.transform.position=trafficCarPosition.transform.position;
			newVehicle.gameObject.transform.rotation=trafficCarPosition.transform.rotation;
		}
	}

	void SetRingMaterial()
	{
		// The last ring keeps its own material; only earlier rings get the green one.
		if(currentRing!=rings.Length-1)
		{
			rings[currentRing].GetComponentInChildren<MeshRenderer>().material=greenRingMaterial;
		}
	}
}
