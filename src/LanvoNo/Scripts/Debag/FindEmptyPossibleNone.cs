/*
 * Editor helper run from the context menu. It scans every child Waypoint and collects the
 * GameObjects whose possibleNodes is null, empty, or has a null first entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// FOR EDITOR
/// </summary>
public class FindEmptyPossibleNone : MonoBehaviour
{
    public List<GameObject> emptyObjects;
    [ContextMenu("FindEmpty")]
    public void FindEmpty()
    {
        // The list is rebuilt on each run, so results from an earlier scan never carry over.
        emptyObjects = new List<GameObject>();
        Waypoint[] ways = GetComponentsInChildren<Waypoint>();
        for (int i = 0; i < ways.Length; i++)
        {
            // The null check comes first so that reading Length cannot throw on a missing array.
            if (ways[i].possibleNodes == null
                || ways[i].possibleNodes.Length == 0
                || ways[i].possibleNodes[0] == null)
            {
                emptyObjects.Add(ways[i].gameObject);
            }
        }
    }
}
