/*
 * Holds one mission's settings and its completion flag, which is stored under missionIsComplete
 * plus missionNumber, so mission 3 uses missionIsComplete3. Initialize loads the flag after 0.2
 * seconds, keeping the current value as the default, and then writes it back.
 */
using UnityEngine;
using PreviewLabs;

public class MissionData : MonoBehaviour {

    public string missionObjective;
    public int missionNumber;
    public bool isTimed;
    public float totalTimeAllowed;
    public int NumberOfPassengers;
    public bool isComplete;
    public MissionManager.missionType currentMissionType;

	[Header("Cash Spree Attributes")]
	public int cashTarget;
	[Header("Crash Attributes")]
	public int crashesAllowed;
	[Header("Red Signal Attributes")]
	public int signalCount;
	[Header("Speed Limit Attributes")]
	public int speedLimit;

	public void RefreshStatus(){
		Save();
	}

	void Load()
	{
        isComplete = PreviewLabs.PlayerPrefs.GetBool("missionIsComplete" + missionNumber, isComplete);

		RefreshStatus();
	}

    void Save()
    {
        PreviewLabs.PlayerPrefs.SetBool("missionIsComplete" + missionNumber, isComplete);
        // Flush writes the change to storage at once.
        PreviewLabs.PlayerPrefs.Flush();
    }
    
    public void Initialize()
    {
        Invoke("Load", 0.2f);
    }
}
