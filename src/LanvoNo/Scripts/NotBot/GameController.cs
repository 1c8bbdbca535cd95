/*
 * Scene-wide hub reached through the static Instance, holding the player, mission, race, task and
 * menu controllers. Awake initialises the player, missions and race in that order. Start, which
 * runs after every Awake, hands the player's car to the camera and applies the saved steering
 * type. Steering changes are pushed to every car in player.Cars.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public TaskController taskController;

    public MissionManager missionManager; //класс, отвечающй за миссии - все всегда связано с ним

    public PlayerController player; //класс игрока, связан тесно

    public GameMenuController gameMenu; //экран меню в игровом сценезависимо)

    /// <summary>
    /// Found lazily with FindObjectOfType on first access, so callers running in another object's
    /// Awake still get it. It returns null if the scene has no GameController.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }

    static GameController _instance = null;
    
	private Transform playerTransform;
    public RCCCarCamera carCamera;

    public RaceController raceController;

    void Awake()
    {
        UnityEngine.Profiling.Profiler.maxNumberOfSamplesPerFrame = -1;
        player.Init();
        missionManager.Init();
        raceController.Init();

    }

    void Start()
    {
        carCamera.playerCar = player.currentPlayerCarTransform;
        SetSteeringType(PlayerData.steeringType);
    }

    public void Popup(string message)
    {
    }

    public void Popup(string message, Vector3 position, Color color)
    {
    }

    void UseAccelerometer(bool enable)
    {
        foreach (CarManager car in player.Cars)
        {
            // Cars without an RCC controller are skipped.
            if (car.RCC != null) car.RCC.useAccelerometerForSteer = enable;
        }
    }

    void UseSteeringWheel(bool enable)
    {
        foreach (CarManager car in player.Cars)
        {
            if (car.RCC != null) car.RCC.steeringWheelControl = enable;
        }
    }

    /// <summary>
    /// The string form maps names to stored ids: Accelerometer is 0, Wheel is 1 and Arrows is 2.
    /// Arrows disables both accelerometer and wheel steering, and an unknown string changes
    /// nothing.
    /// </summary>
    public void SetSteeringType(string param)
    {
        if (param == "Accelerometer")
        {
            PlayerData.steeringType = 0;
            UseAccelerometer(true);
            UseSteeringWheel(false);
        }
        if (param == "Arrows") {
            PlayerData.steeringType = 2;
            UseAccelerometer(false);
            UseSteeringWheel(false);
        }
        if (param == "Wheel")
        {
            PlayerData.steeringType = 1;
            UseAccelerometer(false);
            UseSteeringWheel(true);
        }
    }

    /// <summary>
    /// The int form applies the same settings but does not store the id. Ids other than 0, 1 and 2
    /// change nothing.
    /// </summary>
    public void SetSteeringType(int Id)
    {
        if (Id == 0)
        {
            UseAccelerometer(true);
            UseSteeringWheel(false);
        }
        if (Id == 2)
        {
            UseAccelerometer(false);
            UseSteeringWheel(false);
        }
        if (Id == 1)
        {
            UseAccelerometer(false);
            UseSteeringWheel(true);
        }
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.P))
        {
            // Holding P writes a screenshot at ten times the screen resolution on every frame it
            // is held, each time to the same 1.jpg.
            Application.CaptureScreenshot("1.jpg",10);
        }
    }
}
