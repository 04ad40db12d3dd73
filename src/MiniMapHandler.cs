/*
 * Forwards minimap requests: it stores the player given to the minimap and asks the junction
 * manager to draw, hide or compute routes from that player or from any start transform.
 */
using UnityEngine;
using MapPath;
public class MiniMapHandler : MonoBehaviour {
    public MapSignalManager mapPathManager;
    public MapManager miniMap;
    Transform player;
    void Start () {
	    
	}

    public void SetPlayerOnMap(Transform _player)
    {
        player = _player;
        miniMap.AssignPlayer(_player);

    }
    public void DrawPath(Transform _target)
    {
        mapPathManager.ShowPath(player, _target);
    }

    public void HideMapPath()
    {
        mapPathManager.HidePath();
    }
    public Vector3[] GetPath(Transform _startPosition,Transform _targetPosition)
    {
       return mapPathManager.PathFinding(_startPosition, _targetPosition);
    }
}
