/*
 * Drives the top bar. SetState records the state, opens the bar and sets which of the upgrade,
 * garage, spin and earn buttons appear. In the upgrade state a coroutine rechecks the earn button
 * once a second. Home steps back from garage or upgrade to levels, and from levels to the game
 * mode menu, closing the bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum MenuState
{
    Closed,
    Levels,
    Garage,
    Upgrade
}

public class TopMenu : MonoBehaviour
{
    public GameObject UpgradeButton;
    public GameObject GarageBurtton;
    public GameObject SpinButton;
    public GameObject EarnButton;

    public MenuState currentState;

    public void Show()
    {
        GetComponent<Popup>().Show();
    }

    public void Close()
    {
        GetComponent<Popup>().Close();
    }

    public void SetState(MenuState state)
    {
        currentState = state;
        Show();
        switch (state)
        {
            case MenuState.Levels:
                // Stops the earn check that the upgrade state may have started, so it can't switch
                // EarnButton back on after it is hidden here.
                StopAllCoroutines();
                UpgradeButton.SetActive(false);
                GarageBurtton.SetActive(false);
                SpinButton.SetActive(false);
                EarnButton.SetActive(false);
                break;
            case MenuState.Garage:
                StopAllCoroutines();
                UpgradeButton.SetActive(true);
                GarageBurtton.SetActive(false);
                SpinButton.SetActive(false);
                EarnButton.SetActive(false);
                break;
            case MenuState.Upgrade:
                StartCoroutine(CheckIncentivized());
                UpgradeButton.SetActive(false);
                GarageBurtton.SetActive(true);
                SpinButton.SetActive(true);
                EarnButton.SetActive(true);
                break;
            default:
                break;
        }
    }

    IEnumerator CheckIncentivized()
    {
        WaitForSeconds time = new WaitForSeconds(1);
        // Runs while the component is enabled. One WaitForSeconds is reused for every tick.
        while (enabled)
        {
            EarnButton.SetActive(MIBEVO_Show.IncentivizedAvailable);
            yield return time;
        }
    }

    public void OnHomeButtonClick()
    {
        switch (currentState)
        {
            case MenuState.Levels:
                StopAllCoroutines();
                MenuController.Instance.levelsMenu.Close();
                MenuController.Instance.chooseGameModeMenu.Show();
                Close();
                break;
            case MenuState.Garage:
                ShowLevels();
                break;
            case MenuState.Upgrade:
                ShowLevels();
                break;
            default:
                break;
        }
    }

    void ShowLevels()
    {
        // SetState runs first, and that also stops the earn check.
        SetState(MenuState.Levels);
        MenuController.Instance.garageMenu.Close();
        MenuController.Instance.levelsMenu.Show();
    }

}
