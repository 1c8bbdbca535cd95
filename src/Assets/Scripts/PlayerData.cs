/*
 * Singleton that owns the player's persistent state: static gold, best level per game mode, the
 * chosen car, each car's upgrade levels, and a static steering setting. On first access or in
 * Awake it builds the starting car parameters and loads a binary file from persistentDataPath,
 * writing defaults when the file is missing. SaveData puts gold and steering into PlayerPrefs and
 * rewrites the file; it runs on pause, focus loss and quit, so changes such as UpgradeCar reach
 * disk only then or on an explicit save.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    private static PlayerData instance;

    public GameMode CurrentGameMode;
    /* поцеиальный вар где храняться все доступные легковушки*/
    public Dictionary<CarType, CarData> Cars;
    /// <summary>
    /// Static, so it is filled once per process and shared by every PlayerData.
    /// </summary>
    public static Dictionary<CarType, CarParamters> CarsStartParams;

    /** Default params of cars*/
    public DefaultData DefaultCarParameters;

    /** Is init in awake or not*/
    public bool init = false;

    /// <summary>
    /// Load and default code write this field directly, so only assignments through Gold raise
    /// OnGoldChange.
    /// </summary>
    private static int gold;
    public int missionLevel = 1;
    public int highestLevelCareer = 1;
    public int highestLevelSingleRide = 1;
    public int maxCountLevels = 40;

    /** Current selectede car typeof in Garage*/
    public CarType CurrentSelectedCarType = CarType.Cruiser;

    /// <summary>
    /// The leading slash makes the concatenation with persistentDataPath name a file inside that
    /// folder.
    /// </summary>
    private string savePath = "/playerDatav0_1.dat";

    #region Propertis

    /// <summary>
    /// Calls LoadData once, when the cached reference is first set; later reads return the cached
    /// object without reloading.
    /// </summary>
    public static PlayerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PlayerData>();

                if (instance == null)
                {
                    /** if it null init*/
                    instance = new GameObject("Player Data").AddComponent<PlayerData>();
                    Debug.Log("Don`t find Player Data");
                }

                instance.LoadData();
            }

            return instance;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException when the selected car type has no entry in Cars.
    /// </summary>
    public static CarData currentCarData
    {
        get
        {
            return Instance.Cars[Instance.CurrentSelectedCarType];
        }
    }

    /// <summary>
    /// Reads the SingleRide value for every mode except Career; writes only in Career or
    /// SingleRide, so in any other mode the assignment is ignored.
    /// </summary>
    public int highestLevel
    {
        get
        {
            if (CurrentGameMode == GameMode.Career)
                return highestLevelCareer;
            else
                return highestLevelSingleRide;
        }
        set
        {
            if (CurrentGameMode == GameMode.Career)
                highestLevelCareer = value;

            if (CurrentGameMode == GameMode.SingleRide)
                highestLevelSingleRide = value;
        }
    }

    /**
     * Copy data and return it
     */
    public Dictionary<CarType, CarData> CopyCars()
    {
        // Each CarData goes through its copy constructor, so the saved snapshot holds separate
        // CarData objects from Cars.
        Dictionary<CarType, CarData> cars = new Dictionary<CarType, CarData>();

        foreach (var keyValue in Cars)
        {
            cars.Add(keyValue.Key, new CarData(keyValue.Value));
        }

        return cars;
    }

    /**
     * This methods return current CarData upgrades level
     */
    public static int GetCurrentUpgradeLevel(Upgrade upgrade)
    {
        // Returns level 1 before any cars are loaded; otherwise both the car and the upgrade must
        // exist as keys.
        if (Instance.Cars == null)
            return 1;

        int currentLevel = Instance.Cars[Instance.CurrentSelectedCarType].UpgradeLevels[upgrade];
        
        return currentLevel;
    }

    public static void Init()
    {
        Instance.LoadData();
        DontDestroyOnLoad(Instance.gameObject);
    }

    public static int Gold
    {
        get { return gold; }
        set
        {
            gold = value;

            if (OnGoldChange != null)
                OnGoldChange(value);
        }
    }

    /// <summary>
    /// Receives the new total after every Gold assignment, including AddGold.
    /// </summary>
    public static System.Action<int> OnGoldChange;
    #endregion

    /// <summary>
    /// The first PlayerData to wake becomes the instance and loads; any later one destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        /**
         * Because all you know PlayerData IT SINGLETON
         */
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;

            Init();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    public static bool HaveGold(int neededGold)
    {
        // Example: Gold 1500 with neededGold 1500 gives true, and 1501 gives false.
        return (Gold - neededGold) >= 0;
    }

    public static void AddGold(int Added)
    {
        Gold += Added;
    }

    #region LevelParamters
    /// <summary>
    /// Steering comes from PlayerPrefs, with the current static value as fallback; gold and
    /// progress come only from the file, or from defaults that are saved at once.
    /// </summary>
    public void LoadData()
    {
        InitStartCarParameters();
        steeringType = PlayerPrefs.GetInt("SteeringType", steeringType);

        /**
         * here save load check
        */
        if (!File.Exists(Application.persistentDataPath + savePath))
        {
            LoadDefault();
            SaveData();
        }
        else
        {
            LoadBinaryFile();
        }
    }
    #endregion

    #region Default&SaveData
    /**
     * load default all data
     */
    private void LoadDefault()
    {
        // Only the current mode's best level is reset, through the highestLevel setter.
        highestLevel = 1;

        gold = Debug.isDebugBuild ? 1500 : 1500;

        Cars = new Dictionary<CarType, CarData>();
        // A repeated car type in DefaultCarParameters makes Dictionary.Add throw
        // ArgumentException, here and in InitStartCarParameters.
        foreach (var car in DefaultCarParameters.cars)
        {
            /**
             * I copy data for safe edit
             */
            Cars.Add(car.type, new CarData(car));
        }
    }
    
    public void SaveData()
    {
        // LoadData reads gold from the binary file, not from this PlayerPrefs key.
        PlayerPrefs.SetInt("Gold", gold);
        PlayerPrefs.SetInt("SteeringType", steeringType);
        PlayerPrefs.Save();
        SaveToBinaryFile();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveData();
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            SaveData();
            return;
        }
    }

    private void OnApplicationQuit()
    {
        SaveData();
    }
    #endregion

    #region Steering
    /// <summary>
    /// Starts at 2, is replaced by the PlayerPrefs value in LoadData, and is persisted by SaveData.
    /// </summary>
    public static int steeringType = 2;

    public void SetSteeringType(int type)
    {
        steeringType = type;
        // Saves immediately, through the static instance field.
        instance.SaveData();
    }
    #endregion

    /**
     * Editor behabior
     */
    #region Editor
    [ContextMenu("Clear")]
    public void ClearData()
    {
        // Resets memory to defaults without writing; the file is recreated on the next SaveData.
        PlayerPrefs.DeleteAll();
        File.Delete(Application.persistentDataPath + savePath);
        LoadDefault();
    }
    #endregion

    #region For My Awake
    /** Save all data in hard code*/
    private void SaveToBinaryFile()
    {
        // File.Create truncates any earlier save, and BinaryFormatter requires GameData and
        // everything it holds, including CarData, to be marked Serializable.
        using (FileStream file = File.Create(Application.persistentDataPath + savePath))
        {
            GameData data = new GameData()
            {
                highestLevelCareer = highestLevelCareer,
                highestLevelSingleRide = highestLevelSingleRide,
                gold = gold,
                Cars = CopyCars()
            };

            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(file, data);
        }
    }
    #endregion

    /**
     * Upgrade car by name
     */
    public static void UpgradeCar(Upgrade upgradeType)
    {
        // Increments without an upper bound and without saving.
        Instance.Cars[Instance.CurrentSelectedCarType].UpgradeLevels[upgradeType]++;
    }

    /**
     * Load from binnary file
     */
    private void LoadBinaryFile()
    {
        if (File.Exists(Application.persistentDataPath + savePath))
        {
            using (FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();

                // A file that is not a GameData stream makes Deserialize throw before any field
                // below is assigned.
                GameData data = (GameData)bf.Deserialize(file);

                highestLevelCareer = data.highestLevelCareer;
                highestLevelSingleRide = data.highestLevelSingleRide;
                gold = data.gold;
                // Cars becomes exactly the saved dictionary, so car types added to the defaults
                // after that save are absent from it.
                Cars = data.Cars;
            }
        }
        else
        {
            SaveToBinaryFile();
        }

        Instance.init = true;
    }

    public void InitStartCarParameters()
    {
        // Keeps the first filling for the rest of the process, whichever PlayerData calls it
        // later.
        if (CarsStartParams != null)
            return;

        CarsStartParams = new Dictionary<CarType, CarParamters>();

        foreach (var car in DefaultCarParameters.cars)
        {
            CarsStartParams.Add(car.type, car.StartCarParamters);
        }
    }
}
