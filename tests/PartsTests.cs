/*
 * Make builds just the objects a test needs. It creates inactive objects, child objects, cars and
 * a PlayerData singleton, and sets or calls members that are not public through reflection.
 * PartsTests then exercises one component per test. Each test starts with Host.Reset and advances
 * time with Host.Wait or Host.Frame, so timers, coroutines and deferred destroys get to run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Template;
using Xunit;

/** Builds the few objects a test needs, as a scene would hold them. */
static class Make
{
    /// <summary>
    /// The flags include static and non-public members, so private methods and private static
    /// singleton fields can be reached.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /** A context menu item, private ones too. */
    public static void Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, All).Invoke(o, args);

    /** A field of an object, or a static one of a type. */
    public static void Set(object o, string field, object value) =>
        (o as Type ?? o.GetType()).GetField(field, All).SetValue(o is Type ? null : o, value);

    /// <summary>
    /// The object is created inactive, so components added to it are not woken until
    /// SetActive(true). This lets a test set their fields first.
    /// </summary>
    public static GameObject Off(string name) { var go = new GameObject(name); go.SetActive(false); return go; }

    public static GameObject Child(Transform parent, string name) { var go = new GameObject(name); go.transform.SetParent(parent); return go; }

    /// <summary>
    /// The RCC controller is added together with the GameObject, so it is already there when
    /// CarManager is added.
    /// </summary>
    public static CarManager Car(string name) => new GameObject(name, typeof(RCCCarControllerV2)).AddComponent<CarManager>();

    /** The PlayerData the scripts find; not awake, so it leaves the save file alone. */
    public static PlayerData Data()
    {
        var data = Off("Player Data").AddComponent<PlayerData>();
        // Writing the private static field makes PlayerData.Instance return this object.
        Set(typeof(PlayerData), "instance", data);
        return data;
    }

    /// <summary>
    /// Returns the activeSelf of each component's GameObject, so it can be compared with a bool
    /// array.
    /// </summary>
    public static bool[] Active(params Component[] cs) => cs.Select(c => c.gameObject.activeSelf).ToArray();
}

/** Parts for other code, through a short use each. */
public class PartsTests
{
    /// <summary>
    /// Counts calls to Method1, which BotAttackBehaviour is expected to send to the animator's
    /// GameObject.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public int calls;
        void Method1() => calls++;
    }

    /** A clip of 0.1 s: PCM, mono, 8000 bytes a second. */
    static void Wav(string name, int bytes = 800)
    {
        // The clips go to Resources/Sounds under the test's base directory. The names passed to
        // Sounder are these file names without ".wav".
        var dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Sounds");
        Directory.CreateDirectory(dir);
        using (var w = new BinaryWriter(File.Create(Path.Combine(dir, name + ".wav"))))
        {
            // The RIFF size is 36 plus the data: 4 bytes for "WAVE", 8+16 for the fmt chunk and 8
            // for the data header. For the default 800 bytes that gives 836.
            w.Write("RIFF".ToCharArray()); w.Write(36 + bytes); w.Write("WAVEfmt ".ToCharArray());
            // The fmt chunk is 16 bytes: format 1 (PCM), 1 channel, 8000 samples a second and 8000
            // bytes a second.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000);
            // A block align of 1 and 8 bits a sample mean one byte per sample. So 800 zero bytes
            // last 800 / 8000 = 0.1 s.
            w.Write((short)1); w.Write((short)8); w.Write("data".ToCharArray()); w.Write(bytes); w.Write(new byte[bytes]);
        }
    }

    [Fact]
    public void SounderPlaysClipsOnFreeSourcesLoopsAndStops()
    {
        Host.Reset();
        Wav("beep");
        Wav("hum");
        var go = new GameObject("Sounder", typeof(Sounder));
        var s = Sounder.Instance;
        // The Sounder's AudioSources sit on its children; the assertion below expects five.
        var src = go.GetComponentsInChildren<AudioSource>();

        s.Play("beep");
        s.Play("beep", 0.5f);
        // Two plays take the first two free sources and leave the other three idle.
        Assert.Equal(new[] { true, true, false, false, false }, src.Select(a => a.isPlaying));
        // After 0.2 s a 0.1 s clip has ended, so beep no longer plays.
        Host.Wait(0.2f);
        Assert.False(s.IsPlaying("beep"));
        s.PlayLoop("hum");
        Host.Wait(0.2f);
        s.Play("beep");
        Assert.True(s.IsPlaying("hum"));
        // Stopping hum leaves the beep that started later still playing.
        s.Stop("hum");
        Assert.False(s.IsPlaying("hum"));
        Assert.True(s.IsPlaying("beep"));
        s.PlayLoop("hum");
        s.StopAll();
        Assert.DoesNotContain(src, a => a.isPlaying);
        s.Play("beep");
        Host.Wait(0.2f);
        Assert.False(s.IsPlaying("beep"));
        // Every source is busy with a beep, yet the loop is still played and outlasts the 0.1 s
        // beeps.
        foreach (var a in src) s.Play("beep");
        s.PlayLoop("hum");
        Host.Wait(0.2f);
        Assert.True(s.IsPlaying("hum"));
        // An unknown clip name throws KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => s.Play("none"));
    }

    [Fact]
    public void TimerTicksInMinutesAndSecondsEndsAndStops()
    {
        Host.Reset();
        var timer = new GameObject("Timer").AddComponent<Timer>();
        timer.TimerGO = new GameObject("Panel");
        timer.timerText = timer.TimerGO.AddComponent<Text>();
        int ended = 0;
        timer.TimeEnd += () => ended++;

        // 61 seconds shows as "1:01". After 1.1 s it shows "1:00", and a time under a minute shows
        // seconds alone, as "1".
        timer.StartTimer(61, false);
        Assert.Equal("1:01", timer.timerText.text);
        Host.Wait(1.1f);
        Assert.Equal("1:00", timer.timerText.text);
        // A forced stop hides the panel and freezes the text at "1:00" while time goes on.
        timer.StopTimerForced();
        Host.Wait(1.1f);
        Assert.True(!timer.TimerGO.activeSelf && timer.timerText.text == "1:00");
        timer.StartTimer(1, false);
        Assert.True(timer.TimerGO.activeSelf && timer.timerText.text == "1");
        // The 1 s timer runs out: the panel hides and TimeEnd is raised once. Starting the timer
        // again shows the panel.
        Host.Wait(1.1f);
        Assert.False(timer.TimerGO.activeSelf);
        Assert.Equal(1, ended);
        timer.StartTimer(1, false);
        Assert.True(timer.TimerGO.activeSelf);
    }

    [Fact]
    public void PopupShowsClosesStopsTimeInGameAndNamesItself()
    {
        Host.Reset();
        var go = Make.Off("Pause");
        var back = Make.Child(go.transform, "Back");
        var p = go.AddComponent<Popup>();
        // GetName runs before closeOnAwake is set. Activating the object then hides Back and marks
        // the name with "[ ] ".
        p.GetName();
        p.closeOnAwake = true;
        go.SetActive(true);
        Assert.True(!back.activeSelf && go.name == "Pause [ ] ");

        p.Show();
        // Show opens Back, marks "[X] " and, while in game, stops time.
        Assert.True(back.activeSelf && Time.timeScale == 0 && go.name == "Pause [X] ");
        p.SetStatus("won");
        p.Close();
        // Close restores time 1 and adds the status set before it to the name.
        Assert.True(Time.timeScale == 1 && go.name == "Pause [ ] Status:=\"won\"");
        p.InGame = false;
        p.Show();
        // With InGame false, Show leaves time running.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TextManagerIgnoresEmptyTextAndTutorialCloses()
    {
        Host.Reset();
        var tm = new GameObject("Messages").AddComponent<TextManager>();
        var box = Make.Off("Message");
        var text = Make.Child(box.transform, "Text").AddComponent<Text>();
        // textObject is private, so it is set by reflection. An empty text leaves the box hidden.
        Make.Set(tm, "textObject", box);
        tm.ShowText("");
        Assert.False(box.activeSelf);
        tm.ShowText("Hi");
        Assert.True(box.activeSelf && text.text == "Hi");

        var tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
        tutorial.TutorialPanel = new GameObject("Panel");
        // Time is stopped first so the test can see closing the tutorial start it again.
        Time.timeScale = 0;
        tutorial.OnCloseButtonClick();
        Assert.False(tutorial.TutorialPanel.activeSelf || Time.timeScale == 0);
    }

    [Fact]
    public void StateSwitcherShowsOneMenuAndClosesTopMenu()
    {
        Host.Reset();
        var top = Make.Off("Top");
        var back = Make.Child(top.transform, "Back");
        top.AddComponent<Popup>();
        // The top menu has a Popup with a Back child. After ShowLevelsMenu that Back is expected
        // to be hidden.
        top.SetActive(true);
        var sw = new GameObject("States").AddComponent<StateSwitcher>();
        sw.topMenu = top.AddComponent<TopMenu>();
        var s = Enumerable.Range(0, 6).Select(i => new GameObject("S" + i)).ToArray();
        sw.SocialButtonsGO = s[0]; sw.StartMenuGO = s[1]; sw.LevelsMenuGO = s[2];
        sw.GarageMenuGO = s[3]; sw.UpgradesMenuGO = s[4]; sw.ScreenChooseSteeringGO = s[5];

        sw.ShowLevelsMenu();
        // Only LevelsMenuGO (S2) is shown. ShowStartMenu then shows SocialButtonsGO and
        // StartMenuGO (S0 and S1).
        Assert.Equal(new[] { false, false, true, false, false, false }, s.Select(g => g.activeSelf));
        Assert.False(back.activeSelf);
        sw.ShowStartMenu();
        Assert.Equal(new[] { true, true, false, false, false, false }, s.Select(g => g.activeSelf));
    }

    [Fact]
    public void ChooseSteeringMarksTheSavedSteeringType()
    {
        Host.Reset();
        var go = Make.Off("Steering");
        var cs = go.AddComponent<ChooseSteering>();
        cs.steeringsSelectedImages = Enumerable.Range(0, 3).Select(i => new GameObject("I" + i).AddComponent<Image>()).ToArray();
        Sprite on = cs.selectImage = new Sprite(), off = cs.notSelectImage = new Sprite();
        // With steering type 0 saved, activating the object gives image 0 the selected sprite and
        // the other two the unselected one.
        PlayerData.steeringType = 0;
        go.SetActive(true);
        Assert.Equal(new[] { on, off, off }, cs.steeringsSelectedImages.Select(i => i.sprite));
    }

    [Fact]
    public void LevelsGridPopupRespawnsLevelButtonsThatPickTheirLevel()
    {
        Host.Reset();
        var data = Make.Data();
        var menu = new GameObject("Menu").AddComponent<MenuController>();
        var grid = new GameObject("Grid").AddComponent<GridLayoutGroup>();
        // The grid starts with an "Old" child, and after respawning it holds exactly the three new
        // buttons. They are registered in the MenuController's missionButtons.
        Make.Child(grid.transform, "Old");
        var prefab = new GameObject("LevelButton").AddComponent<LevelButton>();
        prefab.btn = prefab.gameObject.AddComponent<Button>();
        prefab.img = prefab.gameObject.AddComponent<Image>();
        prefab.txt = Make.Child(prefab.transform, "Text").AddComponent<Text>();
        var popup = new GameObject("Levels").AddComponent<LevelsGridPopup>();
        popup.grid = grid;
        popup.buttonPrefab = prefab;
        popup.totalLevels = 3;

        popup.RespawnButtons();
        Assert.Equal(3, grid.transform.childCount);
        Assert.Equal(new[] { "1", "2", "3" }, menu.missionButtons.Select(b => b.txt.text));
        // A null result from Host.Click means the click went through. The button labelled 3 sets
        // missionLevel to 2, one less than its label.
        Assert.Null(Host.Click("Grid/LevelButton 3"));
        Assert.Equal(2, data.missionLevel);
    }

    [Fact]
    public void GarageMenuShowsOneCarWrappingAndTheBuyButton()
    {
        Host.Reset();
        var menu = Make.Off("Garage").AddComponent<GarageMenu>();
        var cars = menu.shopObjects = new[] { Make.Car("Jeep"), Make.Car("Rover"), Make.Car("Ford") };
        menu.UpgradeButton = new GameObject("Upgrade").AddComponent<Button>();
        menu.buyButton = new GameObject("Buy").AddComponent<Button>();
        // When the menu is activated, only the first car shows, with Buy visible and Upgrade
        // hidden.
        menu.gameObject.SetActive(true);
        Assert.Equal(new[] { true, false, false }, Make.Active(cars));
        Assert.Equal(new[] { true, false }, Make.Active(menu.buyButton, menu.UpgradeButton));
        // MoveToRight from the first car shows the third, and MoveToLeft returns to the first.
        menu.MoveToRight();
        Assert.Equal(new[] { false, false, true }, Make.Active(cars));
        menu.MoveToLeft();
        Assert.Equal(new[] { true, false, false }, Make.Active(cars));
    }

    [Fact]
    public void UpgradePanelLightsItsStages()
    {
        Host.Reset();
        var panel = new GameObject("Panel").AddComponent<UpgradePanel>();
        panel.offStages = Enumerable.Range(0, 3).Select(i => new GameObject("Off" + i)).ToArray();
        var on = panel.offStages.Select(o => Make.Child(o.transform, "On").transform).ToArray();
        panel.stageText = panel.gameObject.AddComponent<Text>();
        panel.Init();
        // SetStage(1) followed by AddStage gives stage 2. The first two "On" children light up and
        // the text reads "Stage 2/10", although only three stages exist.
        panel.SetStage(1);
        panel.AddStage();
        Assert.Equal(new[] { true, true, false }, Make.Active(on));
        Assert.Equal("Stage 2/10", panel.stageText.text);
    }

    [Fact]
    public void BotRaisesItsDestroyEventAfterDelayAndThrowBlock()
    {
        Host.Reset();
        var bot = new GameObject("Bot").AddComponent<BotEnemy>();
        Bot destroyed = null;
        bot.Destroy += b => destroyed = b;
        bot.throwBlock = true;
        // DestroyUnit is private. With throwBlock set, no event comes within 5.5 s; once it is
        // cleared, the event arrives with the bot within 5 more seconds.
        Make.Call(bot, "DestroyUnit", bot);
        Host.Wait(5.5f);
        Assert.Null(destroyed);
        bot.throwBlock = false;
        Host.Wait(5f);
        Assert.Same(bot, destroyed);
    }

    [Fact]
    public void BotAttackBehaviourMessagesTheAnimatorsObject()
    {
        Host.Reset();
        var go = new GameObject("Bot");
        var animator = go.AddComponent<Animator>();
        var receiver = go.AddComponent<Receiver>();
        var state = ScriptableObject.CreateInstance<BotAttackBehaviour>();
        // The state's OnStateEnter reaches the Receiver on the animator's object exactly once.
        state.OnStateEnter(animator, default, 0);
        Assert.Equal(1, receiver.calls);
    }

    [Fact]
    public void KostilBodyDampsVelocityJumps()
    {
        Host.Reset();
        var body = new GameObject("Body").AddComponent<Rigidbody>();
        body.gameObject.AddComponent<KostilBody>();
        // A frame runs first, with the body at rest, before any velocity is set.
        Host.Frame();
        // A jump to 0.3 is kept as it is. Larger jumps are damped: 1 leaves 0.27, which is 0.9 ×
        // 0.3, and then 5 leaves 0.2187, which is 0.81 × 0.27.
        foreach (var (set, kept) in new[] { (0.3f, 0.3f), (1f, 0.27f), (5f, 0.2187f) })
        {
            body.velocity = new Vector3(set, 0, 0);
            Host.Frame();
            Assert.Equal(kept, body.velocity.x, 4);
        }
    }

    [Fact]
    public void ObjectLimiterSpawnsSetsAndClearsBoxes()
    {
        Host.Reset();
        var spawner = new GameObject("Spawner").AddComponent<BoxSpawner>();
        spawner.prefab = new GameObject("Box");
        spawner.parentSpawn = spawner.transform;
        spawner.countMax = 5;
        // Limits of 2×2×2 give 8 grid slots. countMax 5 fills the first five.
        spawner.limits = new Vector3(2, 2, 2);
        var limiter = spawner.gameObject.AddComponent<ObjectLimiter>();
        limiter.limitedScript = spawner;

        limiter.Spawn();
        var t = spawner.transform;
        Assert.Equal(5, t.childCount);
        // The last index counts fastest, so child 2 is [0:1:0]. It sits one step up, at y 0.3.
        Assert.Equal("Box[0:1:0]", t.GetChild(2).name);
        Assert.True(t.GetChild(2).localPosition == new Vector3(0, 0.3f, 0));
        limiter.Set(2);
        // Set(2) keeps the first two boxes active and turns the other three off.
        Assert.Equal(new[] { true, true, false, false, false }, limiter.listObj.Select(o => o.activeSelf));
        limiter.Spawn(3);
        // Destroyed boxes leave only after a frame, so Spawn(3) and ClearSpawn are checked after
        // Host.Frame.
        Host.Frame();
        Assert.Equal(3, t.childCount);
        limiter.ClearSpawn();
        Host.Frame();
        Assert.Equal(0, t.childCount);
        // A countMax of -1 fills every slot: 2×2×2 = 8 boxes.
        spawner.countMax = -1;
        limiter.Spawn();
        Assert.Equal(8, t.childCount);
    }
}
