/*
 * Drives the in-race pause menu. While it is open, the HUD is hidden, the vehicle and game sound
 * are muted, and the player can switch between steer, tilt and touch controls. Each choice is
 * stored in UserPrefs.accelerometerFactor and pushed to the HUD. The resume, restart and exit
 * buttons reset time scale, restore sound and move GameManager to the next state, and OnDestroy
 * gives back the HUD and vehicle sound. OnEnable must run before InitializeControls because it
 * fills the button image caches.
 */
using UnityEngine;
using UnityEngine.UI;
public class PauseMenuEventListner : MonoBehaviour {
	public GameObject restartButton;
	public GameObject soundBtn;
	public GameObject touchControl;
	public GameObject steerControl;
	public GameObject tiltControl;
	public Sprite sprtTouchCntrlOn;
	public Sprite sprtTouchCntrlOff;
	public Sprite sprtSteerCntrlOn;
	public Sprite sprtSteerCntrlOff;
	public Sprite sprtTiltCntrlOn;
	public Sprite sprtTiltCntrlOff;
	/// <summary>
	/// Cached button images are filled in OnEnable. Unity calls OnEnable before Start, so both can
	/// refresh the sprites.
	/// </summary>
	private Image touchControlImage;
	private Image steerControlImage;
	private Image tiltControlImage;
    
	#region MonoBehaviour Methods
	
	void Start()
	{ SingeltonBase<SubMenusManager>.Instance.DisableHud();
		SetSoundButtonState();
		InitializeControls();
	}
    
	void OnEnable()
	{
		// GetComponent<Button>() yields null when a control object has no Button, and reading
		// image then throws, so each of the three must carry one.
		touchControlImage = touchControl.GetComponent<Button>().image;
		steerControlImage = steerControl.GetComponent<Button>().image;
		tiltControlImage = tiltControl.GetComponent<Button>().image;
		SingeltonBase<SceneManagerScript>.Instance.currentVehicle.GetComponent<RCC_CarControllerV3>().muteSounds();
		InitializeControls();
		if (Constants.GameMode == Constants.GAME_MODE.FREE) {
			restartButton.SetActive (false);
		}
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.MUTESOUND);

		// isAudioDisabled records whether sound was on before pausing, and the buttons read it to
		// turn sound back on. It must be set before isSound is cleared.
		UserPrefs.isAudioDisabled = UserPrefs.isSound;
		UserPrefs.isSound=false;
	}

	/// <summary>
	/// Undoes OnEnable and Start: the HUD comes back, vehicle sounds are unmuted and sound is
	/// played through SoundManager.
	/// </summary>
	void OnDestroy()
	{
		SingeltonBase<SubMenusManager>.Instance.EnableHud();
		SingeltonBase<SceneManagerScript>.Instance.currentVehicle.GetComponent<RCC_CarControllerV3>().unMuteSounds();
		
			SingeltonBase<SoundManager>.Instance.PlaySound();
		

	}

	#endregion
	#region ControlChanger Methods
	
	/// <summary>
	/// Each control setter stores its mode, then redraws the three buttons and the HUD controls
	/// through InitializeControls.
	/// </summary>
	public void ChangeControlToSteer()
	{
		UserPrefs.accelerometerFactor = (int)Constants.ACCELEROMETER_STATE.STEER;
		InitializeControls();
	}
	
	public void ChangeControlToTilt()
	{
		UserPrefs.accelerometerFactor = (int)Constants.ACCELEROMETER_STATE.TILT;
		InitializeControls();
	}
	
	public void ChangeControlToTouch()
	{
		UserPrefs.accelerometerFactor = (int)Constants.ACCELEROMETER_STATE.TOUCH;
		InitializeControls();
	}
	#endregion

	
   
	public void ToggleSound()
	{
		UserPrefs.Save();
	}
   
	private void SetSoundButtonState()
	{
	}
	
	public void InitializeControls()
	{
		// All three sprites start off, so an accelerometerFactor that matches no mode shows every
		// button off. The HUD is refreshed in every case.
		ResetControls ();
		if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.STEER) {
			steerControlImage.sprite = sprtSteerCntrlOn;
			tiltControlImage.sprite = sprtTiltCntrlOff;
			touchControlImage.sprite = sprtTouchCntrlOff;
		} else if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.TILT) {
			tiltControlImage.sprite = sprtTiltCntrlOn;
			steerControlImage.sprite = sprtSteerCntrlOff;
			touchControlImage.sprite = sprtTouchCntrlOff;
		} else if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.TOUCH) {
			touchControlImage.sprite = sprtTouchCntrlOn;
			steerControlImage.sprite = sprtSteerCntrlOff;
			tiltControlImage.sprite = sprtTiltCntrlOff;
		}
		SingeltonBase<SceneManagerScript>.Instance.hud.changecontrols();
	}

	private void ResetControls()
	{
		steerControlImage.sprite = sprtSteerCntrlOff;
		tiltControlImage.sprite = sprtTiltCntrlOff;
		touchControlImage.sprite = sprtTouchCntrlOff;
	}
	#region Button Methods
	public void onClickRestart()
	{
		// Sound is turned back on only when it was on before the pause.
		if (UserPrefs.isAudioDisabled)
		{
			SingeltonBase<SoundManager>.Instance.PlayVehicleSound();
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
			UserPrefs.isSound=true;
		}

		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.SHOWAD);
		UserPrefs.Save ();
		SingeltonBase<PlayerData>.Instance.RefreshStatus();	
		// Time scale goes back to 1 before the state moves to LOADING and MenuHandler switches to
		// the loading menu.
		Time.timeScale = 1;
		Resources.UnloadUnusedAssets();
		Resources.UnloadUnusedAssets();
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.LOADING);
		SingeltonBase <MenuHandler>.Instance.SwitchNextMenu(GameManager.GameState.LOADING);
		SingeltonBase<SceneManagerScript>.Instance.currentVehicle.GetComponent<RCC_CarControllerV3>().unMuteSounds();
		// In mission mode, the scene's passenger count is copied back into the current mission
		// entry before it is played again. For timed or time-trial missions, the time allowance is
		// copied back too.
		if (Constants.GameMode == Constants.GAME_MODE.MISSION)
		{
			SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].NumberOfPassengers = SingeltonBase<SceneManagerScript>.Instance.numberOfPassengersForMission;
			if(SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].isTimed || SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].currentMissionType == MissionManager.missionType.TIMETRIAL )
				SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].totalTimeAllowed = SingeltonBase<SceneManagerScript>.Instance.timeForMission; 
		}
	}

	public void onClickResume()
	{
		if (UserPrefs.isAudioDisabled)
		{
			SingeltonBase<SoundManager>.Instance.PlayVehicleSound();
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
			UserPrefs.isSound=true;
		}
		UserPrefs.Save ();
		Time.timeScale = 1;
		// Resume returns to whichever state was active before the pause.
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,SingeltonBase<GameManager>.Instance.GetPreviousGameState());
		SingeltonBase<SceneManagerScript>.Instance.currentVehicle.GetComponent<RCC_CarControllerV3>().unMuteSounds();
	}

	public void onClickExit()
	{
		if (UserPrefs.isAudioDisabled)
		{
			SingeltonBase<SoundManager>.Instance.PlayVehicleSound();
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
			UserPrefs.isSound=true;
		}
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.SHOWAD);
		Time.timeScale = 1;
		Resources.UnloadUnusedAssets();
		SingeltonBase<GameManager>.Instance.ChangeState (GameManager.GameState.GAMEPLAYEXIT);
			
		// Only career and free modes move on to MAINMENU here. Mission mode stops at GAMEPLAYEXIT
		// and refreshes the mission entry below.
		if (Constants.GameMode == Constants.GAME_MODE.CAREER || Constants.GameMode == Constants.GAME_MODE.FREE) {
			Debug.LogError(SingeltonBase<GameManager>.Instance.GetCurrentGameState());
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.MAINMENU);
		}
		SingeltonBase<SceneManagerScript>.Instance.currentVehicle.GetComponent<RCC_CarControllerV3>().unMuteSounds();
		if (Constants.GameMode == Constants.GAME_MODE.MISSION)
		{
			SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].NumberOfPassengers = SingeltonBase<SceneManagerScript>.Instance.numberOfPassengersForMission;
			if(SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].isTimed || SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].currentMissionType == MissionManager.missionType.TIMETRIAL )
				SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].totalTimeAllowed = SingeltonBase<SceneManagerScript>.Instance.timeForMission; 
		}
	}
	#endregion
}
