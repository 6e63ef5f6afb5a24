// Stand-in for the rest of the Unity engine that the scripts call: cameras, sound, renderers, the UI,
// settings and the device. What a player would see or feel and a console can't show is printed as
// one line starting with "* ".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera current { get; internal set; }
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component { }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.GetValueOrDefault(name);
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        /// <summary>
        /// Only stores the value, whereas Unity's Animator also drives the animation from it.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always false, unlike Unity, which reports whether the device has a gyroscope.
        /// </summary>
        public static bool supportsGyroscope => false;
    }

    public static class QualitySettings
    {
        private static int level;

        /// <summary>Set by the host: the project's quality levels.</summary>
        public static string[] names = new string[0];

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
            Console.WriteLine("* quality: " + names[index]);
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Prints a line instead of vibrating the device, as Unity does.
        /// </summary>
        public static void Vibrate() => Console.WriteLine("* vibrate");
    }

    /// <summary>Kept in a small JSON file: $PLAYERPREFS, else unity3d/playerprefs.json in the user's settings folder.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "playerprefs.json");

        private static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key) => Prefs.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => Prefs[key] = value;

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    /// <summary>Its text is shown by the Text among its children.</summary>
    public class InputField : Behaviour
    {
        private string value = "";

        public string text
        {
            get => value;
            // The text goes to the first Text on this object or its active children, whereas
            // Unity's InputField uses its assigned text component.
            set => gameObject.GetComponentInChildren<Text>().text = this.value = value;
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        /// <summary>A click calls onClick only while the button is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && enabled && interactable) onClick.Invoke();
        }
    }
}
