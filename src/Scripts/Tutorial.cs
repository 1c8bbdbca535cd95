/*
 * Closing the tutorial hides the panel and sets Time.timeScale back to 1, so the game runs at
 * normal speed again.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject TutorialPanel;
    PlayerData Data;
    void Awake()
    {
        
    }

    void Start()
    {
    }

    public void OnCloseButtonClick()
    {
        TutorialPanel.SetActive(false);
        Time.timeScale = 1;
    }
}
