// Plain stand-in for Unity's static services: Time, Debug, Random, PlayerPrefs, Resources,
// Application, SystemInfo, Input, Camera and Handheld. Nothing here reads the wall clock: time
// moves only by the steps the host passes to Engine.Frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            realtimeSinceStartup += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = realtimeSinceStartup = time = 0;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) { return random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    // Written through to a JSON file: the path is the setting STUB_PLAYERPREFS, by default
    // PlayerPrefs.json in the working directory.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("STUB_PLAYERPREFS") ?? "PlayerPrefs.json"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string Get(string key) { return Values.TryGetValue(key, out string v) ? v : null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key) { return int.Parse(Get(key) ?? "0", CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return float.Parse(Get(key) ?? "0", CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return Get(key) ?? ""; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.WriteAllText(FilePath, "{}");
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Unity loads prefabs from the project's assets; here the host registers them. A
        // registered object leaves the scene: it is an asset, woken only in its clones.
        public static void Register(string path, GameObject prefab)
        {
            prefab.isAsset = true;
            prefabs[path] = prefab;
        }

        // Any sprite path gives a blank placeholder sprite named after it.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite))
            {
                return (T)(Object)new Sprite { name = path };
            }
            return prefabs.TryGetValue(path, out GameObject go) ? go as T : null;
        }
    }

    public static class Application
    {
        public static string identifier { get; set; } = "";
    }

    // The device's id; here this machine's name.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButtonHeld;

        public static bool GetMouseButton(int button) { return mouseButtonHeld; }
    }

    // Screen units are world units.
    public class Camera
    {
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }
}
