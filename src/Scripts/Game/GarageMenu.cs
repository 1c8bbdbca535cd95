/*
 * Shows one model from shopObjects at a time and switches between a buy button and an upgrade
 * button according to isBought. On enable it caches the two button objects and the buy text, picks
 * the start index and redraws through OnArrowButtonDown(0). That call hides every model, moves the
 * index, shows the chosen model and updates the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMenu : MonoBehaviour
{
    public CarManager[] shopObjects;
    public int curItem;

    public Text engineText;
    public Text breakText;
    public Text tireText;
    public Text bodyText;
    public Text suspensionText;
    public Text turbineText;

    public Slider engineSlider;
    public Slider breakSlider;
    public Slider tireSlider;
    public Slider bodySlider;
    public Slider suspensionSlider;
    public Slider turbineSlider;

    public Button rightButton;
    public Button leftButton;

    public Text goldText;


    public Button startButton;

    public Button UpgradeButton;
    public Button buyButton;

    GameObject upgradeButtonGO;
    GameObject buyButtonGO;

    bool isBought;

    Text costText;


    void OnEnable()
    {
        upgradeButtonGO = UpgradeButton.gameObject;
        buyButtonGO = buyButton.gameObject;
        costText = buyButton.GetComponentInChildren<Text>();
        curItem = GetIndexOfLastCar();
        // A step of 0 keeps the index and only redraws the current model and buttons.
        OnArrowButtonDown(0);
    }

    int GetIndexOfLastCar()
    {
        for (int i = 0; i < shopObjects.Length; i++)
        {
            CarManager obj = shopObjects[i];
        }

        return 0;
    }

    public void UpdateText()
    {
        if (!isBought)
        {
            buyButtonGO.SetActive(true);
            upgradeButtonGO.SetActive(false);
        }
        else
        {
            buyButtonGO.SetActive(false);
            upgradeButtonGO.SetActive(true);
        }
    }

    public void MoveToLeft()
    {
        // Left steps +1 and right steps -1. Both do nothing while this object is inactive, so
        // arrow input from another screen leaves curItem alone.
        if(gameObject.activeSelf)
            OnArrowButtonDown(1);
    }

    public void MoveToRight()
    {
        if (gameObject.activeSelf)
            OnArrowButtonDown(-1);
    }

    public void OnArrowButtonDown(int dir)
    {
        DeactiveShopObjects();
        curItem += dir;
        // Wraps the same way as Garage.Swipe. With 5 items, 4+1 gives 0, and 0-1 gives -1, which
        // is reset to 4.
        curItem %= shopObjects.Length;

        if (curItem < 0)
            curItem = shopObjects.Length - 1;

        shopObjects[curItem].gameObject.SetActive(true);
        GetCurrentItemInfo();
        UpdateText();

    }

    void DeactiveShopObjects()
    {
        for (int i = 0; i < shopObjects.Length; i++)
        {
            shopObjects[i].gameObject.SetActive(false);
        }
    }

    void GetCurrentItemInfo()
    {
    }

    public void OnBuyButtonClick()
    {
        // Redraws with no step so the buttons match the current state.
        OnArrowButtonDown(0);
    }
}
