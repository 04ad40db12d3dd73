/*
 * Reports a red-light violation when the player's vehicle crosses this trigger in one direction,
 * and counts it toward a red-signal mission.
 */
using UnityEngine;

public class RedLightTrigger : MonoBehaviour {

    public HUDMenuEventListner hud;
    // Use this for initialization
    void Start () {
		
	}
	
    public void OnTriggerEnter(Collider collider)
    {
        if(collider.CompareTag("Player"))
        {
            // It counts as a crossing only when the dot product is above 0.1, meaning the car's up
            // axis and this trigger's right axis are less than about 84° apart.
            if(Vector3.Dot(collider.transform.up, transform.right) > 0.1f)
            {
                SceneManagerScript.Instance.hud.IllegalCrossing();
                SceneManagerScript.Instance.updateViolations();

                if(Constants.GameMode == Constants.GAME_MODE.MISSION && MissionManager.Instance.Missions[MissionManager.Instance.currentMission].currentMissionType == MissionManager.missionType.REDSIGNAL)
                {
                    
                    SceneManagerScript.Instance.MissionHandler.incrementSignalCount();
                }
            }
        }
    }
}
