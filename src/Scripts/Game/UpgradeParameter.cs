/*
 * Handles one upgrade row in the garage. It shows the value and price of its Upgrade for the
 * selected car and raises the level through PlayerData when pressed. Level 20 is the cap, and the
 * button hides there.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeParameter : MonoBehaviour
{
	public Upgrade upgrade;
	public Text value;
	public Text incremetValue;
	public Text Price;
	public Button UpgradeButton;
	[SerializeField]
	int StartPrice = 50;
	[SerializeField]
	int IncremetPrice = 20;
	[SerializeField]
	int IncremetValue = 50;


	void Start()
	{
		UpgradeButton.onClick.RemoveAllListeners();
		UpgradeButton.onClick.AddListener(OnUpgrade);
	}

	public void OnUpgrade()
	{
		// The price is read before upgrading, so it is the cost of the current level. With
		// StartPrice 50 and IncremetPrice 20, level 3 costs 50 + 2*20 = 90.
		int price = StartPrice + (PlayerData.GetCurrentUpgradeLevel(upgrade) - 1) * IncremetPrice;
		PlayerData.UpgradeCar(upgrade);
		UpdateValues();
		int currentLevel = PlayerData.GetCurrentUpgradeLevel(upgrade);
		if (currentLevel == 20)
		{
			UpgradeButton.gameObject.SetActive(false);
		}
		if (PlayerData.HaveGold(price))
		{
			PlayerData.AddGold(-price);
		}

		// Refreshes every row, because a gold change can make other rows unaffordable.
		MenuController.Instance.garageMenu.UpdateValues();
	}

	public void UpdateValues()
	{
		// 100 stays for upgrades other than Engine, Brakes and Tires.
		int startValue = 100;
		switch (upgrade)
		{
			case Upgrade.Engine:
				startValue = PlayerData.CarsStartParams[PlayerData.Instance.CurrentSelectedCarType].Engine;
				break;
			case Upgrade.Brakes:
				startValue = PlayerData.CarsStartParams[PlayerData.Instance.CurrentSelectedCarType].Brake;
				break;
			case Upgrade.Tires:
				startValue = PlayerData.CarsStartParams[PlayerData.Instance.CurrentSelectedCarType].Tires;
				break;
			default:
				break;
		}

		int currentLevel = PlayerData.GetCurrentUpgradeLevel(upgrade);
		int price = StartPrice + (currentLevel - 1) * IncremetPrice;
		// Level 1 already adds one step. A start of 100 at level 2 with a step of 50 shows 200.
		int Upgradevalue = startValue + currentLevel * IncremetValue;
		Price.text = price.ToString();
		value.text = Upgradevalue.ToString();
		UpgradeButton.gameObject.SetActive(currentLevel != 20);
		// The button can be pressed only when the player can pay the shown price.
		UpgradeButton.interactable = PlayerData.HaveGold(price);
	}

	[ContextMenu("Link Objects")]
	void LinkObject()
	{
		value = transform.GetChild(0).GetComponent<Text>();
		Price = transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).GetComponent<Text>();
		UpgradeButton = transform.GetChild(1).GetComponent<Button>();
		incremetValue = transform.GetChild(1).transform.GetChild(1).GetComponent<Text>();
		incremetValue.text = "+" + IncremetValue;
	}
}
