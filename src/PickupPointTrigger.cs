/*
 * Marks a pickup point; when the player's car enters with no passenger aboard, it holds the car
 * and hands the pickup to the career or mission handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupPointTrigger : MonoBehaviour
{
    public CareerModeHandler CareerMode;
    public MissionModeHandler MissionMode;

    bool ParkingPositionOk = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void OnTriggerEnter(Collider other)
    {


        if (other.CompareTag("Player"))
        {
            // A dot product below -0.6 means the car's up axis and this point's right axis are
            // more than about 127° apart; that counts as a good stop and gives the shorter walking
            // route.
            if (Vector3.Dot(other.transform.up, transform.right) < -0.6f)
            {
                ParkingPositionOk = true;
            }
            else
            {
                ParkingPositionOk = false;
            }
            
            if (!gameObject.transform.parent.GetComponentInParent<PassengerHandler>().IsWithPassenger)
            {
                SceneManagerScript.Instance.GetComponent<PassengerHandler>().CarStopped();
                StartCoroutine(StopCar(other));
            }
            
        }
    }

    IEnumerator StopCar(Collider collider)
    {
        yield return new WaitForSeconds(0.5f);
        transform.GetChild(0).gameObject.SetActive(false);
        // The Rigidbody two levels above the collider is made kinematic; PersonController releases
        // it once the passenger is seated.
        collider.transform.parent.parent.GetComponent<Rigidbody>().isKinematic = true;

        if(Constants.GameMode == Constants.GAME_MODE.CAREER)
        {
            CareerMode.PickupPassenger(ParkingPositionOk);
        }
        else
        {
            MissionMode.PickupPassenger(ParkingPositionOk);
        }
            

    }

}
