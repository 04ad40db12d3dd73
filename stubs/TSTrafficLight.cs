// Stand-in for the traffic system asset's TSTrafficLight: a light whose lamp turns red and green in
// turn and which reports while the car tagged "Player" is within its reach; a disabled light does
// nothing. There is no traffic simulation here.
using System;
using UnityEngine;

/// <summary>A traffic light of the traffic asset.</summary>
public class TSTrafficLight : MonoBehaviour
{
    /// <summary>Seconds each lamp stays lit before the other one takes over.</summary>
    const float LampSeconds = 10f;

    /// <summary>How near the player's car must be for the light to report it.</summary>
    const float Reach = 30f;

    /// <summary>Each frame the player is near: (true, lamp); the frame it leaves: (false, lamp).</summary>
    public Action<bool, string> nearPlayer;

    string lamp = "Red";
    float lampTime;
    bool wasNear;

    void Update()
    {
        lampTime += Time.deltaTime;
        if (lampTime >= LampSeconds)
        {
            lampTime -= LampSeconds;
            lamp = lamp == "Red" ? "Green" : "Red";
        }
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        bool near = player != null && Vector3.Distance(player.transform.position, transform.position) <= Reach;
        if ((near || wasNear) && nearPlayer != null)
        {
            nearPlayer(near, lamp);
        }
        wasNear = near;
    }
}
