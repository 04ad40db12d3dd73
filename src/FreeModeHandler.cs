/*
 * Starts free mode. It takes the player car from the scene manager's HUD and moves it to a
 * randomly chosen spawn point, which it also stores as the respawn point. It then hides the car's
 * direction arrow and logs a start event.
 */
using UnityEngine;

public class FreeModeHandler : MonoBehaviour
{
	public GameObject[] SpawnPositions;
	private HUDMenuEventListner hud;
	public RCC_CarControllerV3 Player;
	private int index;

	void Start ()
	{	
		hud=transform.parent.GetComponent<SceneManagerScript>().hud;
		Player=hud.target;	
			
		index=new System.Random().Next(0,SpawnPositions.Length);
		Player.gameObject.transform.position=SpawnPositions[index].transform.position;
		Player.gameObject.transform.rotation=SpawnPositions[index].transform.rotation;
		UserPrefs.RespawnPoint = SpawnPositions[index];
		Player.gameObject.GetComponent<VehicleHandler>().Arrow.SetActive(false);
		SingeltonBase<GAManager>.Instance.LogDesignEvent("FreeModeStarted");
	}

	void Update () 
	{
		
	}

}
