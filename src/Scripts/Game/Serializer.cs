/*
 * Defines the saved game data. DefaultData is an asset with the starting cars, GameData holds
 * gold, per-type car data and level progress, and CarData holds one car's price, ownership and
 * upgrade levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class DefaultData : ScriptableObject
{
    public List<CarData> cars;
}

[Serializable]
public class GameData
{
    public int gold;
    public Dictionary<CarType, CarData> Cars;
	public int highestLevelCareer = 1;
	public int highestLevelSingleRide = 1;
}

[Serializable]
public class CarData
{
	public CarType type;
	public CarParamters StartCarParamters;
	public Dictionary<Upgrade, int> UpgradeLevels;
	public bool bouth;
	public int price;
	public CarData()
	{
		// A new car starts at level 1 for every Upgrade value.
		UpgradeLevels = new Dictionary<Upgrade, int>();
		var upgrades = Enum.GetValues(typeof(Upgrade));
		foreach(Upgrade t in upgrades)
		{
			UpgradeLevels.Add(t, 1);
		}
	}

	public CarData(CarData other)
	{
		type = other.type;
		StartCarParamters = other.StartCarParamters;
		bouth = other.bouth;
		price = other.price;
		// The copy gets its own upgrade dictionary, so changing it leaves the source unchanged.
		// StartCarParamters still refers to the same object as the source.
		UpgradeLevels = new Dictionary<Upgrade, int>();
		foreach (var a in other.UpgradeLevels)
		{
			UpgradeLevels.Add(a.Key, a.Value);
		}
	}
}

[Serializable]
public class CarParamters
{
	public int Engine;
	public int Brake;
	public int Tires;

	public CarParamters()
	{
		Engine = 0;
		Brake = 0;
		Tires = 0;
	}
}
