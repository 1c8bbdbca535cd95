/*
 * Holds a prefab, a layer mask and an ordered list of waypoint transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointContainer : MonoBehaviour
{
    public GameObject prefab;
    public LayerMask layerMask;
    public List<Transform> waypoints = new List<Transform>();
}
