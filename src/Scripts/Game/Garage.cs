/*
 * Runs the garage car picker. Init gathers one CarManager per child of CarsParent and hides them
 * all. Swipe then shows one car at a time and stores its type as PlayerData's selected car. After
 * init, showing a car refreshes every UpgradeParameter and rebuilds the go button, which enters
 * the game for a bought car and starts a purchase otherwise. ShowGarage and ShowUpgarades swap two
 * sets of UI objects and move the top menu to the matching state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour
{
	public CarManager[] Cars;
	public Transform CarsParent;
	public int currentCar;
	public UpgradeParameter[] Upgrades;
	/// <summary>
	/// Set by Init. While it is false, ShowCar skips the value and button refresh, and Show only
	/// opens the popup.
	/// </summary>
	public bool init;
	public Button GoButton;
	public List<GameObject> GarageUIObjects;
	public List<GameObject> UpgradeUIObjects;

	public void Init()
	{
		// Cars follows the child order of CarsParent, so child i is car i. Each child needs a
		// CarManager.
		Cars = new CarManager[CarsParent.childCount];
		for(int i=0;i<Cars.Length;i++ )
		{
			Cars[i] = CarsParent.GetChild(i).GetComponent<CarManager>();
		}
		Cars.ToList().ForEach(car => { car.gameObject.SetActive(false); });
		init = true;
	}

	public void Swipe(int dir = 1)
	{
		HideCar(currentCar);
		currentCar += dir;
		// Wraps both ways because C#'s remainder keeps the sign. With 4 cars, 3+1 gives 0, and 0-1
		// gives -1 % 4 = -1, which the check turns into 3.
		currentCar = currentCar % Cars.Length;
		if (currentCar < 0)
			currentCar = Cars.Length - 1;
		ShowCar(currentCar);

	}

	void HideCar(int index)
	{
		Cars[index].gameObject.SetActive(false);
	}

	void ShowCar(int index)
	{
		Cars[index].gameObject.SetActive(true);
		PlayerData.Instance.CurrentSelectedCarType = Cars[currentCar].myType;
		if(init)
		{
			UpdateValues();
			UpdateGoButton();
		}
	}

	public void UpdateGoButton()
	{
		CarData car = PlayerData.Instance.Cars.FirstOrDefault(entry => entry.Key == PlayerData.Instance.CurrentSelectedCarType).Value;

		UnityEngine.Events.UnityAction EnterGameButton = MenuController.Instance.OnGoButtonClick;
		UnityEngine.Events.UnityAction BuyButton = MenuController.Instance.OnBuyButtonClick;
		
		Image lockImage = GoButton.transform.GetChild(0).GetComponent<Image>();
		// GetComponentsInChildren lists the child's own Image first at index 0, which is the lock
		// image, so index 1 is the price icon.
		Image priceImage = GoButton.transform.GetChild(0).GetComponentsInChildren<Image>(true)[1];
		Text priceText = GoButton.transform.GetChild(0).GetComponentInChildren<Text>(true);

		bool haveGold = PlayerData.HaveGold(car.price);


		Color pressedColor = GoButton.colors.normalColor;
		Color disableColor = GoButton.colors.disabledColor;

		// This runs on every car change, so old handlers are cleared to keep the go and buy
		// actions from stacking up.
		GoButton.onClick.RemoveAllListeners();


		GoButton.onClick.AddListener(car.bouth ? EnterGameButton : BuyButton);

		GoButton.targetGraphic.enabled = car.bouth;
		// A bought car is always clickable. An unbought one is clickable only when the player can
		// pay its price.
		GoButton.interactable = car.bouth || haveGold;
		lockImage.gameObject.SetActive(!car.bouth);

		priceImage.color = haveGold ? pressedColor : disableColor;
		lockImage.color = haveGold ? pressedColor : disableColor;
		priceText.color = haveGold ? pressedColor : disableColor;
		priceText.text = car.price.ToString();
	}

	public void UpdateValues()
	{
		foreach(UpgradeParameter a in Upgrades)
		{
			a.UpdateValues();
		}
	}

	public void Show()
	{
		if(init)
		{
			UpdateValues();
			ShowCar(currentCar);
			ShowGarage();
		}
		GetComponent<Popup>().Show();
	}

	public void Close()
	{
		GetComponent<Popup>().Close();
	}

	
	public void ShowGarage()
	{
		GarageUIObjects.ForEach(ui => { ui.SetActive(true); });
		UpgradeUIObjects.ForEach(ui => { ui.SetActive(false); });
		MenuController.Instance.topMenu.SetState(MenuState.Garage);
	}

	public void ShowUpgarades()
	{
		GarageUIObjects.ForEach(ui => { ui.SetActive(false); });
		UpgradeUIObjects.ForEach(ui => { ui.SetActive(true); });
		MenuController.Instance.topMenu.SetState(MenuState.Upgrade);
		UpdateValues();
	}
}
