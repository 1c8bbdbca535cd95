/*
 * Trigger checkpoint that records race progress. Index 0 of visited is the player, and other
 * indexes are enemy RacerId ids. A racer is credited only on its first entry, and only when its
 * last recorded checkpoint is exactly one less than checkpointIndex. Credit goes to
 * raceController.SetGetPoint, and the player's credit also goes to taskController.
 */
using UnityEngine;


// На одной оси , без возможности повороата, как ворота. 
// Следующий чекпоинт - после прохождения текущего (предыдущего). 
//Кроме начального

[RequireComponent(typeof(SphereCollider))]
public class Checkpoint : MonoBehaviour
{
    public int checkpointIndex;
	public bool[] visited;
	int racerId;
    public float radiusMultiply = 1.2f;
	// Use this for initialization
	void Awake ()
    {
        if (GetComponent<SphereCollider>())
        {
            // The default 1.2 turns a radius of 5 into 6. This runs once in Awake, so changing
            // radiusMultiply later has no effect.
            GetComponent<SphereCollider>().radius *= radiusMultiply;
        }
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The array is resized to the AI count plus one for the player whenever the lengths
		// differ, and resizing clears every flag.
		if (visited.Length != GameController.Instance.raceController.aiControllers.Length + 1)
		{
			visited = new bool[GameController.Instance.raceController.aiControllers.Length + 1];
		}
		if (visited.Length > 0)
		{
			if (other.CompareTag("Player")) {
				if (!visited [0] && GameController.Instance.raceController.lastCheckpoints [0] + 1 == checkpointIndex) {
                    GameController.Instance.taskController.OnCheckpointEnter(checkpointIndex);

					visited [0] = true;
					GameController.Instance.raceController.SetGetPoint (0, checkpointIndex);
				}
			} else if (other.CompareTag("Enemy")) {
				racerId = other.GetComponentInParent<RacerId>().id;
				// Ids at or beyond visited.Length are ignored. Example: checkpointIndex 4 credits
				// only a racer whose lastCheckpoints entry is 3.
				if (racerId<visited.Length && !visited [racerId] && GameController.Instance.raceController.lastCheckpoints [racerId] + 1 == checkpointIndex) {
					visited [racerId] = true;
					GameController.Instance.raceController.SetGetPoint (racerId, checkpointIndex);
				}
			}
		}
	}
}
