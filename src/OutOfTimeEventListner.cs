/*
 * Runs the out-of-time popup. It hides the HUD while open, offers coin-bought time boosts,
 * restart, home and skip, and gives the HUD back when destroyed. Sound is switched off on open,
 * and every button except skip switches it back on when the isAudioDisabled flag is set.
 */
using UnityEngine;

public class OutOfTimeEventListner : MonoBehaviour {

	private void OnDestroy()
	{
		SingeltonBase<SubMenusManager>.Instance.EnableHud();

	}

	private void Start()
	{
		SingeltonBase<SubMenusManager>.Instance.DisableHud();

		// Past level 16 the popup hides itself and gives the HUD back, leaving background and sound.
		if (UserPrefs.currentLevel+1 > UserPrefs.LevelsPerEpisode) {
			NGUITools.SetActive(this.gameObject, false);
			SingeltonBase<SubMenusManager>.Instance.EnableHud();
			return;
		}
		SingeltonBase<SubMenusManager>.Instance.EnableBackground();
		// isAudioDisabled is raised only when sound was on, which marks it for the buttons below
		// to switch back on.
		if (UserPrefs.isSound) 
		{
			UserPrefs.isSound=false;
			UserPrefs.isAudioDisabled=true;
		}
	}
	
	public void btnFuel25Clicked()
	{
		// Each boost pairs a coin price with an AddTime amount: 150 for 20, 300 for 50, 500 for
		// 90.
		purchaseFuel(150,20);
		if (UserPrefs.isAudioDisabled) 
		{
			UserPrefs.isSound=true;
			UserPrefs.isAudioDisabled=false;
		}
	}

	
	public void btnFuel50Clicked()
	{
		purchaseFuel (300, 50);
		if (UserPrefs.isAudioDisabled) 
		{
			UserPrefs.isSound=true;
			UserPrefs.isAudioDisabled=false;
		}

	}

	
	public void btnFuel75Clicked()
	{
		purchaseFuel(500, 90);
		if (UserPrefs.isAudioDisabled) 
		{
			UserPrefs.isSound=true;
			UserPrefs.isAudioDisabled=false;
		}
	}

	
	public void btnHomeClicked()
	{
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.GameState.SHOWAD);
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.GameState.GAMEPLAYEXIT);
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.VEHICLESELECTIONMENU);
		if (UserPrefs.isAudioDisabled) 
		{
			UserPrefs.isSound=true;
			UserPrefs.isAudioDisabled=false;
		}	
	}

	
	public void btnRestartClicked()
	{
		// Time scale is reset first, and the current scene is reloaded last, after state and sound
		// have been restored.
		Time.timeScale = 1;
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.GameState.SHOWAD);
		SingeltonBase<SubMenusManager>.Instance.DestroyHud();
		Resources.UnloadUnusedAssets();
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.GAMEPLAY);
		if (UserPrefs.isAudioDisabled) 
		{
			UserPrefs.isSound=true;
			UserPrefs.isAudioDisabled=false;
		}
		Application.LoadLevel (Application.loadedLevel);
	}

	
	public void btnSkipClicked()
	{
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.LEVELSKIP);
	}
	
	
	public void purchaseFuel (int price, int fuel)
	{
		// Coins must exceed the price, so 150 coins do not buy the 150 boost. Players who are
		// short are sent to the coin package purchase instead.
		if (UserPrefs.totalCoins > price) {
			SingeltonBase<GAManager>.Instance.LogDesignEvent("CoinCons:LevelTimeUp:Boost:tb"+price+":Lvl#"+UserPrefs.currentLevel);
			SingeltonBase<GameManager>.Instance.SubtractCoins(price);
			SingeltonBase<GameManager>.Instance.AddTime(fuel);
			
			
			// Saved after both the coin and the time changes so that they persist before play
			// resumes.
			UserPrefs.Save();
			Resources.UnloadUnusedAssets();
			
			
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.GAMEPLAY);
			
		} else {
			
			SingeltonBase<GameManager>.Instance.PurchasePackage("htd.coins5");
		}
		
	}
}
