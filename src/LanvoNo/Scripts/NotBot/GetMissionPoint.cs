/*
 * Trigger marker that holds a mission id and a required level. Its trigger callback reacts only to
 * colliders tagged Player.
 */
using UnityEngine;

public class GetMissionPoint : MonoBehaviour
{
    public int missionId;
    public int neededLevel;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {

        }
    }
}
