// Stand-in for Realistic Car Controller (an asset-store package): the fields the game sets and reads,
// a chase camera, and AI cars that find their waypoints. No driving physics.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public GameObject chassis;
    public Transform COM;
    public float engineTorque = 1500f;
    public float brake = 2500f;
    public float downForce = 25f;
    public float steerHelper = 0.1f;
    public float maxspeed = 220f;
    public bool mobileController;
    public bool useAccelerometerForSteer;
    public bool steeringWheelControl;
    public bool engineRunning;

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }
}

public class RCCCarCameraConfig : MonoBehaviour
{
}

/** A chase camera: stands distance behind and height above the car and looks at it, raised by heightOffset. */
public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance = 6f;
    public float height = 2f;
    public float heightOffset = 1f;
    public float heightDamping = 2f;
    public float minimumFOV = 50f;
    public float maximumFOV = 70f;

    void LateUpdate()
    {
        if (playerCar == null)
            return;
        transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
        transform.LookAt(playerCar.position + Vector3.up * heightOffset);
    }
}

public class RCCAIWaypointsContainer : WaypointContainer
{
}

public class RCCAICarController : MonoBehaviour
{
    public RCCAIWaypointsContainer waypointsContainer;

    public void Init()
    {
        if (waypointsContainer == null)
            waypointsContainer = FindObjectOfType<RCCAIWaypointsContainer>();
    }
}
