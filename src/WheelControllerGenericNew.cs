/*
 * Tracks a player car's level outcome. Static counters and a static status struct hold hits,
 * finish flags and dashboard state. During gameplay, entering a trigger named ParkingLot_Complete,
 * ParkingLot_Fail or ParkingLot_OutOfTime schedules the matching end handler one second later, and
 * isLevelFinished lets only the first outcome through. Completing a level unlocks the next one,
 * sets a time bonus and star rating, and saves. Revive clears the finish flag, halves the hit
 * count and moves the car back to the stored respawn pose.
 */
using UnityEngine;
using System.Collections;

public class WheelControllerGenericNew : MonoBehaviour
{    
	/// <summary>
	/// This is kept as one static value, so assignments such as curStatus.indi=0 write straight
	/// into the shared field.
	/// </summary>
	public struct status
	{
		public int turn;
		public int indi;
		public bool seatbelt;
		public bool engine;
		public bool sportsMode;
		public bool isValid;
		public bool doorOpened;
		public bool isjunction;
		public bool isHazard;
		public bool isWiper;
		public bool isIndiReq;
		public int lastIndi;

		public bool previsHigh;
		public bool previsUp;

		public bool curisHigh;
		public bool curisUp;
		public int speedLimit;
	}

	private HUDMenuEventListner hud;
  public static bool isLevelFinished=false;
	public static int NumberOfHits;
	public static int NumberOfHitsAllowed;
	public static bool islevelCompleted=false;
	public static status curStatus=new status();
	public static bool isFirstTime;
	public static bool checking=false;
	bool setLane=true;

	/// <summary>
	/// Resets the status to engine on with everything else off, and clears the checking, first-time
	/// and lane flags. It runs in Start and again whenever the component is disabled.
	/// </summary>
	void ini_Status()
	{
		curStatus.indi=0;
		curStatus.turn=0;
		curStatus.seatbelt=false;
		curStatus.doorOpened=false;
		curStatus.engine=true;
		curStatus.sportsMode=false;
		curStatus.isIndiReq=false;
		curStatus.isWiper=false;
		curStatus.isHazard=false;
		curStatus.speedLimit=0;
		curStatus.isjunction=false;
		checking=false;
		isFirstTime=true;
		curStatus.lastIndi=0;
		setLane=true;
	}

	void OnDisable()
	{
		ini_Status();
	}

	void Awake()
	{
		NumberOfHits=0;
		UserPrefs.mistakes=0;
	}

	void Start()
	{
		hud=FindObjectOfType<HUDMenuEventListner>();
		Time.timeScale=1;
		islevelCompleted=false;
		isLevelFinished=false;
		UserPrefs.mistakes=0;
		// Allowed hits shrink with progress: levels 1-4 of episode 1 allow 50, levels 5-7 allow
		// 30, and every other level allows 20.
		if(UserPrefs.currentLevel<=4 && UserPrefs.currentEpisode==1)
		{
			NumberOfHitsAllowed=50;
		}
		else if (UserPrefs.currentLevel>4 && UserPrefs.currentLevel<8 && UserPrefs.currentEpisode==1)
		{
			NumberOfHitsAllowed=30;
		}
		else 
		{
			NumberOfHitsAllowed=20;
		}
		ini_Status();
	}


	void OnCollisionEnter(Collision collision)
	{
	}

	void OnTriggerEnter (Collider collisionInfo)
	{
		if(SingeltonBase<GameManager>.Instance.GetCurrentGameState()==GameManager.GameState.GAMEPLAY && hud)
		{
			string triggerName;

			triggerName=collisionInfo.gameObject.name;
			// Trigger names follow ParkingLot_<Outcome>. The part after the first underscore picks
			// the handler, and unknown outcomes are ignored.
			if(triggerName.Contains("ParkingLot_"))
			{
				string[] nameSplit = triggerName.Split(new char[] {'_'});
				switch(nameSplit[1])
				{
				case "Complete": Debug.LogError("Complete");
					levelCompleted(1);
					break;
				case "Fail": Debug.LogError("Fail");
					levelFailed(1);
					break;
				case "OutOfTime": Debug.LogError("OutOfTime");
					levelOutofTime(1);
					break;
				}
			}
		}
	}

	void OnTriggerStay (Collider collisionInfo)
	{
	}

	void OnTriggerExit (Collider collisionInfo)
	{
	}

	/// <summary>
	/// Setting isLevelFinished first means only the earliest of the three outcome calls is
	/// scheduled. Later calls are dropped until Revive clears the flag. The time parameter is the
	/// delay in seconds.
	/// </summary>
	public void levelOutofTime(float time)
	{
    if(!isLevelFinished)
    {
      isLevelFinished=true;  
      Invoke("OutofTime",time);
    }
	}

	public void levelFailed(float time)
	{
    if(!isLevelFinished)
    {
      isLevelFinished=true;	
		  Invoke("levelFail",time);
    }
	}

	public void levelCompleted(float time)
	{
    if(!isLevelFinished)
    {
      isLevelFinished=true;
		  Invoke("levelComplete",time);
    }
	}

	void OutofTime()
	{
		SingeltonBase<SubMenusManager>.Instance.DisableHud();
		removePhysics();
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND,GameManager.GameState.LEVELOUTOFTIME);
	}
	void levelFail()
	{
		SingeltonBase<SubMenusManager>.Instance.DisableHud();
		removePhysics();
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND,GameManager.GameState.CRASHED);
	}

	void levelComplete()
	{
		SingeltonBase<SubMenusManager>.Instance.DisableHud();
		removePhysics();
    // Progress unlocks only when the finished level is the highest one unlocked. For example, with
    // level 3 unlocked, finishing level 3 unlocks level 4, while finishing level 2 changes
    // nothing.
    if(UserPrefs.currentLevel==UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1])
		{
			if(UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1]+1<=UserPrefs.LevelsPerEpisode)
			{
				UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode-1]+=1;  
			}
			else if(UserPrefs.currentEpisode<1)
			{
				UserPrefs.currentEpisode+=1;
				UserPrefs.episodeUnlockArray[UserPrefs.currentEpisode-1]=true;
				UserPrefs.isNewEpisodeUnlocked=true;
				UserPrefs.unlockedEpisodeNumber=UserPrefs.currentEpisode+1;
			}
		}

		if(hud.time<40)
			UserPrefs.timeBonus=100;
		else if(hud.time<60)
			UserPrefs.timeBonus=70;
		else
			UserPrefs.timeBonus=40;

    // The score adds two percentages, each rounded up: hits as a share of allowed hits, and
    // hud.time as a share of this level's time budget. For example, 5 of 20 hits (25) plus 30 of
    // 100 (30) gives 55, which earns 2 stars. Scores from 1 to 35 earn 3 stars.
    int score = Mathf.CeilToInt(((float)NumberOfHits/NumberOfHitsAllowed) * 100) + Mathf.CeilToInt((hud.time/Constants.timePerLevel[UserPrefs.currentEpisode-1,UserPrefs.currentLevel-1]) * 100);

    if(score > 0 && score <= 35)
    {
      UserPrefs.starsAgainstLevel[UserPrefs.currentLevel-1] = 3;
    }
    else if(score > 30 && score <= 65)
    {
      UserPrefs.starsAgainstLevel[UserPrefs.currentLevel-1] = 2;
    }
    else
    {
      UserPrefs.starsAgainstLevel[UserPrefs.currentLevel-1] = 1;
    }

		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND,GameManager.GameState.LEVELCOMPLETE);
    UserPrefs.Save();
	}

	public void removePhysics() {
	}

	public void addPhysics()
	{
	}

	public void Revive()
	{
		isLevelFinished=false;
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
		SingeltonBase<SubMenusManager>.Instance.EnableHud();
		// Halving uses integer division, so 7 hits become 3.
		NumberOfHits/=2;
		Respawn();
	}

	public void Respawn()
	{	
		removePhysics();
		// The car is placed directly through its transform at the pose stored in UserPrefs.
		transform.position=UserPrefs.respawnPosition;
		transform.rotation=UserPrefs.respawnRotation;
	}

	IEnumerator AddPhysicsWithDelay()
	{
		yield return new WaitForSeconds(0.3f);
		addPhysics();
	}

	/// <summary>
	/// Blinks the car three times at 0.2 s steps, about 1 s in all, then turns physics back on.
	/// </summary>
	IEnumerator RespawnEffect()
	{
		EnableMeshRendererInChildren(false);
		yield return new WaitForSeconds(0.2f);
		EnableMeshRendererInChildren(true);
		yield return new WaitForSeconds(0.2f);
		EnableMeshRendererInChildren(false);
		yield return new WaitForSeconds(0.2f);
		EnableMeshRendererInChildren(true);
		yield return new WaitForSeconds(0.2f);
		EnableMeshRendererInChildren(false);
		yield return new WaitForSeconds(0.2f);
		EnableMeshRendererInChildren(true);
		addPhysics();
	}

	void EnableMeshRendererInChildren(bool enable)
	{	
		// Renderers are collected on each call, so the active children present at that moment are
		// toggled, both plain and skinned meshes.
		MeshRenderer[] renderers = transform.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer rend in renderers)
		{
			rend.enabled=enable;
		}
		
		SkinnedMeshRenderer[] SkinRenderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer rend in SkinRenderers)
		{
			rend.enabled=enable;
		}
	}
	
}
