// Stand-in for the waypoint of an AI path package: its possible next nodes.
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public Waypoint[] possibleNodes;
}
