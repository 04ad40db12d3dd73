/*
 * Holds every junction by index and turns two transforms into world positions along the junction
 * graph. For the target and then the start, it scans all junctions with a running best of 50 and
 * reads the nearest segment's ordered ends from tempPrevMapSignal and tempNextMapSignal. If both
 * lie on one segment, the route is a straight pair of points. Otherwise an iterative-deepening
 * search from the start's next junction to the target's previous junction supplies the middle
 * points. ShowPath draws the result through mapRouteMaker after a delay, and PathFinding returns
 * it directly.
 */
using UnityEngine;

namespace MapPath
{
    public class MapSignalManager : MonoBehaviour
    {
        public MapRouteMaker mapRouteMaker;
        /// <summary>
        /// Indexed by each junction's own signalIndex and sized in Awake to the child count, before
        /// the children register in Start.
        /// </summary>
        public MapSignal[] allSignals;

        public Transform target;
        public Transform player;

        /// <summary>
        /// Scratch output of GetDistanceFromRoads, read straight after each full scan because the
        /// next scan overwrites it.
        /// </summary>
        [HideInInspector]
        public MapSignal tempPrevMapSignal;

        [HideInInspector]
        public MapSignal tempNextMapSignal;

        public static MapSignalManager instance = null;


        void Awake()
        {
            allSignals = new MapSignal[transform.childCount];
        }

        public void RegisterSignal(int signalIndex, MapSignal tempSignal)
        {
            allSignals[signalIndex] = tempSignal;
        }

        void Start()
        {
        }

        public void ShowPath(Transform _player,Transform _target)
        {
            player = _player;
            target = _target;
           

            // The search runs half a second later using the stored player and target.
            Invoke("InstantaneousPathFinding", 0.5f);
        }
        public void HidePath()
        {
            mapRouteMaker.HideMarkers();
        }
        void InstantaneousPathFinding()
        {

            float distance = 50f;
            Vector2 targetPos = new Vector2(target.position.x, target.position.z);
            // The target is oriented by its right vector, and the player below by its forward
            // vector.
            Vector2 targetDir = new Vector2(target.right.x, target.right.z);
            for (int i = 0; i < allSignals.Length; i++)
            {
                // Feeding the running best back in means only a strictly smaller score from a
                // later junction replaces the temp fields.
                distance = allSignals[i].GetDistanceFromRoads(targetPos, targetDir, distance);
            }

            // targetPrevSignal is the road end that target.right points away from.
            MapSignal targetPrevSignal = tempPrevMapSignal;
            MapSignal targetNextSignal = tempNextMapSignal;
            
            distance = 50f;
            Vector2 playerPosition = new Vector2(player.position.x, player.position.z);
            Vector2 playerDir = new Vector2(player.forward.x, player.forward.z);
            for (int i = 0; i < allSignals.Length; i++)
            {
                distance = allSignals[i].GetDistanceFromRoads(playerPosition, playerDir, distance);
            }

            // playerNextSignal is the junction the player is heading toward, and any search starts
            // there.
            MapSignal playerPrevSignal = tempPrevMapSignal;
            MapSignal playerNextSignal = tempNextMapSignal;
            Vector3[] path = new Vector3[0];
            // The branches compare the junctions of both segments; the same segment in either
            // orientation gives a two-point route straight to the target.
            if (playerPrevSignal == targetPrevSignal)
            {
                if (playerNextSignal == targetNextSignal)
                {
                    // The end point is shifted along the target's forward vector by
                    // busStandDistanceError, as in every branch.
                    path = new Vector3[2]
                    {
                    player.position,
                        target.position + (target.forward * CityConstants.busStandDistanceError)
                    };
                }
                else
                {
                    // The previous junction is shared but the next differs, so the route searches
                    // from where the player heads to the target's entry junction.
                    path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, player, target);
                }
            }
            else if(playerPrevSignal == targetNextSignal)
            {
                if(playerNextSignal == targetPrevSignal)
                {
                    path = new Vector3[2]
                   {
                    player.position,
                       target.position + (target.forward * CityConstants.busStandDistanceError)
                   };
                }
                else
                {
                    path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, player, target);
                }
            }
            else if(playerNextSignal == targetPrevSignal)
            {
                if(playerPrevSignal == targetNextSignal)
                {
                    path = new Vector3[2]
                  {
                    player.position,
                      target.position + (target.forward * CityConstants.busStandDistanceError)
                  };
                }
                else
                {
                    // The player heads into the junction the target's segment starts from, so that
                    // junction is the only waypoint.
                    path = new Vector3[3]
                {
                    player.position,
                    playerNextSignal.transform.position,
                    target.position + (target.forward * CityConstants.busStandDistanceError)
                };
                }
            }
            else if(playerNextSignal == targetNextSignal)
            {
                if(playerPrevSignal == targetPrevSignal)
                    {
                    path = new Vector3[2]
                   {
                    player.position,
                        target.position + (target.forward * CityConstants.busStandDistanceError)
                   };
                }
                else
                {
                    // Both segments lead into the same junction from different sides, so the route
                    // is still searched.
                    path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, player, target);
                }
            }
            else
            {
                path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, player, target);
            }

            mapRouteMaker.UpdateRoute(path);
        }
        /// <summary>
        /// Uses the same selection as InstantaneousPathFinding for any start transform, returning
        /// the positions instead of passing them to mapRouteMaker.
        /// </summary>
        public Vector3[] PathFinding(Transform _startPosition,Transform _targetPosition)
        {

            float distance = 50f;
            Vector2 targetPos = new Vector2(_targetPosition.position.x, _targetPosition.position.z);
            Vector2 targetDir = new Vector2(_targetPosition.right.x, _targetPosition.right.z);
            for (int i = 0; i < allSignals.Length; i++)
            {
                distance = allSignals[i].GetDistanceFromRoads(targetPos, targetDir, distance);
            }

            MapSignal targetPrevSignal = tempPrevMapSignal;
            MapSignal targetNextSignal = tempNextMapSignal;

            distance = 50f;
            Vector2 playerPosition = new Vector2(_startPosition.position.x, _startPosition.position.z);
            Vector2 playerDir = new Vector2(_startPosition.forward.x, _startPosition.forward.z);
            for (int i = 0; i < allSignals.Length; i++)
            {
                distance = allSignals[i].GetDistanceFromRoads(playerPosition, playerDir, distance);
            }

            MapSignal playerPrevSignal = tempPrevMapSignal;
            MapSignal playerNextSignal = tempNextMapSignal;
            Vector3[] path = new Vector3[0];
            Quaternion[] rotations = new Quaternion[0];
            if (playerPrevSignal == targetPrevSignal)
            {
                if (playerNextSignal == targetNextSignal)
                {
                    path = new Vector3[2]
                    {
                   _startPosition.position,
                       _targetPosition.position + (_targetPosition.forward * CityConstants.busStandDistanceError)
                    };
                }
                else
                {
                    path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, _startPosition, _targetPosition);
                }
            }
            else if (playerPrevSignal == targetNextSignal)
            {
                if (playerNextSignal == targetPrevSignal)
                {
                    path = new Vector3[2]
                   {
                   _startPosition.position,
                      _targetPosition.position + (_targetPosition.forward * CityConstants.busStandDistanceError)
                   };
                }
                else
                {
                    path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, _startPosition, _targetPosition);
                }
            }
            else if (playerNextSignal == targetPrevSignal)
            {
                if (playerPrevSignal == targetNextSignal)
                {
                    path = new Vector3[2]
                  {
                   _startPosition.position,
                     _targetPosition.position + (_targetPosition.forward * CityConstants.busStandDistanceError)
                  };
                }
                else
                {
                    path = new Vector3[3]
                {
                   _startPosition.position,
                    playerNextSignal.transform.position,
                   _targetPosition.position + (_targetPosition.forward * CityConstants.busStandDistanceError)
                };
                }
            }
            else if (playerNextSignal == targetNextSignal)
            {
                if (playerPrevSignal == targetPrevSignal)
                {
                    path = new Vector3[2]
                   {
                   _startPosition.position,
                       _targetPosition.position + (_targetPosition.forward * CityConstants.busStandDistanceError)
                   };
                }
                else
                {
                    path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, _startPosition, _targetPosition);
                }
            }
            else
            {
                path = CreatePathPosition(playerNextSignal.signalIndex, targetPrevSignal.signalIndex, _startPosition, _targetPosition);   
            }
            return path;
        }

        /// <summary>
        /// Wraps the junction route with the start position in front and the offset target position
        /// at the end. The search array is stored backwards and read from its last slot, so a
        /// result [C,B,A] with A as the start junction gives start, A, B, C, end. An empty search
        /// result leaves just start and end.
        /// </summary>
        Vector3[] CreatePathPosition(int fromSignalIndex,int toSignalIndex,Transform start,Transform end)
        {
            int[] signalsPath = FindPath(fromSignalIndex, toSignalIndex);
            int length = signalsPath.Length;

            Vector3[] path = new Vector3[length + 2];
            path[0] = start.position;
            path[length + 1] = end.position + (end.forward * CityConstants.busStandDistanceError);
            for (int i = 0; i < length; i++)
            {
                path[i + 1] = allSignals[signalsPath[length - 1 - i]].transform.position;
            }

            return path;
        }
        int[] FindPath(int fromSignalIndex, int toSignalIndex)
        {
            // Tries budgets of 1 to 19 slots in increasing order, so the first success uses the
            // fewest junctions. Each try starts from a fresh array of -1, so no slot counts as
            // visited. With no route within 19 slots it returns an empty array.
            for (int i = 1; i < 20; i++)
            {
                int[] newPath = new int[i];
                for (int j = 0; j < newPath.Length; j++)
                {
                    newPath[j] = -1;
                }

                if (allSignals[fromSignalIndex].FindPath(toSignalIndex, i, ref newPath))
                    return newPath;
            }
            return new int[0];
        }

        void OnEnable()
        {
            // Points instance at the enabled manager; when several are enabled, the last one set
            // wins.
            instance = this;
        }

        void OnDisable()
        {
            instance = null;
        }
    }
}
