/*
 * Lets an obstacle fall once something hits it. A Player or Enemy entering its trigger disables
 * the trigger and makes its Rigidbody non-kinematic. A moving Obstacle does the same, while a
 * still-kinematic Obstacle destroys this one. Awake keeps the first trigger collider.
 */
using UnityEngine;

public class ObstacleTrigger : MonoBehaviour {

	Rigidbody rigidbody;
	Collider trigger;

	void Awake () {
		rigidbody = GetComponent<Rigidbody>();
		Collider[] colliders = GetComponents<Collider>();

		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].isTrigger)
			{
				trigger = colliders[i];
				break;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") || other.CompareTag("Enemy"))
		{
			trigger.enabled = false;
			rigidbody.isKinematic = false;
		}
		else if (other.CompareTag("Obstacle"))
		{
			if (other.GetComponent<Rigidbody>().isKinematic)
			{
				Destroy(gameObject);
			}
			else
			{
				rigidbody.isKinematic = false;
				trigger.enabled = false;
			}
		}
	}
}
