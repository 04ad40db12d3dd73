using UnityEngine;

public class PurchaseSuccessfullEventListner : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	public void OnClickCross()
	{
		// From the mission selection menu the state stays put; everywhere else it returns to the
		// previous screen.
		if(SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.MISSIONSELECTIONMENU)
		{
			SingeltonBase<GameManager>.Instance.ChangeState (SingeltonBase<GameManager>.Instance.GetPreviousGameState());
		}
		
		Destroy(this.gameObject);
	}
}
