/*
 * Builds the race scene in code: terrain and water, two tracks of gates, obstacles, mission and
 * map points, scenery, the player's cars, the camera rig, the race UI and the game controller.
 * BuildGame makes each root with Root and fills it through Child, At and BoxCollider, then wires
 * the scripts to one another by fields: the tracks become the mission manager's missions, and one
 * TaskController is shared by the controller and the manager. The last loop sets every root active
 * once all those fields are assigned.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /** Gates of a track, in order; gate 0 is the start and finish. */
    static readonly Vector3[] Gates = { new Vector3(0, 0, 0), new Vector3(0, 0, 100), new Vector3(100, 0, 100), new Vector3(100, 0, 0) };

    public static void BuildGame()
    {
        var terrain = Root("Terrain", false);
        terrain.layer = LayerMask.NameToLayer("Terrain");
        terrain.tag = "Terrain";
        // The 2000 × 2 × 2000 box is centred 1 below the object's origin, so its top face is level
        // with the origin and its bottom lies 2 below it.
        BoxCollider(terrain, new Vector3(2000, 2, 2000)).center = new Vector3(0, -1, 0);

        var water = At(Root("Water", false), 50, 0, 50);
        // With its default zero centre, the 20 × 4 × 20 box around (50, 0, 50) spans x and z from
        // 40 to 60.
        BoxCollider(water, new Vector3(20, 4, 20), true);
        water.AddComponent<LoseTrigger>();

        var tracks = Root("Tracks", false);
        var missions = new[] { Track(tracks.transform, "Track1", 0), Track(tracks.transform, "Track2", 500) };

        var waypoints = Root("Waypoints", false);
        waypoints.AddComponent<RCCAIWaypointsContainer>();

        var obstacles = Root("Obstacles", false);
        obstacles.AddComponent<ResetObstacles>();
        var barrel = At(Child(obstacles.transform, "Barrel", false), 0, 0.5f, 60);
        barrel.layer = LayerMask.NameToLayer("Street");
        BoxCollider(barrel, Vector3.one);
        var crate = At(Child(obstacles.transform, "Crate", false), 6, 0.5f, 60);
        // The crate gets a kinematic Rigidbody and two boxes: its 1 × 1 × 1 body and a 3 × 3 × 3
        // one passed true, the same flag the water and finish boxes get.
        crate.AddComponent<Rigidbody>().isKinematic = true;
        BoxCollider(crate, Vector3.one);
        BoxCollider(crate, new Vector3(3, 3, 3), true);
        crate.AddComponent<ObstacleTrigger>();

        var missionPoints = Root("MissionPoints", false);
        var randomizer = missionPoints.AddComponent<RandomizeMissionIds>();
        var mapPoints = Root("MapPoints", false);
        mapPoints.AddComponent<SuccesMissionIds>();
        // i runs from 1 to 3, giving Point1 to Point3 and MapPoint1 to MapPoint3; each map point
        // has a Marker child that carries GetMissionPointAtMap.
        for (int i = 1; i <= 3; i++)
        {
            Child(missionPoints.transform, "Point" + i, false).AddComponent<GetMissionPoint>();
            var point = Child(mapPoints.transform, "MapPoint" + i, false);
            point.AddComponent<GetMissionPoint>();
            Child(point.transform, "Marker", false).AddComponent<GetMissionPointAtMap>();
        }

        var scenery = Root("Scenery", false);
        var atv = At(Child(scenery.transform, "ATV", false), -20, 0, 30);
        atv.AddComponent<MeshFilter>();
        var random = atv.AddComponent<RandomATV>();
        random.renderers = new[] { atv.AddComponent<MeshRenderer>() };
        random.meshs = new[] { new ListMeshs { meshs = new[] { Box(Vector3.zero, Vector3.one), Box(Vector3.zero, new Vector3(2, 1, 3)) } } };
        random.materials = new[] { new ListMaterials { materials = new[] { new Material { name = "Green" }, new Material { name = "Yellow" } } } };
        var explosion = Child(scenery.transform, "Explosion", false);
        Child(explosion.transform, "Fire", false).AddComponent<ParticleSystem>();
        explosion.AddComponent<Explosion>();
        Child(scenery.transform, "Wreck", false).AddComponent<DestroyBody>();
        Child(scenery.transform, "Screenshoter", false).AddComponent<Screenshoter>();

        var playerGO = Root("Player", false);
        var player = playerGO.AddComponent<PlayerController>();
        player.Cars = BuildCars(playerGO.transform, false);

        var rig = Root("CameraRig", false);
        var cameraGO = Child(rig.transform, "Main Camera", false);
        cameraGO.tag = "MainCamera";
        cameraGO.AddComponent<Camera>();
        var carCamera = cameraGO.AddComponent<RCCCarCamera>();
        cameraGO.AddComponent<CameraSmothRotation>();

        var controllerGO = Root("GameController", false);
        var controller = controllerGO.AddComponent<GameController>();
        var menuGO = Root("GameMenu");
        var menu = controller.gameMenu = GameMenu(menuGO, controller);

        var missionManager = controller.missionManager = controllerGO.AddComponent<MissionManager>();
        missionManager.missions = missions;
        missionManager.GetMissionPointsContainer = mapPoints;
        missionManager.randomizerIds = randomizer;
        // The one TaskController is stored in both the controller and the mission manager, so both
        // work on the same checkpoint array and index.
        controller.taskController = missionManager.taskController = controllerGO.AddComponent<TaskController>();
        var race = controller.raceController = controllerGO.AddComponent<RaceController>();
        // There is one two-lap race per level, up to maxCountLevels, and the tracks alternate:
        // with two missions, race 0 uses trackId 0, race 1 uses 1 and race 2 uses 0 again. A
        // maxCountLevels of 0 gives an empty array.
        race.races = Enumerable.Range(0, PlayerData.Instance.maxCountLevels).Select(i => new Race { trackId = i % missions.Length, lapCount = 2 }).ToArray();
        race.LapTimes = new[] { 60, 75 };
        race.MaxCountBots = 3;
        controller.player = player;
        controller.carCamera = carCamera;

        // If these roots are still inactive here, each SetActive(true) wakes a root's scripts in
        // this list's order. GameController, on the last root, then wakes after every object it
        // refers to is built and wired.
        foreach (var root in new[] { terrain, water, tracks, waypoints, obstacles, missionPoints, mapPoints, scenery, playerGO, rig, menuGO, controllerGO })
            root.SetActive(true);
    }

    /** A track: gates with their triggers, the finish at gate 0, and the cars' start points past it. */
    static MultiMission Track(Transform parent, string name, float x)
    {
        var track = At(Child(parent, name, false), x, 0, 0).AddComponent<MultiMission>();
        track.BotStartPoints = Child(track, "BotStartPoints", false);
        track.Track = Child(track, "Track", false);
        track.Checkpoints = Child(track, "Checkpoints", false);
        // There is one start point per default car, four to a row: Start(i + 1) goes at x = -6 + 4
        // × (i % 4), z = 12 + 6 × (i / 4) and height 2, so i = 5 gives (-2, 2, 18). The Mission
        // below takes Start1, so at least one default car is needed or GetChild(0) throws.
        for (int i = 0; i < DefaultCars().cars.Count; i++)
            At(Child(track.BotStartPoints.transform, "Start" + (i + 1), false), -6 + 4 * (i % 4), 2, 12 + 6 * (i / 4));
        for (int i = 0; i < Gates.Length; i++)
        {
            // Gates are created in array order under Checkpoints, and each checkpointIndex equals
            // the gate's place there. TaskController collects them with GetComponentsInChildren in
            // hierarchy order, so its array index matches checkpointIndex and gate 0 comes first.
            var gate = At(Child(track.Checkpoints.transform, "Gate" + i, false), Gates[i].x, Gates[i].y, Gates[i].z);
            var sphere = gate.AddComponent<SphereCollider>();
            sphere.radius = 4;
            sphere.isTrigger = true;
            gate.AddComponent<Checkpoint>().checkpointIndex = i;
        }
        var finish = Child(track, "Finish", false);
        BoxCollider(finish, new Vector3(12, 6, 2), true);
        // The same key, for example "Track1 finish", goes both to the finish object's
        // FinishReached and to the Mission.
        var key = name + " finish";
        finish.AddComponent<FinishReached>().missionKey = key;
        track.multiMission = new[]
        {
            new Mission
            {
                // The track's only mission is a GetFinish run from Start1 to the finish object,
                // with the Checkpoints object as its gate container. Its four object lists are
                // empty rather than null.
                missionType = MissionManager.MissionType.GetFinish,
                positionStart = track.BotStartPoints.transform.GetChild(0),
                positionFinish = finish.transform,
                checkpoints = track.Checkpoints.transform,
                key = key,
                objectsToActivate = new GameObject[0],
                objectsToDeactivateStart = new GameObject[0],
                objectsToActivateFinish = new GameObject[0],
                objectsToDeactivate = new GameObject[0]
            }
        };
        return track;
    }

    /// <summary>
    /// Makes a Timer under parent with a Display child that starts hidden and holds the Time label,
    /// which is kept as timerText.
    /// </summary>
    static Timer Timer(Component parent, string name)
    {
        var timer = Child(parent, name).AddComponent<Timer>();
        timer.TimerGO = Child(timer, "Display");
        timer.TimerGO.SetActive(false);
        timer.timerText = Label(timer.TimerGO.transform, "Time");
        return timer;
    }

    /** The race's UI: countdown, timers, lap and place, pause, win and lose menus, and the in-race buttons. */
    static GameMenuController GameMenu(GameObject go, GameController controller)
    {
        var menu = go.AddComponent<GameMenuController>();
        menu.StartTimerText = Label(go.transform, "StartTimer");
        menu.StartTimerText.gameObject.SetActive(false);
        menu.InGameTimer = Timer(go.transform, "InGameTimer");
        menu.SingleRideTimer = Timer(go.transform, "SingleRideTimer");
        menu.LapText = Label(go.transform, "Lap");
        menu.PlaceText = Label(go.transform, "Place");
        menu.DirtImage = Child(go.transform, "Dirt").AddComponent<Image>();
        menu.InGamePointMessageGO = Child(go.transform, "PointMessage");
        menu.InGamePointMessageGO.SetActive(false);
        Button(go.transform, "Pause", menu.OnPauseButtonClick);
        Button(go.transform, "Camera", menu.OnCameraButtonClick);
        // Rescue and the pause menu's Restart get no click handler here; the menu keeps only the
        // Rescue object and the Restart button.
        menu.ResetPlayerButtonGO = Button(go.transform, "Rescue", null).gameObject;

        menu.PauseMenu = Child(go.transform, "PauseMenu");
        menu.PauseMenu.SetActive(false);
        Button(menu.PauseMenu.transform, "Resume", menu.OnPauseButtonClick);
        menu.RestartButton = Button(menu.PauseMenu.transform, "Restart", null);
        Button(menu.PauseMenu.transform, "Menu", menu.OnMenuButtonInPauseClick);
        var steering = Child(menu.PauseMenu.transform, "Steering").AddComponent<ChooseSteering>();
        steering.selectImage = new Sprite { name = "Selected" };
        steering.notSelectImage = new Sprite { name = "NotSelected" };
        var types = new[] { "Accelerometer", "Wheel", "Arrows" };
        // There is one button per steering type, in the order Accelerometer, Wheel, Arrows. Each
        // click passes its own type name to SetSteeringType, and each button's image lands at the
        // same index in steeringsSelectedImages.
        steering.steeringsSelectedImages = types.Select(type => Button(steering, type, () => controller.SetSteeringType(type)).image).ToArray();

        menu.WinMenu = Child(go.transform, "WinMenu");
        menu.WinMenu.SetActive(false);
        menu.GoldTextAtWinMenu = Label(menu.WinMenu.transform, "Reward");
        menu.NextMission = Button(menu.WinMenu.transform, "Next", menu.OnNextLevelButtonClick).gameObject;
        Button(menu.WinMenu.transform, "Menu", menu.OnMenuButtonInPauseClick);

        menu.LoseMenu = Child(go.transform, "LoseMenu");
        menu.LoseMenu.SetActive(false);
        Button(menu.LoseMenu.transform, "Restart", menu.OnRestarMissionButtonClick);
        Button(menu.LoseMenu.transform, "Menu", menu.OnMenuButtonInPauseClick);

        // An in-game popup: closing on Awake, it starts time again after a win or lose menu stopped it.
        var tutorialGO = Popup(go.transform, "Tutorial", true, true);
        var tutorial = tutorialGO.AddComponent<Tutorial>();
        tutorial.TutorialPanel = Back(tutorialGO).gameObject;
        Button(Back(tutorialGO), "Close", tutorial.OnCloseButtonClick);
        return menu;
    }
}
