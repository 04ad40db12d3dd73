/*
 * Holds the mission list and, on Start, initializes each entry in order through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class MissionManager : SingeltonBase<MissionManager>
{

    public enum missionType
    {
        TIMETRIAL,
        CASHSPREE,
        CRASH,
        REDSIGNAL,
        SPEEDLIMIT,
        PASSENGER
    }

    public MissionData[] Missions;
    public int currentMission;

    public bool isMissionStart;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(InitializeMission());
    }

    IEnumerator InitializeMission()
    {
        for (var i = 0; i < Missions.Length; i++)
        {
            Missions[i].Initialize();
            // Waits 0.1 s after each mission, so with ten missions the last one initializes 0.9 s
            // after Start.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
