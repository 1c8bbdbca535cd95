/*
 * Keeps the player's place among a mission's checkpoints. Navigator loads the mission's Checkpoint
 * components, inactive ones too, in hierarchy order and restarts at 0. SetCheckpoints must size
 * every visited array before ZeroVisitedCheckpoint clears one racer's flags, and the racer index
 * must be below that size. OnCheckpointEnter records an index and passes it to the race
 * controller.
 */
using UnityEngine;

/// <summary>
/// Навигатор по чекпоинтам трассы. Чекпоинт 0 - старт/финиш.
/// </summary>
public class TaskController : MonoBehaviour
{
    Checkpoint[] checkpoints = new Checkpoint[0];

    int lastCheckpoint;

    public void Navigator(Mission mission)
    {
        checkpoints = mission.checkpoints.GetComponentsInChildren<Checkpoint>(true);
        lastCheckpoint = 0;
        Activate(true);
    }

    public void SetCheckpoints(int racers)
    {
        foreach (var checkpoint in checkpoints)
        {
            checkpoint.visited = new bool[racers];
        }
    }

    public void ZeroVisitedCheckpoint(int racer)
    {
        foreach (var checkpoint in checkpoints)
        {
            checkpoint.visited[racer] = false;
        }
    }

    public void OnCheckpointEnter(int index)
    {
        lastCheckpoint = index;
        GameController.Instance.raceController.SetLastCheckPoint(index);
    }

    public void StartNewLap()
    {
        lastCheckpoint = 0;
        ActiveAllCheckpoints();
    }

    public void ActiveAllCheckpoints()
    {
        foreach (var checkpoint in checkpoints)
        {
            checkpoint.gameObject.SetActive(true);
        }
    }

    public void Activate(bool isActive)
    {
        enabled = isActive;
    }

    public Vector3 GetPrevCheckPointPosition()
    {
        return checkpoints[lastCheckpoint].transform.position;
    }

    public Vector3 GetNextCheckPointPosition()
    {
        // The index wraps to the start and finish: with four gates and lastCheckpoint 3, the next
        // one is (3 + 1) % 4 = 0. Navigator must run first, because with no checkpoints the modulo
        // throws.
        return checkpoints[(lastCheckpoint + 1) % checkpoints.Length].transform.position;
    }
}
