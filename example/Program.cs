/*
 * Drives the game from a console. Start registers the Menu and Game scene builders, loads Menu and
 * runs one frame. Main then prints the UI tree and reads one command a line until quit is
 * requested or input ends. Run splits each command into its first word and the rest, calls the
 * matching Host action and appends the screen, which Screen and Print write as an indented tree of
 * active objects.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/** The host's part: registers the scenes, loads the menu, and passes a player's commands to the game. */
public static class ExampleGame
{
    public const string Bundle = "com.evrotro.offroad.racing";

    public static void Start()
    {
        Host.RegisterScene("Menu", Scenes.BuildMenu);
        Host.RegisterScene("Game", Scenes.BuildGame);
        Application.bundleIdentifier = Bundle;
        Host.LoadScene("Menu");
        // This frame runs the Start methods of the menu's scripts, so the first printed screen
        // already shows what they set up.
        Host.Frame();
    }

    public static void Main()
    {
        Start();
        Console.Write(Screen(false));
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Console.Write(Run(line));
        }
        // Input that ends without a quit command still quits the application.
        if (!Host.QuitRequested) Application.Quit();
    }

    /** Carries out one command; says what it can't do, and prints the screen after it. */
    public static string Run(string line)
    {
        var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // arg is the trimmed line after the first word, with its inner spaces kept: "click
        // GameMenu/Pause" gives arg "GameMenu/Pause".
        var arg = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        string error = null;
        switch (words[0])
        {
            case "click":
                error = Host.Click(arg);
                if (error == null) Host.Frame();
                break;
            case "wait":
                if (Number(arg, out float seconds)) Host.Wait(seconds);
                else error = "not a number of seconds: " + arg;
                break;
            case "move":
                // The command needs at least five words: the last three are x, y and z, and the
                // words between them form the path, joined by single spaces. "move Player 10 0
                // 2.5" moves Player to (10, 0, 2.5); numbers use the invariant culture, so "2,5"
                // is rejected.
                var target = words.Length < 5 ? null : Host.Find(string.Join(" ", words.Skip(1).Take(words.Length - 4)));
                var p = new float[3];
                if (target == null || Enumerable.Range(0, 3).Any(i => !Number(words[words.Length - 3 + i], out p[i])))
                    error = "no object and position in: " + arg;
                else
                {
                    target.transform.position = new Vector3(p[0], p[1], p[2]);
                    Host.Frame();
                }
                break;
            case "key":
                // Names are matched ignoring case, and Enum.TryParse also accepts a number, so
                // "key escape" and "key 27" both press Escape.
                if (Enum.TryParse(arg, true, out KeyCode key)) Host.PressKey(key);
                else error = "no key " + arg;
                break;
            case "background":
                Host.Background();
                break;
            case "show":
                return Screen(true);
            case "quit":
                Application.Quit();
                return "bye\n";
            default:
                error = "unknown command " + words[0] + " (click, wait, move, key, background, show, quit)";
                break;
        }
        return (error == null ? "" : "can't: " + error + "\n") + Screen(false);
    }

    static bool Number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /** The active objects as a tree: the UI only, or with the world's objects and their positions. */
    public static string Screen(bool all)
    {
        var w = new StringWriter();
        // Without all, only roots whose transform is a RectTransform, the UI, are printed.
        foreach (var root in Host.Roots.Where(r => all || r.transform is RectTransform))
            Print(root, 0, w, all);
        return w.ToString();
    }

    static void Print(GameObject go, int depth, StringWriter w, bool all)
    {
        // An inactive object is left out together with all its children.
        if (!go.activeInHierarchy) return;
        var line = new string(' ', depth * 2) + go.name.TrimEnd();
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled) line += " \"" + text.text + "\"";
        var button = go.GetComponent<Button>();
        if (button != null) line += button.interactable ? " [button]" : " [button, not interactable]";
        var slider = go.GetComponent<Slider>();
        if (slider != null) line += " = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        if (all && !(go.transform is RectTransform)) line += " at " + go.transform.position;
        w.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++)
            Print(go.transform.GetChild(i).gameObject, depth + 1, w, all);
    }
}
