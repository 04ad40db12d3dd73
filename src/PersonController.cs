/*
 * Moves one passenger through a state machine run from Update: waiting and hailing, walking a
 * waypoint path to the car, sitting inside, then walking a second path away before being
 * destroyed. PassengerHandler starts each leg through WalkTowardCar and GetOutOfCar. Timed
 * animation and parenting steps run in coroutines, which also set the vehicle's Rigidbody back to
 * non-kinematic. The Animator booleans StartWalking, InCar, Sitting and StopCar carry the visible
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersonController : MonoBehaviour
{
    public enum PersonState
    {
        None,
        Waiting,
        WalkingTowardCar,
        WalkingTowardPoint,
        SittingInCar,
        GetOutOfCar
    }

    /// <summary>
    /// Position in Path of the current target waypoint.
    /// </summary>
    int index;

    public PersonState state;

    public GameObject[] Path;
    public GameObject CurrentPath;

    public bool IsMale;
    bool isStoppingTaxi;

    float walkSpeed = 1f;
    Animator PersonAnimator;
    // Use this for initialization
    void Start()
    {
        state = PersonState.Waiting;
        PersonAnimator = GetComponent<Animator>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // SittingInCar and GetOutOfCar have no case, so nothing moves the passenger each frame in
        // those states.
        switch (state)
        {
            case PersonState.Waiting:
                
                PersonAnimator.SetBool("StartWalking", false);

                break;
            
            // After the walk away ends, the passenger keeps facing the current vehicle until
            // destroyed.
            case PersonState.None:
                
                transform.LookAt(SceneManagerScript.Instance.currentVehicle.transform);
               
                break;

            case PersonState.WalkingTowardCar:
                
                if (Path != null)
                {
                    PersonAnimator.SetBool("StartWalking", true);
                    // Turns gradually toward the waypoint at a rate of 3 per second and always
                    // walks along its own forward axis at walkSpeed, so the route curves rather
                    // than snapping.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(CurrentPath.transform.position - transform.position), 3f * Time.deltaTime);
                    transform.position += transform.forward * walkSpeed * Time.deltaTime;

                    if (Vector3.Distance(CurrentPath.transform.position, transform.position) < 0.5f)
                    {
                        // Reaching the last waypoint raises index to Path.Length but leaves
                        // CurrentPath on that waypoint, so the next frame still inside 0.5 sits
                        // down. For a one-point path: arrive, index goes from 0 to 1, next frame 1
                        // >= 1, SitInCar.
                        if (index >= Path.Length)
                        {
                            PersonAnimator.SetBool("StartWalking", false);
                            SitInCar();

                            state = PersonState.SittingInCar;
                        }

                        else
                        {
                            index++;
                            if (index < Path.Length)
                            {
                                CurrentPath = Path[index];
                            }
                        }
                    }
                }
                break;

            case PersonState.WalkingTowardPoint:
                
                if (Path != null)
                {
                    PersonAnimator.SetBool("StartWalking", true);
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(CurrentPath.transform.position - transform.position), 3f * Time.deltaTime);
                    transform.position += transform.forward * walkSpeed * Time.deltaTime;

                    // The arrival radius is 1 here against 0.5 toward the car; the last waypoint
                    // is handled the same way.
                    if (Vector3.Distance(CurrentPath.transform.position, transform.position) < 1f)
                    {
                        if (index >= Path.Length)
                        {
                            PersonAnimator.SetBool("StartWalking", false);
                            DestroyPassenger();
                            state = PersonState.None;
                        }

                        else
                        {
                            index++;
                            if (index < Path.Length)
                            {
                                CurrentPath = Path[index];
                            }
                        }
                    }
                }
                break;
        }

        if(isStoppingTaxi)
        {
            transform.LookAt(SceneManagerScript.Instance.currentVehicle.transform);
        }
    }

    public void WalkTowardCar(GameObject[] path)
    {
        index = 0;
        Path = path;
        CurrentPath = Path[index];
        state = PersonState.WalkingTowardCar;
    }

    /// <summary>
    /// Takes the facing of the final waypoint so the passenger lines up with the door.
    /// </summary>
    public void SitInCar()
    {
        transform.rotation = Path[Path.Length - 1].transform.rotation;
        SceneManagerScript.Instance.OpenCarDoor();
        PersonAnimator.SetBool("InCar", true);
        StartCoroutine(Sit());
    }

    public IEnumerator Sit()
    {
        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(1f);
        // Vector3.Lerp clamps its factor to 1, so this puts the passenger at
        // PassengerSittingPosition at once. Parenting to it and the fixed local offset then set
        // the final place, so the passenger rides with the car.
        transform.position = Vector3.Lerp(transform.position, SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().PassengerSittingPosition.transform.position, 2f);
        transform.rotation = SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().PassengerSittingPosition.transform.rotation;
        transform.SetParent(SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().PassengerSittingPosition.transform);
        transform.localPosition = new Vector3(-0.5f, -0.65f, -0.2f);
        PersonAnimator.SetBool("Sitting", true);
        // Releases the car that PickupPointTrigger made kinematic during the pickup.
        SceneManagerScript.Instance.currentVehicle.GetComponent<Rigidbody>().isKinematic = false;
        SceneManagerScript.Instance.hud.ShowPassengerDialogue();
    }

    /// <summary>
    /// Path and CurrentPath are set now, but the state changes only when StepOutOfCar finishes, so
    /// walking starts about 2.2 seconds later (0.6 + 1.6).
    /// </summary>
    public void GetOutOfCar(GameObject[] path)
    {
        index = 0;
        SceneManagerScript.Instance.OpenCarDoor();
        PersonAnimator.SetBool("Sitting", false);
        Path = path;
        CurrentPath = path[index];
        StartCoroutine(StepOutOfCar());
    }

    IEnumerator StepOutOfCar()
    {
        yield return new WaitForSeconds(0.6f);
        PersonAnimator.SetBool("InCar", false);
        yield return new WaitForSeconds(1.6f);
        // Moved to the vehicle's PassengerPosition and unparented before walking, so the car no
        // longer carries the passenger.
        transform.position = SceneManagerScript.Instance.currentVehicle.GetComponent<VehicleHandler>().PassengerPosition.transform.position;
        transform.SetParent(null);

        state = PersonState.WalkingTowardPoint;
        SceneManagerScript.Instance.currentVehicle.GetComponent<Rigidbody>().isKinematic = false;
    }

    public void OnTriggerEnter(Collider collider)
    {
        
        if(collider.CompareTag("Player"))
        {
            // Only a waiting passenger hails. isStoppingTaxi keeps them facing the vehicle every
            // frame until CarStopped clears it.
            if(state == PersonController.PersonState.Waiting)
            {
                isStoppingTaxi = true;
                PersonAnimator.SetBool("StopCar", true);
                StartCoroutine(CallForTaxi());
            }
            
        }
    }

    IEnumerator CallForTaxi()
    {
        // Waits one frame before the calling sound.
        yield return null;
        if(IsMale)
        {
            SoundManager.Instance.PlayMalePassengerCalling();
        }
        else
        {
            SoundManager.Instance.PlayFemalePassengerCalling();
        }
    }

    public void CarStopped()
    {

        isStoppingTaxi = false;
        PersonAnimator.SetBool("StopCar", false);
    }

    /// <summary>
    /// Fetches the Animator itself, because this can run before Start has set it.
    /// </summary>
    public void ChangePassengerStateToSitting()
    {
        if(PersonAnimator == null)
        {
            PersonAnimator = GetComponent<Animator>();
        }

        PersonAnimator.SetBool("InCar", true);
    }

    void DestroyPassenger()
    {
        // Removed 60 seconds later; meanwhile the state is None.
        Destroy(gameObject,60f);
    }
}
