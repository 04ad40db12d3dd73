/*
 * Tags a parking lot with a parking type. During gameplay, when an object whose root is tagged
 * Player2 enters the trigger, it reads that root's local yaw and takes its absolute value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParkingLotType : MonoBehaviour {

    bool isOccupied;
    public enum ParkingType
    {
        None,
        BackwardParking,
        FrontParking
    }

    public ParkingType currentParkingType;

    void Start(){
        isOccupied = false;
    }

    void Update(){
    }

	void OnTriggerEnter (Collider collisionInfo){
		if(SingeltonBase<GameManager>.Instance.GetCurrentGameState()==GameManager.GameState.GAMEPLAY && collisionInfo.transform.root.CompareTag("Player2")){
			float angle;
			angle=collisionInfo.transform.root.transform.localEulerAngles.y;

			if(angle<0){
				angle=-angle;
			}
		}
	}
}
