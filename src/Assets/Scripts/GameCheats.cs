/*
 * Sets up a debug-only cheat panel. The three buttons are shown and get their listeners only when
 * Debug.isDebugBuild is true, so other builds hide them and register nothing. The gold button adds
 * 1000 gold, and the clear button calls PlayerData's ClearData.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCheats : MonoBehaviour {

  public Button getGoldButton;
  public Button refillHealth;
  public Button clearAllData;

  private void Start()
  {
    getGoldButton.gameObject.SetActive(Debug.isDebugBuild);
    refillHealth.gameObject.SetActive(Debug.isDebugBuild);
    clearAllData.gameObject.SetActive(Debug.isDebugBuild);

    if (Debug.isDebugBuild)
    {
      getGoldButton.onClick.AddListener(() => GetGold());
      refillHealth.onClick.AddListener(() => RefillHealth());
      clearAllData.onClick.AddListener(() => ClearAllData());
    }
  }

  public void GetGold()
  {
    PlayerData.AddGold(1000);
  }

  public void RefillHealth()
  {
   
  }

  public void ClearAllData()
  {
    PlayerData.Instance.ClearData();
  }
}
