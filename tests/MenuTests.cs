/*
 * Each test starts a new game with NewGame and drives the menu scene with Do commands such as
 * "click path", "wait seconds", "quit" and "background". It then reads label texts, active panels
 * and PlayerData. These helpers come from Play through the static using. Restart starts the game
 * again, so the tests that use it check what was saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/** The menu scene, played through the example. */
public class MenuTests
{
    [Fact]
    public void FirstStartLoadsTheDefaultsSavesThemAndShowsTheGold()
    {
        NewGame();

        // A first start writes the save file and begins with 1500 gold, the Jeep owned and the
        // Rover not. Adding 5 gold updates the label at once, giving 1505.
        Assert.True(File.Exists(SaveFile));
        Assert.Equal("1500", Text("Canvas/TopMenu/Gold"));
        Assert.True(PlayerData.Instance.Cars[CarType.Jeep].bouth);
        Assert.False(PlayerData.Instance.Cars[CarType.Rover].bouth);
        PlayerData.AddGold(5);
        Assert.Equal("1505", Text("Canvas/TopMenu/Gold"));
    }

    [Fact]
    public void AGameModeOpensItsLevelsWithTheHighestLevelOpen()
    {
        NewGame();
        // The highest level is raised to 3 before the mode is picked. So the level 3 button must
        // be interactable, and clicking level 4 is refused, with Host.Click's message ending in
        // "not interactable".
        PlayerData.Instance.highestLevelSingleRide = 3;

        Do("click Canvas/ChooseGameMode/Back/SingleRide");

        Assert.Equal(GameMode.SingleRide, PlayerData.Instance.CurrentGameMode);
        Assert.False(Host.Find("Canvas/ChooseGameMode/Back").activeInHierarchy);
        Assert.True(Host.Find("Canvas/Levels/Back").activeInHierarchy);
        Assert.Equal(MenuState.Levels, MenuController.Instance.topMenu.currentState);
        Assert.True(Find<Button>(Level(3)).interactable);
        Assert.EndsWith("not interactable", Host.Click(Level(4)));
    }

    [Fact]
    public void LevelsComeInBlocksOf15WithSwipesAndAQuitButton()
    {
        NewGame();
        Do("click Canvas/ChooseGameMode/Back/Career");

        var blocks = MenuController.Instance.levelsMenu.Blocks;
        // The career levels fill blocks of 15, 15 and 10. Previous is disabled on the first block,
        // and after two Forward clicks the third block is the only one shown, with Forward
        // disabled.
        Assert.Equal(new[] { 15, 15, 10 }, blocks.Select(b => b.transform.childCount));
        Assert.EndsWith("not interactable", Host.Click("Canvas/Levels/Back/Previous"));
        Do("click Canvas/Levels/Back/Forward");
        Do("click Canvas/Levels/Back/Forward");
        Assert.True(blocks[2].activeSelf && !blocks[0].activeSelf && !blocks[1].activeSelf);
        Assert.False(Find<Button>("Canvas/Levels/Back/Forward").interactable);
        Do("click Canvas/Levels/Back/Previous");
        Assert.True(blocks[1].activeSelf);

        // Quit does not end the test process; it only sets Host.QuitRequested.
        ExampleGame.Run("click Canvas/Levels/Back/Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void PickingALevelOpensTheGarage()
    {
        NewGame();
        ToGarage();

        Assert.Equal(1, PlayerData.Instance.missionLevel);
        Assert.True(Host.Find("Canvas/Garage/Back").activeInHierarchy);
        Assert.False(Host.Find("Canvas/Levels/Back").activeInHierarchy);
        Assert.Equal(MenuState.Garage, MenuController.Instance.topMenu.currentState);
    }

    [Fact]
    public void TheGarageSwipesBothWaysAndLocksCarsWithoutGold()
    {
        NewGame();
        ToGarage();

        Do("click Canvas/Garage/Back/Previous");
        // Previous from the Jeep wraps around to the Dodje, priced at 3400, which is more than the
        // 1500 gold. So the Go button shows a lock, is not interactable, and its coin takes the
        // button's disabled color.
        Assert.Equal(CarType.Dodje, PlayerData.Instance.CurrentSelectedCarType);
        Assert.Equal("3400", Text(GoButton + "/Lock/Price"));
        Assert.Equal(Find<Button>(GoButton).colors.disabledColor, Find<Image>(GoButton + "/Lock/Coin").color);
        Assert.EndsWith("not interactable", Host.Click(GoButton));
        Do("click Canvas/Garage/Back/Next");
        Assert.Equal(CarType.Jeep, PlayerData.Instance.CurrentSelectedCarType);
        Assert.False(Host.Find(GoButton + "/Lock").activeSelf);
        // From the Dodje, Next goes to the Jeep and then to the Rover, priced at 400.
        Do("click Canvas/Garage/Back/Next");
        Assert.Equal("400", Text(GoButton + "/Lock/Price"));
    }

    [Fact]
    public void BuyingACarTakesItsPriceAndTurnsTheButtonToGo()
    {
        NewGame();
        ToGarage();
        // AddGold(400 - 1500) takes 1100 away, leaving exactly the Rover's price, so buying it
        // leaves 0.
        PlayerData.AddGold(400 - PlayerData.Gold);
        Do("click Canvas/Garage/Back/Next");

        Do("click " + GoButton);

        Assert.Equal("0", Text("Canvas/TopMenu/Gold"));
        Assert.True(PlayerData.Instance.Cars[CarType.Rover].bouth);
        Assert.False(Host.Find(GoButton + "/Lock").activeSelf);
        // Once the car is owned, the same button starts loading. The Restart then shows the
        // purchase was saved.
        Do("click " + GoButton);
        Assert.True(Host.Find("Loading/Back").activeSelf);
        Restart();
        Assert.True(PlayerData.Instance.Cars[CarType.Rover].bouth);
    }

    [Fact]
    public void UpgradesChargeTheShownPriceAndStopAtLevel20()
    {
        NewGame();
        ToGarage();
        Do("click Canvas/TopMenu/Back/Upgrade");
        const string engine = "Canvas/Garage/Back/Upgrades/Engine";
        // At Engine level 1 the value is 1250 and the upgrade costs 50. Buying it gives level 2,
        // gold 1500 - 50 = 1450, and a next price of 70.
        Assert.Equal("1250", Text(engine + "/Value"));
        Assert.Equal("50", Text(engine + "/UpgradeButton/PriceBox/Price"));

        Do("click " + engine + "/UpgradeButton");

        Assert.Equal(2, PlayerData.GetCurrentUpgradeLevel(Upgrade.Engine));
        Assert.Equal("1450", Text("Canvas/TopMenu/Gold"));
        Assert.Equal("70", Text(engine + "/UpgradeButton/PriceBox/Price"));
        // Brakes are set to 19 by hand, so one click reaches level 20 and hides that upgrade
        // button.
        PlayerData.Instance.Cars[CarType.Jeep].UpgradeLevels[Upgrade.Brakes] = 19;
        Do("click Canvas/Garage/Back/Upgrades/Brakes/UpgradeButton");
        Assert.False(Host.Find("Canvas/Garage/Back/Upgrades/Brakes/UpgradeButton").activeSelf);
        Do("click Canvas/TopMenu/Back/Garage");
        Assert.True(Host.Find(GoButton).activeInHierarchy);
    }

    [Fact]
    public void TheEarnButtonRunsAnAdAndAddsItsReward()
    {
        NewGame();
        ToGarage();
        Do("click Canvas/TopMenu/Back/Upgrade");

        Do("click Canvas/TopMenu/Back/Earn");

        // Watching the ad adds 100: 1500 becomes 1600.
        Assert.Equal("1600", Text("Canvas/TopMenu/Gold"));
    }

    [Fact]
    public void HomeGoesFromUpgradesToLevelsToTheModes()
    {
        NewGame();
        ToGarage();
        Do("click Canvas/TopMenu/Back/Upgrade");

        // Home goes back one step per click: from upgrades to the levels, then to the mode choice,
        // where the top menu is hidden.
        Do("click Canvas/TopMenu/Back/Home");
        Assert.True(Host.Find("Canvas/Levels/Back").activeInHierarchy);
        Assert.False(Host.Find("Canvas/Garage/Back").activeInHierarchy);
        Do("click Canvas/TopMenu/Back/Home");
        Assert.True(Host.Find("Canvas/ChooseGameMode/Back").activeInHierarchy);
        Assert.False(Host.Find("Canvas/TopMenu/Back").activeInHierarchy);
    }

    [Fact]
    public void GoShowsTheLoadingProgressThenTheRace()
    {
        NewGame();
        ToGarage();

        Do("click " + GoButton);
        Host.Frame();
        // One frame after Go, the loading slider reads 0.9. After a further 0.1 s the race scene
        // has replaced the menu.
        Assert.Equal(0.9f, Find<Slider>("Loading/Back/Progress").value);
        Do("wait 0.1");

        Assert.NotNull(GameController.Instance);
        Assert.Null(UnityEngine.Object.FindObjectOfType<MenuController>());
        Assert.False(Host.Find("Loading/Back").activeSelf);
    }

    [Fact]
    public void RateUsAndMoreGamesOpenTheStoreForTheBundle()
    {
        NewGame();
        var output = Output(() =>
        {
            Do("click Canvas/ChooseGameMode/Back/Links/RateUs");
            Do("click Canvas/ChooseGameMode/Back/Links/MoreGames");
        });
        // Output captures what the links print. Both store links are expected to use the market:
        // scheme with the bundle id or a publisher search.
        Assert.Contains("market://details?id=" + ExampleGame.Bundle, output);
        Assert.Contains("market://search?q=pub:Sample+Publisher+One", output);
    }

    [Fact]
    public void DebugCheatsGiveGoldAndClearThePrefsAndTheSave()
    {
        NewGame();

        // The GetGold cheat adds 1000 (1500 becomes 2500). SaveData writes it to the prefs file,
        // ClearAllData empties that file, and after quitting and restarting the gold is back to
        // the default 1500.
        Do("click Canvas/ChooseGameMode/Back/Cheats/GetGold");
        Assert.Equal("2500", Text("Canvas/TopMenu/Gold"));
        PlayerData.Instance.SaveData();
        var prefs = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        Assert.Contains("Gold=2500", File.ReadAllText(prefs));
        Do("click Canvas/ChooseGameMode/Back/Cheats/ClearAllData");
        Assert.Equal("", File.ReadAllText(prefs));
        Do("quit");
        Restart();
        Assert.Equal("1500", Text("Canvas/TopMenu/Gold"));
    }

    [Fact]
    public void ProgressComesBackAfterTheGameQuitsAndStartsAgain()
    {
        NewGame();
        ToGarage();
        // Buying the Rover costs 400 (1500 becomes 1100) and the Tires upgrade costs 50 (1050).
        // Together with highest level 4, these must all survive quit and restart.
        Do("click Canvas/Garage/Back/Next");
        Do("click " + GoButton);
        Do("click Canvas/TopMenu/Back/Upgrade");
        Do("click Canvas/Garage/Back/Upgrades/Tires/UpgradeButton");
        PlayerData.Instance.highestLevelCareer = 4;
        Do("quit");

        Restart();

        Assert.Equal("1050", Text("Canvas/TopMenu/Gold"));
        Assert.Equal(4, PlayerData.Instance.highestLevelCareer);
        Assert.True(PlayerData.Instance.Cars[CarType.Rover].bouth);
        Assert.Equal(2, PlayerData.Instance.Cars[CarType.Rover].UpgradeLevels[Upgrade.Tires]);

        PlayerData.AddGold(5);
        // Going to the background saves as well, so the extra 5 gold is still there after the
        // restart: 1055.
        Do("background");
        Restart();
        Assert.Equal("1055", Text("Canvas/TopMenu/Gold"));
    }
}
