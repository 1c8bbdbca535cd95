using UnityEngine;

/// <summary>
/// ObjectsPhysicsAdd.
/// </summary>
public class ObjectsPhysicsAdd : MonoBehaviour {
    /// <summary>
    /// Player's Controller.
    /// </summary>
    private PlayerController player;

    /// <summary>
    /// This Rigidbody.
    /// </summary>
    private Rigidbody selfRigidbody;

    /// <summary>
    /// This Transform.
    /// </summary>
    private Transform selfTransform;

    /// <summary>
    /// Other's Collider.
    /// </summary>
    private Collider otherC;

    /// <summary>
    /// New Rigidbody.
    /// </summary>
    private Rigidbody newRigidbody;

    /// <summary>
    /// Force Modificator.
    /// </summary>
    private float forceModificator = 1f;

    /// <summary>
    /// Money count for Human.
    /// </summary>
    private int rewardForHuman = 3;

    /// <summary>
    /// Money count for Car.
    /// </summary>
    private int rewardForCar = 8;

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start () {
        // Start rather than Awake, so GameController.Instance is expected to be set up by the time
        // this runs.
        player = GameController.Instance.player;

        selfRigidbody = GetComponent<Rigidbody>();
        selfTransform = GetComponent<Transform>();
    }

    /// <summary>
    /// Raises the collision enter event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    void OnCollisionEnter(Collision collision)
    {
		// A collision can report no contacts; only the first contact's collider is used.
		if (collision.contacts.Length > 0)
        {

        
			otherC = collision.contacts[0].otherCollider;

			if (otherC.gameObject.layer == LayerMask.NameToLayer("Street"))
			{
				// Moving the hit object to the default layer means it no longer matches "Street",
				// so each street object is knocked loose at most once.
				otherC.gameObject.layer = 0;

				if (!otherC.gameObject.GetComponent<Rigidbody>())
				{
					// Mass 30 applies only to a newly added body; an existing Rigidbody keeps its
					// own mass.
					newRigidbody = otherC.gameObject.AddComponent<Rigidbody>();
					newRigidbody.mass = 30;
				}
				else
				{
					newRigidbody = otherC.gameObject.GetComponent<Rigidbody>();
				}
				newRigidbody.isKinematic = false;
				// Force is this body's velocity times forceModificator (1 by default), so a hit at
				// 20 m/s pushes with 20 units along the direction of travel.
				newRigidbody.AddForce(selfRigidbody.velocity * forceModificator);
			}
        }
    }
}
