/*
 * Skip-level popup that shows the 500-coin price. When the player has at least that many coins, it
 * spends them to unlock the next level of the current episode, saves, and leaves gameplay for the
 * vehicle selection menu. No returns to the previous state, and the HUD is enabled both on start
 * and on destroy.
 */
using UnityEngine;

public class SkipLevelMenuListenerNew : MonoBehaviour {


	public UILabel coinslbl;
	// Use this for initialization
	void Start () {
		SingeltonBase<SubMenusManager>.Instance.EnableHud();
		coinslbl.text = 500.ToString();
	}

	void OnDestroy()
	{
		SingeltonBase<SubMenusManager>.Instance.EnableHud();	
	}
	// Update is called once per frame
	void Update () {
	
	}
	
	public void onClickNo()
	{
		Resources.UnloadUnusedAssets();
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,SingeltonBase<GameManager>.Instance.GetPreviousGameState());
	}
	
	public void onClickSkip()
	{
		// Exactly 500 coins is enough; with fewer, nothing happens and no message is shown.
		if(UserPrefs.totalCoins >= 500)
		{
			
			SkipLevel();
		}
	}

	void SkipLevel()
	{
		SingeltonBase <GameManager>.Instance.SubtractCoins(500);

		// unlockLevelsArrays holds episode 1 at slot 0, while episodeUnlockArray[currentEpisode]
		// is the next episode's slot.
		UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1]++;
		// Example: in episode 2 with its counter at LevelsPerEpisode, the increment passes the
		// limit. The counter goes back to 1, episodeUnlockArray[2] becomes true and
		// unlockedEpisodeNumber becomes 3. On the last episode, only the reset happens.
		if(UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1]>UserPrefs.LevelsPerEpisode)
		{
			UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1] = 1;
			if(UserPrefs.currentEpisode<UserPrefs.episodeUnlockArray.Length)
			{
				UserPrefs.episodeUnlockArray[UserPrefs.currentEpisode]=true;
				UserPrefs.isNewEpisodeUnlocked=true;
				UserPrefs.unlockedEpisodeNumber=UserPrefs.currentEpisode+1;
			}
		}

		// The selected level follows the new unlock counter, so after a wrap it is level 1.
		UserPrefs.currentLevel=UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1];

		// Saved before the state changes so that the coins spent and the unlocks persist.
		UserPrefs.Save ();
		Resources.UnloadUnusedAssets ();

		SingeltonBase<GameManager>.Instance.ChangeState (GameManager.GameState.GAMEPLAYEXIT);
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.VEHICLESELECTIONMENU);

		// Sound is restored after the state change, which clears the flag the out-of-time popup
		// set.
		if (UserPrefs.isAudioDisabled) 
		{
			UserPrefs.isSound=true;
			UserPrefs.isAudioDisabled=false;
		}	
	}
	
	void NextLevel()
	{
		if(UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1]==UserPrefs.currentLevel)
		{
			UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1]++;
		}
		
		
		if(UserPrefs.currentLevel+1>UserPrefs.LevelsPerEpisode)
		{
			if(UserPrefs.currentEpisode < UserPrefs.unlockLevelsArrays.Length)
			{
				SingeltonBase <GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAYEXIT);
				SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.EPISODEUNLOCK);
				UserPrefs.episodeUnlockArray[UserPrefs.currentEpisode]=true;
				UserPrefs.Save();
			}
			else
			{
				SingeltonBase <GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAYEXIT);
				SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.MAINMENU);
				Application.LoadLevel("MenusScene");
			}
		}
		else
		{
			UserPrefs.currentLevel++;
			if (SingeltonBase<MenuManager>.Instance.isVehicleMenuPresent) {
				SingeltonBase <GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAYEXIT);
				SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.VEHICLESELECTIONMENU);
				Application.LoadLevel("MenusScene");
			}
			else
			{
				Destroy(GameObject.FindGameObjectWithTag("LevelSkip"));
				Destroy(GameObject.FindGameObjectWithTag("Hud"));
				Resources.UnloadUnusedAssets();
				SingeltonBase <GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.GAMEPLAY);
				StartCoroutine(SingeltonBase<MenuManager>.Instance.LoadScene(0.0f));
			}
		}
	}
}
