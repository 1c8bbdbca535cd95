/*
 * Holds an integer id that Checkpoint reads from an enemy collider's parents to index its visited
 * flags.
 */
using UnityEngine;

public class RacerId : MonoBehaviour
{
    public int id;
}
