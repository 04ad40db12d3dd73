// Stand-in for the traffic system asset's TSTrafficLight: the light's script, switched on or off
// by the scene; there is no traffic simulation here.
using UnityEngine;

/// <summary>A traffic light of the traffic asset.</summary>
public class TSTrafficLight : MonoBehaviour
{
}
