// Stand-in for Unity's Application, Debug, PlayerPrefs, Resources, Profiler, Camera and the script
// attributes. There is no browser, store or renderer here: OpenURL and CaptureScreenshot say what they would do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public const string productName = "OffroadRacing";

        /** A folder under the user's local data folder, named for the product, created on use. */
        public static string persistentDataPath
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string bundleIdentifier { get; set; } = "";

        /** Sends OnApplicationQuit to every behaviour and ends the host. */
        public static void Quit() => Engine.Quit();

        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);

        /** No renderer: the file is written with no picture in it. */
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, new byte[0]);
            Console.WriteLine("[screenshot] " + filename);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed at true here; in Unity it is true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Console.WriteLine("[exception] " + e);
        /** Pauses the editor; there is no editor here. */
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values => values ?? (values = File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>());

        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : defaultValue;

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Resources
    {
        /** The files of a Resources/<path> folder beside the program. */
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only AudioClip loads, and only from .wav files; every other type gives an empty
            // array, whereas Unity's LoadAll returns assets of any type.
            if (!Directory.Exists(dir) || typeof(T) != typeof(AudioClip)) return new T[0];
            return Directory.GetFiles(dir, "*.wav").OrderBy(f => f).Select(f => (T)(Object)AudioClip.FromWav(f)).ToArray();
        }
    }

    public class Camera : Behaviour
    {
        /** The enabled camera tagged "MainCamera". */
        public static Camera main => (Camera)Object.FindObjectsOfTypeAll(typeof(Camera))
            .FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).gameObject.activeInHierarchy && ((Camera)c).CompareTag("MainCamera"));
    }

    public class TextAsset : Object { }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class CreateAssetMenu : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }
    }
}
