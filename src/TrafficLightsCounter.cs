/*
 * Turns the attached traffic light on or off at wake-up to match the traffic setting.
 */
using UnityEngine;

public class TrafficLightsCounter : MonoBehaviour 
{
	public int RedLightPos;

	void Awake()
	{
		GetComponent<TSTrafficLight>().enabled=UserPrefs.isTraffic;
	}
}
