/*
 * Closes the out-of-coins popup and sends the player on. No returns to a game state and destroys
 * the popup. GetMore and OnClickWatchVideo call No first, then open the in-app store or a rewarded
 * video.
 */
using UnityEngine;

public class LevelOutOfCoins : MonoBehaviour
{

	
	// Use this for initialization
	void Start ()
	{
		

	}
	

	public void No ()
	{
		Resources.UnloadUnusedAssets();
		// Coming from OUTOFCOINS, only a current MAINMENU state is re-entered. Otherwise the
		// previous state is restored unless FREECASHMENU is current.
		if(SingeltonBase<GameManager>.Instance.GetPreviousGameState()==GameManager.GameState.OUTOFCOINS)
		{
			if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.MAINMENU) 
				SingeltonBase<GameManager>.Instance.ChangeState (SingeltonBase<GameManager>.Instance.GetCurrentGameState ());
		}
		
		else if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.FREECASHMENU) {
			SingeltonBase<GameManager>.Instance.ChangeState (SingeltonBase<GameManager>.Instance.GetPreviousGameState ());
		}
		Destroy (this.gameObject);
	
	}

	public void GetMore ()
	{
		
		// Any previous state other than these two menus does nothing, so the popup stays open.
		switch (SingeltonBase<GameManager>.Instance.GetPreviousGameState())
		{
		case GameManager.GameState.MAINMENU:
			No();
			
			SingeltonBase<MenuHandler>.Instance.mainMenuEventListner.onClickInAppButton ();
			break;
		
		case GameManager.GameState.VEHICLESELECTIONMENU:
			No();
			
			SingeltonBase<MenuHandler>.Instance.vehicleMenuEventListner.onClickInAppButton ();
			break;
		default: break;
		}
	
	}
	public void OnClickWatchVideo()
	{
		No();
		SingeltonBase<AdsManager>.Instance.ShowRewardedVideo();
	}
}
