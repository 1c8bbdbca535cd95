/*
 * Per-car component that wraps the car's RCCCarControllerV2 and camera config and applies the
 * player's upgrade levels in Init. While InGame is true, FixedUpdate damps sudden velocity jumps
 * and OnCollisionEnter pushes loose any "Street"-layer object the car hits. Setting InGame to
 * false stops both. Two context-menu commands wire the chassis and COM references and derive
 * myType from the object's name.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class CarManager : Mono3DBehaviour {

    private RCCCarControllerV2 rcc;

    /// <summary>
    /// Lazy lookup: the component is cached on first read. If none is attached, this returns null
    /// and retries GetComponent on every later read.
    /// </summary>
    public RCCCarControllerV2 RCC { get {
            if (rcc == null)
            {
                rcc = GetComponent<RCCCarControllerV2>();
            }
            return rcc; } }

    private RCCCarCameraConfig rcccamera;

    public RCCCarCameraConfig RCCCameara { get {
            if (rcccamera == null)
            {
                rcccamera = GetComponent<RCCCarCameraConfig>();
            }
            return rcccamera; } }

    private PlayerController player { get { return GameController.Instance.player; } }

    public CarType myType;

    public bool InGame = true; // игровой процесс идет, выключится во время победы
    
    //precise limit velosity bag
    private Vector3 curentVelosVector3 = new Vector3();
    private Vector3 oldVelosVector3 = new Vector3();
    private float RangeLimitChange = 0.5f;
    private float downChange = 0.9f;
    private Collider otherC;

    /// <summary>
    /// Compares this step's velocity with the one stored after the previous step, and a jump larger
    /// than RangeLimitChange is replaced by a scaled copy of the old velocity. Example: with old
    /// (10,0,0) and new (10.8,0,0), the delta 0.8 lies between 0.5 and 1.0, so the velocity becomes
    /// (9,0,0). With new (12,0,0), the delta is 2, so it becomes (8.1,0,0).
    /// </summary>
    void ControlVelosity()
    {
        curentVelosVector3 = rb.velocity;
        float distansDelta = Vector3.Distance(oldVelosVector3, curentVelosVector3);
        if (distansDelta > RangeLimitChange)
        {
                if (distansDelta < RangeLimitChange * 2)
                {
                    rb.velocity = new Vector3(oldVelosVector3.x * downChange, 
                    oldVelosVector3.y * downChange, 
                    oldVelosVector3.z * downChange);
                }
                else
                {
                    rb.velocity = new Vector3(oldVelosVector3.x * downChange * downChange, 
                    oldVelosVector3.y * downChange * downChange, 
                    oldVelosVector3.z * downChange * downChange);
                }
        }
        // Stores the velocity after any damping, so the next step compares against the corrected
        // value rather than the raw one.
        oldVelosVector3 = rb.velocity;
    }

    Rigidbody  newRigidbody;

    /// <summary>
    /// Only the first contact is examined. A Street-layer object is moved to layer 0 so later hits
    /// no longer match. It gets a Rigidbody (mass 30 when newly added), is made non-kinematic, and
    /// is pushed by rb's velocity times forceModificator.
    /// </summary>
    void ObjectsPhysicsAdd(Collision collision)
    {
        if(collision.contacts.Length > 0)
        {
            otherC = collision.contacts[0].otherCollider;
            if (otherC.gameObject.layer == LayerMask.NameToLayer("Street"))
            {
                otherC.gameObject.layer = 0;
                if (!otherC.gameObject.GetComponent<Rigidbody>())
                {
                    newRigidbody = otherC.gameObject.AddComponent<Rigidbody>();
                    newRigidbody.mass = 30;
                }
                else
                {
                    newRigidbody = otherC.gameObject.GetComponent<Rigidbody>();
                }
                newRigidbody.isKinematic = false;
                newRigidbody.AddForce(rb.velocity * forceModificator);
            }
        }
    }

    float steerModification, engineModification, brakeModification;

    /// <summary>
    /// The Tires level divided by 20 becomes steerHelper, so level 10 gives 0.5. Engine torque and
    /// brake are multiplied by their levels, so a level of 0 zeroes them, and each call multiplies
    /// the current values again.
    /// </summary>
    void DoModification()
    {
        steerModification = PlayerData.currentCarData.UpgradeLevels[Upgrade.Tires] / 20f;
        engineModification = RCC.engineTorque * PlayerData.currentCarData.UpgradeLevels[Upgrade.Engine];
        brakeModification = RCC.brake * PlayerData.currentCarData.UpgradeLevels[Upgrade.Brakes];

        RCC.steerHelper = steerModification;
        RCC.engineTorque = engineModification;
        RCC.brake = brakeModification;
    }

    /// <summary>
    /// Upgrades are applied only to the player's car; other cars keep their RCC values.
    /// </summary>
    public void Init(bool isPlayer = false)
    {
        if (isPlayer)
        {
            DoModification();
        }
    }

    void FixedUpdate()
    {
        if (InGame)
        {
            ControlVelosity();
        }
    }

    /// <summary>
    /// The default of 1 makes the push equal to the car's velocity vector.
    /// </summary>
    float forceModificator = 1; //коэфициент приложения силы к машине -  как упрощение контроля расхода скорости. 
    int rewardForHuman = 3; //reward values
    int rewardForCar = 8;

    void OnCollisionEnter(Collision collision)
    {
        if (InGame)
        {
            ObjectsPhysicsAdd(collision);
        }
    }

    [ContextMenu("Init RCC Objects")]
    void InitRCCObjects()
    {
        // Transform.Find looks only at direct children, so the prefab must have children named
        // Chassis and COM.
        Transform chassis = trans.Find("Chassis"); // тоже можно искать рекурсивно, ANYWAY НУЖНЫ скрипту RCC, каталоги должны быть в префабе.
        Debug.Log(chassis);
        RCC.chassis = chassis.gameObject;
        RCC.COM = trans.Find("COM");
        chassis.rotation = Quaternion.identity;
        // Enum.Parse needs the GameObject name to match a CarType member exactly; otherwise it
        // throws ArgumentException.
        myType = (CarType)System.Enum.Parse(typeof(CarType), name);
    }

    [ContextMenu("Init Type")]
    void InitType()
    {
        myType = (CarType)System.Enum.Parse(typeof(CarType), name);
    }
}
