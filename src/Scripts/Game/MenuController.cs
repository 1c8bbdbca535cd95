/*
 * Runs the main menu. Instance finds the scene's MenuController on first use and keeps it. Start
 * initialises the garage and the levels and shows the game mode screen. The buttons set the game
 * mode and open the levels, load the Game scene, or buy the current car.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public TopMenu topMenu;
    public LevelsPopup levelsMenu;
    public ChooseGameMode chooseGameModeMenu;
    public Garage garageMenu;
    public LevelButton[] missionButtons;

    static MenuController _instance = null;

    public static MenuController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuController>();
            }
            return _instance;
        }
    }

    void Start()
    {
        garageMenu.Init();
        levelsMenu.Init();
        chooseGameModeMenu.Show();
    }

    /**
     * Game mode screen buttons: the number of the GameMode
     */
    public void OnGameModeButtonClick(int mode)
    {
        PlayerData.Instance.CurrentGameMode = (GameMode)mode;
        chooseGameModeMenu.Close();
        levelsMenu.OpenLevels();
        levelsMenu.Show();
        topMenu.SetState(MenuState.Levels);
    }

    public void OnGoButtonClick()
    {
        Loading.LoadLevel("Game");
    }

    public void OnBuyButtonClick()
    {
        CarData car = PlayerData.currentCarData;

        // With too little gold nothing changes. Otherwise the price is taken, the car is marked
        // bought and the data is saved before the Go button is updated.
        if (PlayerData.HaveGold(car.price))
        {
            PlayerData.AddGold(-car.price);
            car.bouth = true;
            PlayerData.Instance.SaveData();
            garageMenu.UpdateGoButton();
        }
    }
}
