/*
 * Sets up the player's car from a fixed roster in Cars, turns every other car into an AI racer,
 * and then keeps that car under control. It moves or rescues the car, switches its physics and
 * engine on or off, and plays dirt particles while isInDirt is set. Init must run first, because
 * it fills currentPlayerCarTransform, playerRCC, playerRigidbody and dirtParticles, and the other
 * methods read these.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    GameObject currentPlayerCarGO;
    [HideInInspector]
    public Transform currentPlayerCarTransform;
    [HideInInspector]
    public RCCCarControllerV2 playerRCC;
    [HideInInspector]
    public Rigidbody playerRigidbody;
	
    float tempMaxSpeed;

    public ParticleSystem[] dirtParticles;

    public bool isInDirt;

    public List<CarManager> Cars;

    private RaycastHit hit;
    private Quaternion tempRot;
    float distance;

    float TimeDirtEmmission = 0f;

    /// <summary>
    /// Builds the default car list from the scene roster. A car's index picks its price from
    /// carprice, and only index 0 is marked as bought. Its start parameters are the RCC torque,
    /// brake and downforce, truncated to int.
    /// </summary>
    [ContextMenu("Init Default Data")]
    void InitDefaultData()
    {
        int[] carprice = new int[] {0,400,750,1050,1450,2250,2850,3400 };

        PlayerData.Instance.DefaultCarParameters.cars = new List<CarData>();
        for (int i = 0; i < Cars.Count; i++)
        {
            var c = Cars[i];
            var carData = new CarData();
            carData.bouth = i == 0;
            carData.price = carprice[i];
            carData.type = c.myType;
            carData.StartCarParamters = new CarParamters();
            carData.StartCarParamters.Engine = (int)c.RCC.engineTorque;
            carData.StartCarParamters.Brake = (int)c.RCC.brake;
            carData.StartCarParamters.Tires = (int)c.RCC.downForce;
            PlayerData.Instance.DefaultCarParameters.cars.Add(carData);
        }
     }

	public void Init()
    {
        SetCurrentCar();
    }

    /// <summary>
    /// Every car in the roster is activated. The one whose type matches the saved selection becomes
    /// the player: its camera is on, its chassis is tagged "Player" and it gets Init(true). The
    /// others get RacerId and RCCAICarController added, their camera off and the "Enemy" tag. If no
    /// car matches, playerRCC stays null and reading maxspeed afterwards throws.
    /// </summary>
    void SetCurrentCar()
	{
		var botsCars = new List<GameObject>();
		var playerCarType = PlayerData.Instance.CurrentSelectedCarType;

        for (int i= 0; i<Cars.Count; i++)
        {
		    Cars[i].gameObject.SetActive(true);
		    if (Cars[i].myType == playerCarType)
		    {
			    playerRCC = Cars[i].RCC;
			    Cars[i].RCCCameara.enabled = true;
			    playerRCC.chassis.tag = "Player";
			    currentPlayerCarGO = Cars[i].gameObject;
			    currentPlayerCarTransform = currentPlayerCarGO.transform;
			    playerRigidbody = Cars[i].rb;
			    Cars[i].Init(true);
		    }
		    else
		    {
			    Cars[i].gameObject.AddComponent<RacerId>();	
			    Cars[i].gameObject.AddComponent<RCCAICarController>();	
			    Cars[i].RCCCameara.enabled = false;			
			    Cars[i].RCC.chassis.tag = "Enemy";
                botsCars.Add(Cars[i].gameObject);
		    }

	    }
        tempMaxSpeed = playerRCC.maxspeed;
        // The mobile control scheme is enabled only outside the editor.
        playerRCC.mobileController = !Application.isEditor;

        GetDirt();
    }

	void GetDirt()
	{

		// Keeps only the active particle systems under the player car whose names contain "Drill".
		// PlayDirt and StopDirt drive exactly these.
		dirtParticles = currentPlayerCarTransform.GetComponentsInChildren<ParticleSystem>().ToList().FindAll(part => part.name.Contains("Drill")).ToArray();
    }

    /// <summary>
    /// Counts how many times i can be halved while it is still above 1, which is floor(log2 i). For
    /// example 8 gives 3, 10 gives 3, and 0 or any negative number gives 0.
    /// </summary>
    int GetDegreeOfTwo(int i)
    {
        int res = 0;
        while (i> 1)
        {
            i /= 2;
            res++;
        }
        return res;
    }


    public void SetPlayerPosition(Vector3 position, Quaternion rotation, bool isNeedStopPlayer = false)
    {
        Debug.Log("SetPlayerPosition");
        GameController.Instance.player.playerRigidbody.velocity = Vector3.zero;
        GameController.Instance.player.playerRigidbody.angularVelocity = Vector3.zero;
        // The ray starts 100 units above the target and runs 150 units down against the Terrain
        // layer only. Ground is therefore found only between 100 units above and 50 units below
        // the target point, and the car is then placed 0.3 units above the hit.
        if (Physics.Raycast(position + Vector3.up * 100f, Vector3.down, out hit, 150f, 1 << LayerMask.NameToLayer("Terrain")))
        {
            currentPlayerCarTransform.position = hit.point + Vector3.up * 0.3f;

        }
        else
        {
            currentPlayerCarTransform.position = position;
        }
        currentPlayerCarTransform.rotation = rotation;

        

        // Velocity is cleared again here, after the move, on the car's own Rigidbody.
        if (isNeedStopPlayer)
        {

            currentPlayerCarTransform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// A kinematic body ignores forces, so an inactive car is frozen in place. KillOrStartEngine
    /// toggles the engine, which is why it is called only when the engine state differs from the
    /// requested one.
    /// </summary>
    public void SetActivePlayerRCC(bool isActive)
    {
        playerRigidbody.isKinematic = !isActive;

		if (playerRCC.engineRunning != isActive)
        {
            playerRCC.KillOrStartEngine();
        }
    }

	public void SimpleRescue()
	{
		playerRigidbody.velocity = Vector3.zero;
		playerRigidbody.angularVelocity = Vector3.zero;

		// Puts the car one unit above the previous checkpoint and turns it to face the next one,
		// with its motion cleared first.
		currentPlayerCarTransform.position = GameController.Instance.missionManager.taskController.GetPrevCheckPointPosition() + Vector3.up;

		currentPlayerCarTransform.LookAt(GameController.Instance.missionManager.taskController.GetNextCheckPointPosition());
	}

    public void RescueAfterWater()
    {
        SimpleRescue();
    }

    /// <summary>
    /// Stops the car and overwrites the rotation's x and z with 0 and w with 1, so only y is kept
    /// from the current rotation.
    /// </summary>
    void SetZeroRotation()
    {
        playerRigidbody.velocity = Vector3.zero;
        playerRigidbody.angularVelocity = Vector3.zero;
        tempRot = currentPlayerCarTransform.rotation;
        tempRot.x = 0;
        tempRot.z = 0;

        tempRot.w = 1;
        currentPlayerCarTransform.rotation = tempRot;
    }
	

    void Update()
    {
        // While in dirt, time accumulates and the particles are replayed each time it passes 0.5
        // s, which is about every 31 frames at 60 fps. Outside dirt they are stopped on every
        // frame.
        if (isInDirt)
        {
            TimeDirtEmmission += Time.deltaTime;
            if(TimeDirtEmmission>0.5f)
            {
                TimeDirtEmmission = 0f;
                PlayDirt();
            }
        }
        else
        {
            StopDirt();
        }
    }

    void PlayDirt()
    {
		for (int i = 0; i < dirtParticles.Length; i++)
		{
            dirtParticles[i].Play(true);
		}
	}

	void StopDirt()
	{
		for (int i = 0; i < dirtParticles.Length; i++)
		{
			dirtParticles[i].Stop(true);
            // Simulate(0) restarts the system at time zero, which clears particles already emitted
            // so they disappear at once instead of fading out.
            dirtParticles[i].Simulate(0);
        }
    }

}
