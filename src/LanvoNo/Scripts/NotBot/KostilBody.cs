/*
 * Velocity damping for any Rigidbody, either assigned or found on the same object. It runs in a
 * coroutine after each physics step, and its limits are public so they can be tuned per object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KostilBody : MonoBehaviour
{
    public Rigidbody SelfRigidbody;
    //precise limit velosity bag
    public Vector3 curentVelosVector3 = new Vector3();
    public Vector3 oldVelosVector3 = new Vector3();
    public float RangeLimitChange = 0.5f;
    public float downChange = 0.9f;

    void OnEnable()
    {
        if(SelfRigidbody == null)
        {
            SelfRigidbody = GetComponent<Rigidbody>();
        }

        // The damping coroutine is started on each enable.
        StartCoroutine(updte());
    }

    IEnumerator updte()
    {
        while (true)
        {
            // WaitForFixedUpdate resumes after the physics step, so the check sees the velocity
            // the simulation just produced.
            yield return new WaitForFixedUpdate();
            curentVelosVector3 = SelfRigidbody.velocity;
            float distansDelta = Vector3.Distance(oldVelosVector3, curentVelosVector3);
            // Example with the defaults: an old speed of 20 along z and a new speed of 21.5 give a
            // delta of 1.5. That is at least 1.0, so the velocity is set to 20 × 0.81 = 16.2.
            if (distansDelta > RangeLimitChange)
            {
                if (distansDelta < RangeLimitChange * 2)
                {
                    SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange,
                    oldVelosVector3.y * downChange,
                    oldVelosVector3.z * downChange);
                }
                else
                {
                    SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange * downChange,
                    oldVelosVector3.y * downChange * downChange,
                    oldVelosVector3.z * downChange * downChange);
                }
            }
            // Stores the damped value so the next comparison starts from the corrected velocity.
            oldVelosVector3 = SelfRigidbody.velocity;
        }
    }
}
