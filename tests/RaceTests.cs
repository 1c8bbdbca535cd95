/*
 * Plays the race scene end to end through the Play helpers, each test starting from NewGame so no
 * save or world state carries over from another test. Tests steer the game with text commands
 * given to Do (click, move, wait, key, quit), which also fails if the screen answers "can't" or a
 * script printed an exception. Results are read from GameController.Instance, PlayerData and UI
 * text found by scene path. Race clicks the mode, level 1 and Go, then waits five seconds so the
 * three-second countdown has ended before cars are moved.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/** The game scene, played through the example. */
public class RaceTests
{
    /// <summary>
    /// Car and Bots are properties, not cached fields, so after a restart or level change they
    /// return the race running at that moment.
    /// </summary>
    static Transform Car => Game.player.currentPlayerCarTransform;
    static RCCAICarController[] Bots => Game.raceController.aiControllers;

    [Fact]
    public void TheRaceStartsWithTheSelectedUpgradedCarBotsAndACountdown()
    {
        NewGame();
        ToGarage();
        // The upgrades are set in the garage, before Go, so the race builds the player's car from
        // them; the 0.1 second wait lets it spawn while the countdown still shows 3.
        PlayerData.currentCarData.UpgradeLevels[Upgrade.Engine] = 2;
        PlayerData.currentCarData.UpgradeLevels[Upgrade.Brakes] = 3;
        Do("click " + GoButton);
        Do("wait 0.1");

        var rcc = Game.player.playerRCC;
        Assert.Equal("Jeep", Car.name);
        Assert.Equal(2400, rcc.engineTorque);
        Assert.Equal(6000, rcc.brake);
        Assert.Equal("Player", rcc.chassis.tag);
        Assert.Equal(3, Bots.Length);
        // Null slots in Cars are skipped before GetComponent is called, and only cars carrying a
        // RacerId are counted.
        Assert.Equal(3, Game.player.Cars.Count(c => c != null && c.GetComponent<RacerId>() != null));
        Assert.Equal(0, Car.position.y, 3);
        Assert.Equal("3", Text("GameMenu/StartTimer"));
        Assert.True(Game.player.playerRigidbody.isKinematic);
        Assert.False(rcc.engineRunning);
        // With 0.1 seconds already waited, this brings the countdown past three seconds, when the
        // body stops being kinematic and the engine starts.
        Do("wait 3");
        Assert.Equal("START", Text("GameMenu/StartTimer"));
        Assert.False(Game.player.playerRigidbody.isKinematic);
        Assert.True(rcc.engineRunning);
    }

    [Fact]
    public void SingleRideHasNoBotsAndATimerForTheLevelsLaps()
    {
        NewGame();
        Race("SingleRide");

        Assert.Empty(Bots);
        Assert.False(Host.Find("GameMenu/Place").activeSelf);
        Assert.Equal("2:09", Text("GameMenu/SingleRideTimer/Display/Time"));
        // missionLevel is set after the race began, so GetTimeOnTrack is checked for the last
        // level without loading it.
        PlayerData.Instance.missionLevel = PlayerData.Instance.maxCountLevels;
        Assert.Equal(160, Game.raceController.GetTimeOnTrack());
    }

    [Fact]
    public void GatesCountInOrderForThePlayerAndTheBotsAndSetThePlace()
    {
        NewGame();
        Race();
        Assert.Equal("PLACE: 4/4", Text("GameMenu/Place"));

        // The second gate is reached first and leaves getPoints[0], the player's slot, at zero:
        // only the gate next in order counts.
        Do("move Player/Jeep 100 0 100");
        Assert.Equal(0, Game.raceController.getPoints[0]);
        Do("move Player/Jeep 0 0 100");
        Assert.Equal(1, Game.raceController.getPoints[0]);
        // At least one recorded time is five or more, as Race waited five seconds before the gate
        // was passed.
        Assert.Contains(Game.raceController.times.Cast<int>(), t => t >= 5);
        Do("wait 0.5");
        Assert.Equal("PLACE: 1/4", Text("GameMenu/Place"));

        var bot = Bots[0];
        // Bots live under Player/ in the scene. Two gates in order give this bot 2 points against
        // the player's 1, so the player drops to second.
        Do("move Player/" + bot.name + " 0 0 100");
        Do("move Player/" + bot.name + " 100 0 100");
        Do("wait 0.5");
        Assert.Equal(2, Game.raceController.getPoints[bot.GetComponent<RacerId>().id]);
        Assert.Equal("PLACE: 2/4", Text("GameMenu/Place"));

        // The player already holds the first gate; the lap's four moves complete lap one, so the
        // HUD moves on to lap 2 of 2.
        Lap();
        Assert.Equal(1, Game.raceController.laps[0]);
        Assert.Equal("LAP: 2/2", Text("GameMenu/Lap"));
    }

    [Fact]
    public void FinishingInTheTopThreeWinsGoldAndTheNextLevel()
    {
        NewGame();
        Race();
        // The bots never move here, so two laps finish the race in first place.
        Lap();
        Lap();

        Assert.True(Host.Find("GameMenu/WinMenu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("130", Text("GameMenu/WinMenu/Reward"));
        // 1630 is the 1500 left after the loss in the next test plus the 130 reward shown.
        Assert.Equal(1630, PlayerData.Gold);
        Assert.Equal(2, PlayerData.Instance.highestLevelCareer);
        Assert.Equal(2, PlayerData.Instance.missionLevel);
        // One frame is run before the mission points are read.
        Host.Frame();
        Assert.Equal(new[] { 0, 1, 2 }, Host.Find("MapPoints").GetComponentsInChildren<GetMissionPoint>().Select(p => p.missionId));

        Do("click GameMenu/WinMenu/Next");
        Do("wait 5");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Track2", Game.missionManager.thisMultiMission.name);
        Assert.Equal("START", Text("GameMenu/StartTimer"));
    }

    [Fact]
    public void FinishingFourthOrRunningOutOfTimeLoses()
    {
        NewGame();
        Race();
        // Each bot does three laps before the player's two, so all three finish ahead and the
        // player is fourth.
        foreach (var bot in Bots.Concat(Bots).Concat(Bots))
            Lap("Player/" + bot.name);
        Lap();
        Lap();
        Assert.True(Host.Find("GameMenu/LoseMenu").activeSelf);
        Assert.Equal(1500, PlayerData.Gold);

        Do("click GameMenu/LoseMenu/Menu");
        Do("wait 0.1");
        Do("click Canvas/ChooseGameMode/Back/SingleRide");
        Do("click " + Level(1));
        Do("click " + GoButton);
        Do("wait 0.1");
        // The lap time is lowered before Restart; the LoseMenu check after the sixteen-second wait
        // shows the single-ride time ran out.
        Game.raceController.LapTimes[0] = 1;
        Do("click GameMenu/Pause");
        Do("click GameMenu/PauseMenu/Restart");
        Do("click GameMenu/PauseMenu/Resume");
        Do("wait 16");
        Assert.True(Host.Find("GameMenu/LoseMenu").activeSelf);
        // Printed holds only the output of the last Do, the wait, so exactly one interstitial was
        // logged while the race was lost.
        Assert.Single(Regex.Matches(Printed, "interstitial"));
    }

    [Fact]
    public void RescueAndWaterPutTheCarBackAtTheLastGateFacingTheNext()
    {
        NewGame();
        Race();
        // Passing the first gate at (0,0,100), then leaving the track, makes that gate the rescue
        // point.
        Do("move Player/Jeep 0 0 100");
        Do("move Player/Jeep 30 0 20");

        Do("click GameMenu/Rescue");
        Assert.Equal(new Vector3(0, 1, 100), Car.position);
        // The car faces the next gate: from (0,1,100) to (100,0,100) the direction is (100,-1,0).
        Assert.True((Car.forward - new Vector3(100, -1, 0).normalized).magnitude < 1e-4f);

        // This move ends at the rescue point, the same place the Rescue button gave.
        Do("move Player/Jeep 50 0 50");
        Assert.Equal(new Vector3(0, 1, 100), Car.position);
    }

    [Fact]
    public void PauseStopsTimeAndTheMenusRestartOrLeave()
    {
        NewGame();
        Race();

        Do("click GameMenu/Pause");
        Assert.Equal(0, Time.timeScale);
        Do("click GameMenu/PauseMenu/Resume");
        Assert.Equal(1, Time.timeScale);
        Do("click GameMenu/Pause");
        Do("click GameMenu/PauseMenu/Menu");
        Do("wait 0.1");
        Assert.NotNull(MenuController.Instance);
    }

    [Theory]
    [InlineData("Career")]
    [InlineData("SingleRide")]
    public void RestartPutsTheCarsLeftBackOnTheirStartPointsAndCountsAgain(string mode)
    {
        NewGame();
        Race(mode);
        // Null slots are dropped and start positions taken before any car moves, so the comparison
        // after Restart uses the positions at race start.
        var cars = Game.player.Cars.Where(c => c != null).ToArray();
        var starts = cars.Select(c => c.transform.position).ToArray();
        foreach (var car in cars)
            Do("move Player/" + car.name + " 0 0 100");
        Do("wait 20");

        Do("click GameMenu/Pause");
        Do("click GameMenu/PauseMenu/Restart");
        Assert.Equal("3", Text("GameMenu/StartTimer"));
        Do("click GameMenu/PauseMenu/Resume");
        Do("wait 3");

        Assert.Equal(starts, cars.Select(c => c.transform.position));
        Assert.Equal("START", Text("GameMenu/StartTimer"));
        if (mode == "SingleRide")
            Assert.Equal("2:10", Text("GameMenu/SingleRideTimer/Display/Time"));
    }

    [Fact]
    public void TheCameraButtonSwitchesBetweenTwoChaseSettings()
    {
        NewGame();
        Race();
        var camera = Camera.main.GetComponent<RCCCarCamera>();

        Do("click GameMenu/Camera");
        // The tuples are compared exactly, so the float fields must hold these literals.
        Assert.Equal((3.4f, 3.5f, 1.85f), (camera.distance, camera.height, camera.heightOffset));
        Do("click GameMenu/Camera");
        Assert.Equal((5.4f, 3f, 2f), (camera.distance, camera.height, camera.heightOffset));
        Assert.False(Camera.main.GetComponent<CameraSmothRotation>().enabled);
    }

    [Fact]
    public void SteeringButtonsSetTheCarsControlsAndTheSelectedImage()
    {
        NewGame();
        // steeringType is set before Race, so the pause menu shows the Arrows choice as selected.
        PlayerData.steeringType = 2;
        Race();
        Do("click GameMenu/Pause");
        Assert.Equal("Selected", Find<Image>("GameMenu/PauseMenu/Steering/Arrows").sprite.name);

        Do("click GameMenu/PauseMenu/Steering/Wheel");
        Assert.All(Game.player.Cars.Where(c => c != null), c => Assert.True(c.RCC.steeringWheelControl && !c.RCC.useAccelerometerForSteer));
        Do("click GameMenu/PauseMenu/Steering/Accelerometer");
        Assert.Equal(0, PlayerData.steeringType);
        Assert.True(Game.player.playerRCC.useAccelerometerForSteer && !Game.player.playerRCC.steeringWheelControl);
        Do("quit");
        // The value is overwritten after quitting, and Restart, which keeps the save file, reads
        // it back as 0: the accelerometer choice was saved.
        PlayerData.steeringType = 2;
        Restart();
        Assert.Equal(0, PlayerData.steeringType);
    }

    [Fact]
    public void CarsPushStreetObstaclesAndFreeTriggeredOnesWhichResetOnEnable()
    {
        NewGame();
        Race();
        var barrel = Host.Find("Obstacles/Barrel");
        // The player's velocity is set before the move so that the car is moving when it reaches
        // the barrel.
        Game.player.playerRigidbody.velocity = new Vector3(0, 0, 0.3f);

        Do("move Player/Jeep 0 0 59");
        var body = barrel.GetComponent<Rigidbody>();
        Assert.False(body.isKinematic);
        Assert.Equal(30, body.mass);
        Assert.Equal(0, barrel.layer);
        Assert.Equal(0.01f, body.velocity.z, 4);

        Do("move Player/Jeep 6 0 57");
        var crate = Host.Find("Obstacles/Crate");
        Assert.False(crate.GetComponent<Rigidbody>().isKinematic);
        Assert.False(crate.GetComponents<BoxCollider>()[1].enabled);

        var obstacles = Host.Find("Obstacles");
        // The barrel is moved off, then the parent is toggled off and on; its OnEnable puts it
        // back at (0, 0.5, 60).
        barrel.transform.position = Vector3.zero;
        obstacles.SetActive(false);
        obstacles.SetActive(true);
        Assert.Equal(new Vector3(0, 0.5f, 60), barrel.transform.position);
    }

    [Fact]
    public void DirtExplosionsLooksAndWrecksDoTheirPart()
    {
        NewGame();
        Race();
        var dirt = Car.Find("Drill Dirt").GetComponent<ParticleSystem>();

        // isInDirt is set directly; after 0.6 seconds the dirt particles play, and 0.1 seconds
        // after clearing it they have stopped.
        Game.player.isInDirt = true;
        Do("wait 0.6");
        Assert.True(dirt.isPlaying);
        Game.player.isInDirt = false;
        Do("wait 0.1");
        Assert.False(dirt.isPlaying);

        Assert.True(Find<ParticleSystem>("Scenery/Explosion/Fire").isPlaying);
        Assert.NotNull(Find<MeshFilter>("Scenery/ATV").sharedMesh);
        Assert.NotNull(Car.Find("Moto Hero").GetComponent<SkinnedMeshRenderer>().sharedMaterial);
        Assert.NotNull(Host.Find("Scenery/Wreck"));
        // The wreck is removed from the scene within the fifteen-second wait.
        Do("wait 15");
        Assert.Null(Host.Find("Scenery/Wreck"));
    }

    [Fact]
    public void KeyPAndTheScreenshoterWriteScreenshotsAndMissionPointsGetIds()
    {
        NewGame();
        Race();
        // Old files are deleted first, so the Exists checks prove new ones were written; the
        // second delete is guarded by File.Exists.
        File.Delete("1.jpg");
        if (File.Exists("Assets/Screenshot.jpeg")) File.Delete("Assets/Screenshot.jpeg");

        Do("key P");
        Assert.True(File.Exists("1.jpg"));
        Find<Screenshoter>("Scenery/Screenshoter").Screenshot();
        Assert.True(File.Exists("Assets/Screenshot.jpeg"));

        var points = Host.Find("MissionPoints").GetComponentsInChildren<GetMissionPoint>();
        var ids = points.Select(p => p.missionId).ToList();
        Do("click GameMenu/Pause");
        // Six restarts collect new ids from the same points; every id must be 0 or 1, and 1 must
        // appear at least once.
        for (int i = 0; i < 6; i++)
        {
            Do("click GameMenu/PauseMenu/Restart");
            ids.AddRange(points.Select(p => p.missionId));
        }
        Assert.All(ids, id => Assert.InRange(id, 0, 1));
        Assert.Contains(1, ids);
    }
}
