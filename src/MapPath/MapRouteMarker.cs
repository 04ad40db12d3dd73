/*
 * Draws a route on the map as a trail of arrow markers. A fixed pool of hidden markers is created
 * at start and the pool registers itself with MapSignalManager. UpdateRoute resamples a waypoint
 * path at a fixed spacing, places the pooled markers on the sample points and hides the rest, then
 * points each marker at the next one. CityConstants holds shared tuning values, of which only the
 * marker spacing is read here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MapPath
{
    public class CityConstants
    {
        public static float distanceBetween2Markers = 20;
        public static float callDistance_BusConductor = 15;
        public static float busStandingPositionRatio = 0.8f;
        public static float maxDistanceToRaycastForOuterBusPositions = 5;
        public static float animationSpeed = 2f;
        public static float busStoppingSpeedSquare = 10000;
        public static float busStandDistanceError = 10;
    }

    public class MapRouteMaker : MonoBehaviour
    {
        public Transform[] routeMarkers;
        /// <summary>
        /// Holds the pool size, and every loop uses it as its limit.
        /// </summary>
        private int routeMarkersLength;

        private List<Vector3> routePositions = new List<Vector3>();

        public void HideMarkers()
        {
            for (int i = 0; i < routeMarkersLength; i++)
            {
                routeMarkers[i].gameObject.SetActive(false);
            }

        }
        // Use this for initialization
        void Start()
        {
            // With 20 units between markers, a pool of 100 covers about 2000 units of route.
            // Longer routes are cut off, and an error is logged.
            routeMarkersLength = 100;
            routeMarkers = new Transform[routeMarkersLength];
            for (int i = 0; i < routeMarkersLength; i++)
            {
                routeMarkers[i] = InstantiateRoutemarker().transform;
            }

            // Requires MapSignalManager.instance to exist before this Start runs.
            MapSignalManager.instance.mapRouteMaker = this;
        }


        public void UpdateRoute(Vector3[] newPositions)
        {
            // The order matters: UpdateRotation reads the marker positions that CreateRoute has
            // just set.
            UpdateRoutePositions(newPositions);
            CreateRoute();
            UpdateRotation();
        }

        /// <summary>
        /// Expects at least two positions, because the first segment reads indices 0 and 1. Writes
        /// the new height back into the caller's array.
        /// </summary>
        private void UpdateRoutePositions(Vector3[] newPositions)
        {
            routePositions.Clear();

            bool isInLoop = true;
            int currentWaypointIndex = 1;
            int numberOfWaypoints = newPositions.Length;

            for (int i = 0; i < numberOfWaypoints; i++)
            {
                //debug fix - Map Pins are slightly up
                newPositions[i].y = 977.4f;
            }

            // The leftover distance is carried from one segment into the next, so the spacing
            // stays even across corners. For example, on a 50-unit segment markers land at 0, 20
            // and 40. The counter reaches 60, leaving 10, so the next segment's first marker sits
            // 10 units past its start.
            float currentDistanceSinceLastMarkerPlacement = 0;
            float distanceToNextWaypoint = 0;
            while (isInLoop)
            {
                //Calculate difference between last waypoint to new 
                distanceToNextWaypoint = Vector3.Distance(newPositions[currentWaypointIndex], newPositions[currentWaypointIndex - 1]);

                //Ray between last waypoint to new
                Ray segmentRay = new Ray(newPositions[currentWaypointIndex - 1], newPositions[currentWaypointIndex] - newPositions[currentWaypointIndex - 1]);
                // A segment of zero length adds no marker and leaves the carried distance as it
                // is.
                while (currentDistanceSinceLastMarkerPlacement < distanceToNextWaypoint)
                {
                    routePositions.Add(segmentRay.GetPoint(currentDistanceSinceLastMarkerPlacement));
                    currentDistanceSinceLastMarkerPlacement += CityConstants.distanceBetween2Markers;
                }

                currentDistanceSinceLastMarkerPlacement -= distanceToNextWaypoint;
                currentWaypointIndex++;

                if (currentWaypointIndex >= numberOfWaypoints)
                {
                    isInLoop = false;
                }
            }
        }

        private void CreateRoute()
        {
            for (int i = 0; i < routePositions.Count; i++)
            {
                if (i < routeMarkersLength)
                {
                    routeMarkers[i].gameObject.SetActive(true);
                    routeMarkers[i].position = routePositions[i];
                }
                else
                {
                    // Returns early, after every pooled marker has been activated, and places
                    // nothing further.
                    DebugNew.LogError("MapRouteMarker.CreateRoute() only printed " + routeMarkersLength + " / " + routePositions.Count);
                    return;
                }
            }

            for (int i = routePositions.Count; i < routeMarkersLength; i++)
            {
                routeMarkers[i].gameObject.SetActive(false);
            }
        }

        private void UpdateRotation()
        {
            for (int i = 0; i < routePositions.Count; i++)
            {
                if (i < routeMarkersLength)
                {
                    // The last marker copies the rotation of the one before it. A route with a
                    // single sample hides its only marker, since there is no direction to show.
                    if (i == routePositions.Count - 1)
                    {
                        if (i == 0)
                        {
                            routeMarkers[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            routeMarkers[i].rotation = routeMarkers[i - 1].rotation;
                        }
                    }
                    else
                    if (i + 1 < routeMarkers.Length)
                        routeMarkers[i].rotation = Quaternion.LookRotation(routeMarkers[i + 1].position - routeMarkers[i].position);
                }
            }
        }

        private GameObject InstantiateRoutemarker()
        {
            // Each marker is spawned inactive under this object, and stays hidden until
            // CreateRoute activates it.
            GameObject go = Instantiate(Resources.Load("Map_Arrow"), new Vector3(0, 977, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
            go.SetActive(false);
            go.transform.SetParent(transform);
            return go;
        }
    }
}
