/*
 * Moves a minimap player indicator to follow the assigned target each frame, after movement has
 * run, copying the target's ground position and heading.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
    public Transform player;
    public Camera mapCam;

    bool canFollow;

    public Transform playerIndicator;


    public void AssignPlayer(Transform _target)
    {
        player = _target;
        // Following starts only once a non-null target has been assigned. Assigning null later
        // stops the indicator moving without clearing the flag.
        if (player != null)
            canFollow = true;
    }
    void LateUpdate()
    {
        if (canFollow)
        {
            if (player != null)
            {
                // The indicator keeps its own height, pitch and roll. Only x, z and yaw are
                // copied, with the yaw offset by 180 degrees.
                playerIndicator.transform.position = new Vector3(player.transform.position.x, playerIndicator.transform.position.y, player.transform.position.z);
                playerIndicator.transform.localEulerAngles = new Vector3(playerIndicator.transform.localEulerAngles.x, player.transform.localEulerAngles.y + 180, playerIndicator.transform.localEulerAngles.z);
            }
        }
    }
}
