/*
 * Switches between the start screen and the levels screen. It turns one menu panel on and the rest
 * off, and closes the top menu in both cases.
 */
using UnityEngine;

public class StateSwitcher : MonoBehaviour {

    public GameObject SocialButtonsGO;
    public GameObject StartMenuGO;
    public GameObject LevelsMenuGO;
    public GameObject GarageMenuGO;
    public GameObject UpgradesMenuGO;

    public GameObject ScreenChooseSteeringGO;

    public TopMenu topMenu;

    public void ShowStartMenu()
    {
        // The social buttons appear only with the start menu.
        SocialButtonsGO.SetActive(true);
        StartMenuGO.SetActive(true);
        LevelsMenuGO.SetActive(false);
        GarageMenuGO.SetActive(false);
        UpgradesMenuGO.SetActive(false);
        ScreenChooseSteeringGO.SetActive(false);
        topMenu.Close();
    }

    public void ShowLevelsMenu()
    {
        SocialButtonsGO.SetActive(false);
        StartMenuGO.SetActive(false);
        LevelsMenuGO.SetActive(true);
        GarageMenuGO.SetActive(false);
        UpgradesMenuGO.SetActive(false);
        ScreenChooseSteeringGO.SetActive(false);
        topMenu.Close();
    }

}
