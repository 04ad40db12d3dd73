/*
 * Holds a reference to the garage camera and has no behaviour of its own.
 */
using UnityEngine;

public class Garage : MonoBehaviour {
	
	public Camera garageCam;
	
	void Start () 
	{
	}
	
	void Update () {
	
	}
}
