/*
 * Models a road junction in a graph of junctions. Each junction registers itself with its parent
 * manager under an index taken from its object name, and its outgoing links in leadsToSignals are
 * later made two-way. The manager asks each junction to score how close a point lies to each of
 * its road segments. The best segment's ends are left in the manager's temp fields, and FindPath
 * walks the links recursively to give a route of junction indexes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MapPath
{
    public class MapSignal : MonoBehaviour
    {

        public List<MapSignal> leadsToSignals;
        public int signalIndex;

        public Vector2 signalPos;
        MapSignalManager mapSignalManager;

        void Start()
        {
            signalPos = new Vector2(transform.position.x, transform.position.z);
            // Reads the text between the first parentheses of the object name, so "Signal (3)"
            // splits into "Signal ", "3" and an empty string and gives index 3; a name without
            // parentheses leaves no second element and throws.
            signalIndex = int.Parse(gameObject.name.Split(new string[] { "(", ")" }, System.StringSplitOptions.None)[1]);
            mapSignalManager = transform.parent.GetComponent<MapSignalManager>();
            mapSignalManager.RegisterSignal(signalIndex, this);
            Invoke("CheckNeighbour", 1.5f);
        }
        public float GetDistanceFromRoads(Vector2 targetPos, Vector2 targetDir, float nearestDistance)
        {
            float distance = 0f;
            int nearestRoadIndex = -1;
            for (int i = 0; i < leadsToSignals.Count; i++)
            {
                // Detour score: the distances from the point to both segment ends, minus the
                // segment's length, which is zero on the segment and grows off it. For ends (0,0)
                // and (10,0), point (5,0) gives 5+5-10=0 and (5,3) gives about 5.83+5.83-10=1.66.
                distance = Vector2.Distance(signalPos, targetPos) + Vector2.Distance(leadsToSignals[i].signalPos, targetPos) - Vector2.Distance(signalPos, leadsToSignals[i].signalPos);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestRoadIndex = i;
                    // A positive dot means the direction agrees with the way from this junction to
                    // the neighbour, so this junction is previous and the neighbour next;
                    // otherwise they swap. The temp fields change only on a new best, so if
                    // nothing beats nearestDistance they keep earlier values.
                    if (Vector3.Dot(targetDir, (leadsToSignals[i].signalPos - signalPos)) > 0)
                    {
                        mapSignalManager.tempPrevMapSignal = this;
                        mapSignalManager.tempNextMapSignal = leadsToSignals[i];
                    }
                    else
                    {
                        mapSignalManager.tempPrevMapSignal = leadsToSignals[i];
                        mapSignalManager.tempNextMapSignal = this;
                    }
                }
            }
            return nearestDistance;
        }

        /// <summary>
        /// Depth-limited search that fills slots from the back, putting this junction at
        /// allowedHops-1. A 3-slot hit A→B→C therefore reads [C,B,A]. Neighbours already in path
        /// are skipped to avoid loops.
        /// </summary>
        public bool FindPath(int toSignalIndex, int allowedHops, ref int[] path)
        {
            allowedHops--;
            if (allowedHops < 0)
                return false;
            // Writing this slot first makes the loop below treat this junction as already visited.
            path[allowedHops] = signalIndex;
            if (signalIndex == toSignalIndex)
                return true;
            bool alreadyInPath = false;
           
            for (int i = 0; i < leadsToSignals.Count; i++)
            {
                alreadyInPath = false;
                for (int j = 0; j < path.Length; j++)
                {
                    if (path[j] == leadsToSignals[i].signalIndex)
                        alreadyInPath = true;
                }
                if (!alreadyInPath)
                {
                    if (leadsToSignals[i].FindPath(toSignalIndex, allowedHops, ref path))
                        return true;
                    else
                        for (int deleteIndex = 0; deleteIndex < allowedHops; deleteIndex++)
                        {
                            // Clears the slots below this one after a failed branch, so indexes
                            // written deep in it do not block later branches in the visited check.
                            path[deleteIndex] = -1;
                        }
                }
                    
            }
            return false;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, 3f);

            foreach (MapSignal roadSignal in leadsToSignals)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(transform.position, roadSignal.transform.position);
            }
        }

        /// <summary>
        /// Makes every outgoing link two-way by adding this junction to each neighbour's list
        /// unless it is already there, compared by instance ID.
        /// </summary>
        void CheckNeighbour()
        {
            bool isDoNotAdd = false;
            if (leadsToSignals.Count > 0)
            {
                for (int i = 0; i < leadsToSignals.Count; i++)
                {
                    if (leadsToSignals[i].leadsToSignals.Count > 0)
                    {
                        for (int j = 0; j < leadsToSignals[i].leadsToSignals.Count; j++)
                        {
                            if (leadsToSignals[i].leadsToSignals[j].GetInstanceID() == GetInstanceID())
                                isDoNotAdd = true;
                        }
                        if (!isDoNotAdd)
                            leadsToSignals[i].leadsToSignals.Add(GetComponent<MapSignal>());
                        isDoNotAdd = false;
                    }
                    else
                    {
                        leadsToSignals[i].leadsToSignals.Add(GetComponent<MapSignal>());
                    }
                }
            }
        }
    }
}
