using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/** Plays the game through the example's scenes and commands, as a player would. */
static class Play
{
    /// <summary>
    /// Path of the Go button in the garage; tests click it to leave the garage and start the race.
    /// </summary>
    public const string GoButton = "Canvas/Garage/Back/GoButton";
    public static string SaveFile => Application.persistentDataPath + "/playerDatav0_1.dat";

    /** A first run: no save file yet, the menu loaded. */
    public static void NewGame()
    {
        Host.Reset();
        // Removing the save makes the start a first run. File.Delete does not throw when the file
        // is absent.
        File.Delete(SaveFile);
        ExampleGame.Start();
    }

    /** The game started again, with what it saved. */
    public static void Restart()
    {
        // The save file is kept, so the game loads what the previous run saved.
        Host.Reset();
        ExampleGame.Start();
    }

    /** What the scripts printed on the last command. */
    public static string Printed;

    /** Runs the action and returns what it printed; the console still shows it. */
    public static string Output(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // The real console is put back first, even if the action throws, so the captured text
            // can be echoed to it.
            Console.SetOut(console);
            console.Write(log);
        }
        return log.ToString();
    }

    /** Runs a player's command: it must be one the game can do, and no script may throw on it. */
    public static string Do(string command)
    {
        string screen = null;
        Printed = Output(() => screen = ExampleGame.Run(command));
        Assert.DoesNotContain("can't", screen);
        Assert.DoesNotContain("[exception]", Printed);
        return screen;
    }

    public static T Find<T>(string path) => Host.Find(path).GetComponent<T>();
    public static string Text(string path) => Find<Text>(path).text;
    /// <summary>
    /// Levels come in blocks of 15: level 15 is Block_1/15, level 16 is Block_2/16.
    /// </summary>
    public static string Level(int level) => "Canvas/Levels/Back/Content/Block_" + ((level - 1) / 15 + 1) + "/" + level;

    public static void ToGarage(string mode = "Career")
    {
        Do("click Canvas/ChooseGameMode/Back/" + mode);
        Do("click " + Level(1));
    }

    /** From the menu to a live race, past the countdown. */
    public static void Race(string mode = "Career")
    {
        ToGarage(mode);
        Do("click " + GoButton);
        Do("wait 5");
    }

    public static GameController Game => GameController.Instance;

    /** Drives a car through the gates in order, then over the finish. */
    public static void Lap(string car = "Player/Jeep")
    {
        // The gates must be passed in this order to count. The last one also serves as the finish.
        foreach (var gate in new[] { "0 0 100", "100 0 100", "100 0 0", "0 0 0" })
            Do("move " + car + " " + gate);
    }
}
