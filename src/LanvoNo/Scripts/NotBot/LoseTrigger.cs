/*
 * Trigger volume that calls the player's RescueAfterWater when a collider tagged Player enters it.
 */
using UnityEngine;

public class LoseTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameController.Instance.player.RescueAfterWater();
        }
    }
}
