/*
 * Handles a drop-off trigger. When a Player-tagged collider enters while the PassengerHandler
 * above this object carries a passenger, it waits half a second. It then hides the marker child,
 * freezes the car's rigidbody and passes the drop to the career or mission handler, chosen by game
 * mode, along with the parking-direction flag.
 */
using UnityEngine;
using System.Collections;

public class DropPointTrigger : MonoBehaviour 
{	
	public CareerModeHandler CareerMode;
	public MissionModeHandler MissionMode;
	private bool ParkingPosition;

	void Start () 
	{	
			
	}
	
	void Update () 
	{
		
	}

	void OnEnable()
	{
		transform.GetChild(0).gameObject.SetActive(true);
	}

	public void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{	
			// A dot product below -0.6 means the car's up axis points mostly against this
			// trigger's right axis, an angle above about 127 degrees.
			if(Vector3.Dot(other.transform.up,transform.right) < -0.6f) 
				ParkingPosition = true;
			else ParkingPosition=false;

			if(gameObject.transform.parent.GetComponentInParent<PassengerHandler>().IsWithPassenger)
				StartCoroutine(StopCar(other));
		}
	}

	IEnumerator StopCar(Collider collider)
	{
		yield return new WaitForSeconds(0.5f);
		// A second entry within the half second finds the passenger already dropped.
		if(!gameObject.transform.parent.GetComponentInParent<PassengerHandler>().IsWithPassenger)
			yield break;
		transform.GetChild(0).gameObject.SetActive(false);
		collider.transform.parent.parent.GetComponent<Rigidbody>().isKinematic=true;

		if(Constants.GameMode==Constants.GAME_MODE.CAREER)
			CareerMode.DropPassenger(ParkingPosition);
		else MissionMode.DropPassenger(ParkingPosition);
	}
}
