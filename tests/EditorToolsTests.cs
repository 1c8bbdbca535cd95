/*
 * These tests build a tiny scene for each editor tool with Host.Reset and the Make helpers. Each
 * calls the tool's method directly, using Make.Call for the non-public ones, and asserts on the
 * objects the tool changed. One test checks that the prefs file is emptied on disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/** The context-menu tools, each run on the objects it edits. */
public class EditorToolsTests
{
    [Fact]
    public void ChildToolsSetCheckpointIdsMoveAndWeigh()
    {
        Host.Reset();
        var track = new GameObject("Track");
        // All three gates start with index 7 and the same position. This way the result shows the
        // tools overwrote them: ids 0, 1, 2 in child order, and (1,0,0) plus the movement (0,0,2)
        // gives (1,0,2).
        var gates = Enumerable.Range(0, 3).Select(i => Make.Child(track.transform, "G" + i).AddComponent<Checkpoint>()).ToArray();
        foreach (var g in gates)
        {
            g.checkpointIndex = 7;
            g.transform.position = new Vector3(1, 0, 0);
            g.gameObject.AddComponent<Rigidbody>();
        }
        track.AddComponent<SetCheckpointsIds>().SetIds();
        var mover = track.AddComponent<MoveChildObjects>();
        mover.movement = new Vector3(0, 0, 2);
        mover.Move();
        var weight = track.AddComponent<SetRigidbodyWeight>();
        weight.weight = 30;
        // SetWeight is not public, so it is called by reflection.
        Make.Call(weight, "SetWeight");

        Assert.Equal(new[] { 0, 1, 2 }, gates.Select(g => g.checkpointIndex));
        Assert.All(gates, g => Assert.True(g.transform.position == new Vector3(1, 0, 2) && g.GetComponent<Rigidbody>().mass == 30));
    }

    [Fact]
    public void CheckPointInstallerPutsTheGateOnTheTerrainOrLeavesItWhereItWas()
    {
        Host.Reset();
        var ground = new GameObject("Ground");
        ground.tag = "Terrain";
        // The 100×1×100 box sits at the origin, so its top face is at y 0.5 and it spans x from
        // -50 to 50.
        ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        var gate = new GameObject("Gate").AddComponent<CheckPointInstaller>();
        gate.transform.position = new Vector3(3, 40, 4);
        // A gate above the box at (3,40,4) drops onto its top at y 0.5.
        gate.Set();
        Assert.True(gate.transform.position == new Vector3(3, 0.5f, 4));
        // At x 300 there is no ground under the gate, so Set leaves it where it was.
        gate.transform.position = new Vector3(300, 40, 4);
        gate.Set();
        Assert.True(gate.transform.position == new Vector3(300, 40, 4));
    }

    [Fact]
    public void TerrainChangeRemovesEveryThirdTree()
    {
        Host.Reset();
        var terrain = new GameObject("Terrain").AddComponent<TerrainChange>();
        // Seven trees sit at x 0 to 6. Removing every third one from index 0 drops 0, 3 and 6 and
        // keeps 1, 2, 4 and 5. The result is sorted because the order of the remaining trees is
        // not checked.
        var data = new TerrainData { treeInstances = Enumerable.Range(0, 7).Select(i => new TreeInstance { position = new Vector3(i, 0, 0) }).ToArray() };
        terrain.gameObject.AddComponent<TerrainCollider>().terrainData = data;
        terrain.RemoveTree();
        Assert.Equal(new[] { 1f, 2f, 4f, 5f }, data.treeInstances.Select(t => t.position.x).OrderBy(x => x));
    }

    [Fact]
    public void FindEmptyPossibleNoneListsWaypointsWithNoNext()
    {
        Host.Reset();
        var path = new GameObject("Path").AddComponent<FindEmptyPossibleNone>();
        var w = Enumerable.Range(0, 3).Select(i => Make.Child(path.transform, "W" + i).AddComponent<Waypoint>()).ToArray();
        // Only w0 gets a next node. w1 keeps its default list, and w2 gets an array holding just
        // null; both count as having no next waypoint.
        w[0].possibleNodes = new[] { w[1] };
        w[2].possibleNodes = new Waypoint[] { null };
        path.FindEmpty();
        Assert.Equal(new[] { w[1].gameObject, w[2].gameObject }, path.emptyObjects);
    }

    [Fact]
    public void MultiMissionFindsAndSwitchesItsParts()
    {
        Host.Reset();
        var mission = new GameObject("Race").AddComponent<MultiMission>();
        var parts = new[] { "BotStartPoints", "Track", "Checkpoints" }.Select(n => Make.Child(mission.transform, n).transform).ToArray();
        // Track starts inactive while the other two parts are active. So SwitchAll, which flips
        // each part, is expected to give false, true, false.
        parts[1].gameObject.SetActive(false);
        mission.FindAll();
        Assert.Equal(parts.Select(p => p.gameObject), new[] { mission.BotStartPoints, mission.Track, mission.Checkpoints });
        mission.SwitchAll();
        Assert.Equal(new[] { false, true, false }, Make.Active(parts));
    }

    [Fact]
    public void CarManagerInitsRccObjectsAndTypeFromItsName()
    {
        Host.Reset();
        var car = Make.Car("Rover");
        var chassis = Make.Child(car.transform, "Chassis");
        // The chassis is turned 90 degrees so the test can see InitRCCObjects reset its rotation.
        // The car type is taken from the GameObject's name, first "Rover" and then "Hummer".
        chassis.transform.rotation = Quaternion.Euler(0, 90, 0);
        var com = Make.Child(car.transform, "COM");
        Make.Call(car, "InitRCCObjects");
        Assert.Equal(new Object[] { chassis, com.transform }, new Object[] { car.RCC.chassis, car.RCC.COM });
        Assert.True(chassis.transform.rotation == Quaternion.identity && car.myType == CarType.Rover);
        car.name = "Hummer";
        Make.Call(car, "InitType");
        Assert.Equal(CarType.Hummer, car.myType);
    }

    [Fact]
    public void PlayerControllerInitsDefaultDataFromItsCars()
    {
        Host.Reset();
        // Make.Data registers the PlayerData singleton without waking it, and a fresh DefaultData
        // is created for the defaults to be written into.
        var data = Make.Data();
        data.DefaultCarParameters = ScriptableObject.CreateInstance<DefaultData>();
        var player = new GameObject("Player").AddComponent<PlayerController>();
        player.Cars = new[] { Make.Car("Jeep"), Make.Car("Rover") }.ToList();
        var rover = player.Cars[1];
        rover.myType = CarType.Rover;
        rover.RCC.engineTorque = 900; rover.RCC.brake = 800; rover.RCC.downForce = 70;
        Make.Call(player, "InitDefaultData");

        var cars = data.DefaultCarParameters.cars;
        // Only the first car is bought. The prices 0 and 400 are what the test expects for Jeep
        // and Rover; no price is set on the cars themselves.
        Assert.Equal(new[] { true, false }, cars.Select(c => c.bouth));
        Assert.Equal(new[] { 0, 400 }, cars.Select(c => c.price));
        var p = cars[1].StartCarParamters;
        // Rover's type casts to 1. Its starting Engine, Brake and Tires values come from the RCC's
        // engineTorque, brake and downForce.
        Assert.Equal(new[] { 1, 900, 800, 70 }, new[] { (int)cars[1].type, p.Engine, p.Brake, p.Tires });
    }

    [Fact]
    public void UpgradeParameterLinksItsObjects()
    {
        Host.Reset();
        var up = new GameObject("Engine").AddComponent<UpgradeParameter>();
        var value = Make.Child(up.transform, "Value").AddComponent<Text>();
        var button = Make.Child(up.transform, "Button").AddComponent<Button>();
        // Coin is an extra sibling placed ahead of Text under Price. The assertion checks that
        // Price ends up linked to the Text object.
        var priceBox = Make.Child(button.transform, "Price").transform;
        Make.Child(priceBox, "Coin");
        var price = Make.Child(priceBox, "Text").AddComponent<Text>();
        var increment = Make.Child(button.transform, "Increment").AddComponent<Text>();
        Make.Call(up, "LinkObject");
        Assert.Equal(new Object[] { value, price, button, increment }, new Object[] { up.value, up.Price, up.UpgradeButton, up.incremetValue });
        // Besides linking, LinkObject writes "+50" into the increment text.
        Assert.Equal("+50", increment.text);
    }

    [Fact]
    public void TestDirttriggerRevertsItsMeshToAQuad()
    {
        Host.Reset();
        var go = new GameObject("Dirt");
        go.transform.position = new Vector3(0, 0, 5);
        var filter = go.AddComponent<MeshFilter>();
        // The mesh starts empty. RevertQaud replaces it with a unit quad: triangles 0,1,2 and
        // 0,2,3, spanning (0,0,0) to (1,1,0), so the center is (0.5,0.5,0) and the size is
        // (1,1,0).
        filter.sharedMesh = new Mesh();
        go.AddComponent<TestDirttrigger>();
        Make.Call(go.GetComponent<TestDirttrigger>(), "RevertQaud");
        var mesh = filter.sharedMesh;
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
        Assert.True(mesh.bounds.center == new Vector3(0.5f, 0.5f, 0) && mesh.bounds.size == new Vector3(1, 1, 0));
        var trigger = go.GetComponent<TestDirttrigger>();
        trigger.mc = go.AddComponent<MeshCollider>();
        // After a contact facing -forward and one frame, the old mesh compares equal to null the
        // way a destroyed engine object does, and the filter holds a new mesh.
        Make.Call(trigger, "AddVertex", new ContactPoint { normal = -Vector3.forward });
        Host.Frame();
        Assert.True(mesh == null && filter.sharedMesh != null);
    }

    [Fact]
    public void MissionManagerCompletesALap()
    {
        Host.Reset();
        // The GameController is built on an inactive object and put into the private static
        // _instance by hand, so the singleton exists without its Awake running.
        var game = Make.Off("Game").AddComponent<GameController>();
        Make.Set(typeof(GameController), "_instance", game);
        game.gameMenu = game.gameObject.AddComponent<GameMenuController>();
        game.gameMenu.LapText = game.gameObject.AddComponent<Text>();
        var mm = new GameObject("Missions").AddComponent<MissionManager>();
        mm.taskController = mm.gameObject.AddComponent<TaskController>();
        mm.thisMission.checkpoints = new GameObject("Gates").transform;
        var gate = Make.Child(mm.thisMission.checkpoints, "Gate");
        gate.AddComponent<Checkpoint>();
        // Three laps are needed. Completing the first shows "LAP: 2/3" and turns the disabled gate
        // back on.
        mm.thisMission.progressToFinish = 3;
        mm.thisMultiMission = mm.gameObject.AddComponent<MultiMission>();
        mm.thisMultiMission.multiMission = new[] { mm.thisMission };
        mm.taskController.Navigator(mm.thisMission);
        gate.SetActive(false);

        mm.CompliteCurrentMission();
        Assert.Equal("LAP: 2/3", game.gameMenu.LapText.text);
        Assert.True(gate.activeSelf);
    }

    [Fact]
    public void LevelsPopupClearsThePrefs()
    {
        Host.Reset();
        // Saved prefs live in PlayerPrefs.txt under persistentDataPath. ClearData is expected to
        // leave that file empty.
        var prefs = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        PlayerPrefs.SetInt("Gold", 5);
        PlayerPrefs.Save();
        new GameObject("Levels").AddComponent<LevelsPopup>().ClearData();
        Assert.Equal("", File.ReadAllText(prefs));
    }
}
