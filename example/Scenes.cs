/*
 * Builds the menu scene's object tree in code, as a scene file would hold it. Root creates each
 * top object inactive, the helpers hang children under it and add components, fields and button
 * listeners are set, and the roots are activated only at the end, so no behaviour wakes before its
 * fields are filled. DefaultCars loads the car data from JSON once and caches it; BuildMenu and
 * BuildCars both read that one instance. Popups keep their window as child 0, which Back relies
 * on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/** The Menu and Game scenes as their scene files would hold them: objects made inactive, components
 *  added and fields set, button listeners wired as the inspector would, then activated in order. */
public static partial class Scenes
{
    /// <summary>
    /// Cached asset; null until the first DefaultCars call, then the same instance is handed to
    /// every caller.
    /// </summary>
    static DefaultData defaultData;

    /** The DefaultData asset, read from its data file beside the scripts. */
    public static DefaultData DefaultCars()
    {
        // Unity's null test on Object, so an asset that has been destroyed also counts as missing
        // and is read again.
        if (defaultData == null)
        {
            defaultData = ScriptableObject.CreateInstance<DefaultData>();
            // FromJsonOverwrite only sets the fields present in the JSON; the others keep the
            // values the new instance was created with.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DefaultData.json")), defaultData);
        }
        return defaultData;
    }

    #region Helpers
    /// <summary>
    /// Starting inactive defers Awake and OnEnable of every component added below this root until
    /// it is switched on.
    /// </summary>
    static GameObject Root(string name, bool ui = true)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The child itself stays active, so it wakes along with its root; SetParent with false keeps
    /// its local, not world, placement.
    /// </summary>
    static GameObject Child(Component parent, string name, bool ui = true)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Sets the local position and returns the same object so the call can be nested inside other
    /// helpers.
    /// </summary>
    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static Text Label(Component parent, string name, string text = "")
    {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Passing null leaves onClick with no listener; the button is still returned so its caller can
    /// store it or wire it later.
    /// </summary>
    static Button Button(Component parent, string name, UnityAction onClick)
    {
        var go = Child(parent, name);
        var button = go.AddComponent<Button>();
        button.targetGraphic = go.AddComponent<Image>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /** A popup: its first child is its back, the window that opens and closes. */
    static GameObject Popup(Component parent, string name, bool closeOnAwake, bool inGame = false)
    {
        var go = Child(parent, name);
        var popup = go.AddComponent<Popup>();
        // Name is a non-public instance field, so it is set by reflection; if no such field
        // exists, GetField gives null and SetValue throws.
        typeof(Popup).GetField("Name", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(popup, name);
        popup.InGame = inGame;
        popup.closeOnAwake = closeOnAwake;
        // Must be the popup's first child, because Back reads GetChild(0); adding any child before
        // this line would change what Back returns.
        Child(go.transform, "Back");
        return go;
    }

    static Transform Back(GameObject popup) => popup.transform.GetChild(0);

    static Mesh Box(Vector3 min, Vector3 max)
    {
        var mesh = new Mesh { name = "Box" };
        // Bits of the vertex index pick min or max per axis: bit 0 for x, bit 1 for y, bit 2 for
        // z. For example, i = 5 (binary 101) gives (max.x, min.y, max.z).
        mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)).ToArray();
        // 36 indices, which make two triangles for each of the six faces.
        mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
        mesh.RecalculateNormals();
        return mesh;
    }

    static BoxCollider BoxCollider(GameObject go, Vector3 size, bool isTrigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }
    #endregion

    /** A car for each CarType of the DefaultData asset: a box body, a "Chassis" with its collider, the RCC
     *  controller with the asset's values, dirt particles and a rider. Both scenes' cars come from here. */
    static List<CarManager> BuildCars(Transform parent, bool kinematic)
    {
        var cars = new List<CarManager>();
        // Two materials shared by every car built in this call: the body always uses the first,
        // and the rider gets both.
        var paint = new[] { new Material { name = "Red" }, new Material { name = "Blue" } };
        foreach (var data in DefaultCars().cars)
        {
            var go = Child(parent, data.type.ToString(), false);
            // A 2 by 1.5 by 4 box standing on y = 0, the same size as the chassis collider, which
            // is centred at y 0.75 below.
            go.AddComponent<MeshFilter>().sharedMesh = Box(new Vector3(-1, 0, -2), new Vector3(1, 1.5f, 2));
            go.AddComponent<MeshRenderer>().sharedMaterial = paint[0];
            var body = go.AddComponent<Rigidbody>();
            body.mass = 1000;
            // True for the garage cars, so physics does not move them.
            body.isKinematic = kinematic;
            var rcc = go.AddComponent<RCCCarControllerV2>();
            // Start parameters map across as Engine to engineTorque, Brake to brake and Tires to
            // downForce.
            rcc.engineTorque = data.StartCarParamters.Engine;
            rcc.brake = data.StartCarParamters.Brake;
            rcc.downForce = data.StartCarParamters.Tires;
            go.AddComponent<RCCCarCameraConfig>();
            var car = go.AddComponent<CarManager>();
            car.myType = data.type;
            rcc.chassis = Child(go.transform, "Chassis", false);
            BoxCollider(rcc.chassis, new Vector3(2, 1.5f, 4)).center = new Vector3(0, 0.75f, 0);
            rcc.COM = At(Child(go.transform, "COM", false), 0, 0.5f, 0).transform;
            Child(go.transform, "Drill Dirt", false).AddComponent<ParticleSystem>();
            var rider = Child(go.transform, "Moto Hero", false);
            var hero = rider.AddComponent<RandomMotoHero>();
            hero.renderers = new[] { rider.AddComponent<SkinnedMeshRenderer>() };
            hero.materials = paint;
            // Only the CarManager of each car is collected; the other parts are reached through
            // its object.
            cars.Add(car);
        }
        return cars;
    }

    public static void BuildMenu()
    {
        var playerDataGO = Root("PlayerData", false);
        var playerData = playerDataGO.AddComponent<PlayerData>();
        playerData.DefaultCarParameters = DefaultCars();

        var loadingGO = Root("Loading");
        var loading = loadingGO.AddComponent<Loading>();
        // Hidden right away, so the loading screen does not show until the Loading component turns
        // it on.
        loading.Back = Child(loading, "Back");
        loading.Back.SetActive(false);
        loading.Progress = Child(loading.Back.transform, "Progress").AddComponent<Slider>();

        var carsGO = Root("GarageCars", false);
        // Kinematic display cars; their parent is later handed to the garage as CarsParent.
        BuildCars(carsGO.transform, true);

        // Never in the activation list at the end, so LvlButton and Block stay inactive and serve
        // only as templates for the levels popup.
        var prefabs = Root("Prefabs");
        var lvlButtonGO = Child(prefabs.transform, "LvlButton");
        var lvlButton = lvlButtonGO.AddComponent<LvlButton>();
        lvlButton.btn = lvlButtonGO.AddComponent<Button>();
        lvlButton.btn.targetGraphic = lvlButtonGO.AddComponent<Image>();
        lvlButton.lvlText = Label(lvlButtonGO.transform, "Text");
        lvlButton.Opened = new Sprite { name = "Opened" };
        lvlButton.Closed = new Sprite { name = "Closed" };
        var block = Child(prefabs.transform, "Block").AddComponent<GridLayoutGroup>();

        var menuGO = Root("MenuController", false);
        var menu = menuGO.AddComponent<MenuController>();
        var canvas = Root("Canvas");

        // The only popup built with closeOnAwake false; Levels, Garage and TopMenu pass true.
        var modesGO = Popup(canvas.transform, "ChooseGameMode", false);
        menu.chooseGameModeMenu = modesGO.AddComponent<ChooseGameMode>();
        var modes = Back(modesGO);
        foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
            Button(modes, mode.ToString(), () => menu.OnGameModeButtonClick((int)mode));
        var url = Child(modes, "Links").AddComponent<URLButton>();
        Button(url, "RateUs", url.RateUs);
        Button(url, "MoreGames", url.FreeGamesBtn);
        var cheats = Child(modes, "Cheats").AddComponent<GameCheats>();
        // These three buttons get no listener here; they are only stored on the GameCheats fields.
        cheats.getGoldButton = Button(cheats, "GetGold", null);
        cheats.refillHealth = Button(cheats, "RefillHealth", null);
        cheats.clearAllData = Button(cheats, "ClearAllData", null);

        var levelsGO = Popup(canvas.transform, "Levels", true);
        var levels = menu.levelsMenu = levelsGO.AddComponent<LevelsPopup>();
        var content = Child(Back(levelsGO), "Content");
        content.AddComponent<GridLayoutGroup>();
        // The cast holds because Child, with ui left true, creates the object with a
        // RectTransform.
        levels.Levels = (RectTransform)content.transform;
        levels.Prew = Button(Back(levelsGO), "Previous", () => levels.Swipe(-1));
        levels.Forw = Button(Back(levelsGO), "Forward", () => levels.Swipe(1));
        Button(Back(levelsGO), "Quit", levels.Quit);
        levels.PrefabBtn = lvlButton;
        levels.PrefabBlock = block;
        // Copied now, while PlayerData's root is still inactive and before its Awake has run.
        levels.CountLevels = playerData.maxCountLevels;

        var garageGO = Popup(canvas.transform, "Garage", true);
        var garage = menu.garageMenu = garageGO.AddComponent<Garage>();
        garage.CarsParent = carsGO.transform;
        var previous = Button(Back(garageGO), "Previous", () => garage.Swipe(-1));
        var next = Button(Back(garageGO), "Next", () => garage.Swipe(1));
        garage.GoButton = Button(Back(garageGO), "GoButton", null);
        var goLock = Child(garage.GoButton, "Lock").AddComponent<Image>();
        Child(goLock, "Coin").AddComponent<Image>();
        Label(goLock, "Price");
        // Navigation and Go belong to the garage view; the Upgrades group, hidden just below,
        // belongs to the upgrade view.
        garage.GarageUIObjects = new List<GameObject> { previous.gameObject, next.gameObject, garage.GoButton.gameObject };
        var upgrades = Child(Back(garageGO), "Upgrades");
        upgrades.SetActive(false);
        garage.UpgradeUIObjects = new List<GameObject> { upgrades };
        // One row per Upgrade value, in the enum's declared order.
        garage.Upgrades = ((Upgrade[])Enum.GetValues(typeof(Upgrade))).Select(u => UpgradeRow(upgrades.transform, u)).ToArray();

        var topGO = Popup(canvas.transform, "TopMenu", true);
        var top = menu.topMenu = topGO.AddComponent<TopMenu>();
        // These listeners are garage methods, so the garage has to be built before the top menu.
        top.UpgradeButton = Button(Back(topGO), "Upgrade", garage.ShowUpgarades).gameObject;
        top.GarageBurtton = Button(Back(topGO), "Garage", garage.ShowGarage).gameObject;
        top.SpinButton = Button(Back(topGO), "Spin", null).gameObject;
        var earnButton = Button(Back(topGO), "Earn", null);
        var earn = earnButton.gameObject.AddComponent<EarnButton>();
        earn.reward = 100;
        earn.rewardText = Label(earnButton, "Reward");
        // Added after the EarnButton component exists, because the handler is one of its methods.
        earnButton.onClick.AddListener(earn.EarnButtonHandler);
        top.EarnButton = earnButton.gameObject;
        Button(Back(topGO), "Home", top.OnHomeButtonClick);
        // Placed on the popup root rather than under Back, so it is not inside the popup's window.
        Label(topGO.transform, "Gold").gameObject.AddComponent<OnGoldChange>();

        // Roots wake in this order: player data first, the menu controller last, after every popup
        // it points to. Prefabs is left out on purpose.
        foreach (var root in new[] { playerDataGO, loadingGO, carsGO, canvas, menuGO })
            root.SetActive(true);
    }

    /** An upgrade row laid out the way UpgradeParameter's "Link Objects" finds its parts. */
    static UpgradeParameter UpgradeRow(Transform parent, Upgrade upgrade)
    {
        var row = Child(parent, upgrade.ToString()).AddComponent<UpgradeParameter>();
        row.upgrade = upgrade;
        row.value = Label(row, "Value");
        row.UpgradeButton = Button(row, "UpgradeButton", null);
        var priceBox = Child(row.UpgradeButton, "PriceBox");
        Child(priceBox.transform, "Coin").AddComponent<Image>();
        row.Price = Label(priceBox.transform, "Price");
        // Starts with the fixed text "+50" until something else writes to it.
        row.incremetValue = Label(row.UpgradeButton, "Increment", "+50");
        return row;
    }
}
