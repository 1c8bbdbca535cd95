/*
 * In-game UI controller. It pauses through Time.timeScale, shows the pause, win and lose menus,
 * and cycles two camera presets. It also wires the restart and rescue buttons, runs the 3-2-1
 * start countdown, and fills in the place, lap, reward and timer widgets for other controllers.
 * The camera helpers are looked up on the first switch and cached. While a win or lose menu is
 * visible, Update re-applies the pause every frame.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Контроллир интерфейса и автоматзации в фоновом режиме в "игровом" сценезависимо для UI,  MissionManager, musicplayer.
/// </summary>
public class GameMenuController : MonoBehaviour
{
    public GameObject PauseMenu, WinMenu, LoseMenu;

    bool isPause;

    PlayerData Data;

    Transform camera_t;

    int cameraPositionId;

    public GameObject ResetPlayerButtonGO;

    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check when nothing has
    /// subscribed.
    /// </summary>
    public System.Action OnStartTimerEnd = () => { };

    public Text StartTimerText;
    GameObject StartTimerTextGO;

    public Timer InGameTimer;

    public Text GoldTextAtWinMenu;

    public Button RestartButton;

    public GameObject InGamePointMessageGO;
    Transform InGamePointMessageTransform;

    public GameObject NextMission;

    public Text PlaceText;

    public Text LapText;

    public Timer SingleRideTimer;
    public Image DirtImage;

    bool isInMapPauseMenuActive; //закрыто меню на карте.Подавить кнопку паузы, если на карте открто меню (чтоб не вмешиваться обработкой вызова меню на карте)

    #region cameraSwithcher things
    RCCCarCamera cameraSettings;
    Transform startCameraParent;
    GameObject motoHero;
    CameraSmothRotation camRotation;
    #endregion

    float InGamePointMessageStartY;

    void Awake()
    {
        // Cached so the countdown can show and hide the text object.
        StartTimerTextGO = StartTimerText.gameObject;
        camera_t = Camera.main.transform;

        // Restart reloads the Game scene until a mission calls this with true.
        SetRestartButtonInMission(false);

        InGamePointMessageTransform = InGamePointMessageGO.transform;
        InGamePointMessageStartY = InGamePointMessageTransform.position.y;
    }

    // Use this for initialization
    void Start()
    {
        Data = PlayerData.Instance;
        // The place text is shown only in Career mode.
        PlaceText.gameObject.SetActive(PlayerData.Instance.CurrentGameMode == GameMode.Career);
    }

    public void OnPauseButtonClick()
    {
        // SetPause flips isPause first, so PauseMenu is visible exactly while the game is paused.
        SetPause(!isPause);
        PauseMenu.SetActive(isPause);
    }

    public void OnCameraButtonClick()
    {
        ChangeCamera();
    }

    //"Camera" button ingame overlay

    void ChangeCamera()
    {
        if (cameraSettings == null)
        {
            cameraSettings = Camera.main.GetComponent<RCCCarCamera>();
        }

        if (startCameraParent == null)
        {
            startCameraParent = Camera.main.transform.parent;
        }

        if (motoHero == null)
        {
            // Searches the children of the player's current car, and the last child whose name
            // contains "Moto Hero" wins. If none matches, motoHero stays null and the search runs
            // again on the next click.
            for (int i = 0; i < GameController.Instance.player.currentPlayerCarTransform.childCount; i++)
            {
                if (GameController.Instance.player.currentPlayerCarTransform.GetChild(i).name.Contains("Moto Hero"))
                {
                    motoHero = GameController.Instance.player.currentPlayerCarTransform.GetChild(i).gameObject;
                }
            }
        }

        if (camRotation == null)
        {
            camRotation = Camera.main.GetComponent<CameraSmothRotation>();
        }

        // Cycles 1, 0, 1, and so on. Because the counter starts at 0, the first click selects
        // preset 1.
        cameraPositionId++;
        if (cameraPositionId > 1)
        {
            cameraPositionId = 0;
        }
        switch (cameraPositionId)
        {
            case 0:
                // Preset 0 disables the smooth rotation, reparents the camera to its original
                // parent and re-enables RCCCarCamera.
                camRotation.enabled = false;
                Camera.main.transform.SetParent(startCameraParent);
                cameraSettings.enabled = true;

                cameraSettings.distance = 5.4f;
                cameraSettings.height = 3;
                cameraSettings.heightOffset = 2;
                cameraSettings.heightDamping = 4;

                cameraSettings.minimumFOV = 60;
                cameraSettings.maximumFOV = 60;
                break;
            case 1:
                // Preset 1 only changes distances and heights, moving closer (3.4 instead of 5.4).
                // It leaves the parent and the rotation component as they are.
                cameraSettings.distance = 3.4f;
                cameraSettings.height = 3.5f;
                cameraSettings.heightOffset = 1.85f;
                cameraSettings.heightDamping = 4;

                cameraSettings.minimumFOV = 60;
                cameraSettings.maximumFOV = 60;
                break;
        }
    }

    public void ShowLoseMenu()
    {
        SetPause(true);
        LoseMenu.SetActive(true);
    }

    [ContextMenu("Show Win")]
    public void ShowWinMenu()
    {
        SetPause(true);
        WinMenu.SetActive(true);
    }

    void Update()
    {
        // Keeps time stopped while either result menu is visible, which overrides any unpause from
        // the pause button.
        if (WinMenu.activeSelf || LoseMenu.activeSelf)
        {
            SetPause(true);
        }
    }

    private void SetPause(bool isSet)
    {
        isPause = isSet;
        // A timeScale of 0 also freezes WaitForSeconds, so scaled-time coroutines such as the
        // start countdown stall while paused.
        Time.timeScale = isSet ? 0 : 1;
    }

    //"Rescue" button ingame overlay

    public void SetResetButtonInMission()
    {
        // Listeners are removed before one is added, so repeated calls leave a single listener.
        ResetPlayerButtonGO.GetComponent<Button>().onClick.RemoveAllListeners();
        ResetPlayerButtonGO.GetComponent<Button>().onClick.AddListener(() =>
        {
            GameController.Instance.player.SimpleRescue();
        });
    }

    public void SetRestartButtonInMission(bool isInMission)
    {
        RestartButton.onClick.RemoveAllListeners();
        if (isInMission)
        {
            // Inside a mission, restart re-initialises the missions instead of reloading the
            // scene.
            RestartButton.onClick.AddListener(() => { GameController.Instance.missionManager.Initialize(); });
        }
        else
        {
            RestartButton.onClick.AddListener(() => { Loading.LoadLevel("Game"); });
        }
    }

    public void OnRestarMissionButtonClick()
    {
        Loading.LoadLevel("Game");
    }

    public void OnMenuButtonInPauseClick()
    {
        Loading.LoadLevel("Menu");
    }

    #region TimerAtStart

    public void StartTimerAtStartRace()
    {
        StartCoroutine(TimerAtStart());
    }

    /// <summary>
    /// Shows 3, 2 and 1 for one second each, then invokes OnStartTimerEnd and shows START for one
    /// more second before hiding the text.
    /// </summary>
    IEnumerator TimerAtStart()
    {
        StartTimerTextGO.SetActive(true);
        int i = 3;
        WaitForSeconds time = new WaitForSeconds(1);

        while (i > 0)
        {
            StartTimerText.text = i.ToString();
            yield return time;
            i--;
        }

        OnStartTimerEnd();
        StartTimerText.text = "START";

        yield return time;
        StartTimerTextGO.SetActive(false);
    }

    #endregion

    #region interface actions from GameController

    public void StartInGameTimer(int duration, bool isNeedStartWait)
    {
        InGameTimer.StartTimer(duration, isNeedStartWait);
    }

    public void StartSingleRideTimer(int duration, bool isNeedStartWait)
    {
        SingleRideTimer.StartTimer(duration, isNeedStartWait);
    }

    public void SetRewardText(int i)
    {
        GoldTextAtWinMenu.text = i.ToString();
    }

    public void DeactivateNextMissionButton()
    {
        NextMission.SetActive(false);
    }

    public void SetPlaceText(int place)
    {
        // The total counts the AI cars plus the player. Example: with 5 AI cars and place 2, the
        // text reads "PLACE: 2/6".
        PlaceText.text = "PLACE: " + place + "/" + (GameController.Instance.raceController.aiControllers.Length + 1);
    }

    public void SetLapText(int curLap, int countOfLap = 3)
    {
        // With the default count, lap 1 reads "LAP: 1/3".
        LapText.text = "LAP: " + curLap + "/" + countOfLap;
    }

    #endregion

    public void OnNextLevelButtonClick()
    {
        Loading.LoadLevel("Game");
    }

}
