/*
 * Stand-in for UnityEngine's static services that the game's scripts call: time, input, screen and
 * camera, application, PlayerPrefs kept in a file, Resources as the scene registers them, logging,
 * random numbers, the device id, and WWW as a plain HTTP GET. Not Unity: only the members the
 * scripts use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at a thirtieth of a second, where Unity gives each frame's measured length.
        /// </summary>
        public static float deltaTime { get { return 1 / 30f; } }
        internal static float time;
        /// <summary>
        /// Returns the stepped game time, not real elapsed time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Input
    {
        internal static KeyCode? key;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode code) { return key == code; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 480;
        public static int height { get; private set; } = 800;
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { Screen.width = width; Screen.height = height; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        /// <summary>
        /// Picks the first active, enabled camera among all objects; Unity picks the enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Player.objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled); } }

        float pixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3((p.x - Screen.width / 2f) / pixelsPerUnit, (p.y - Screen.height / 2f) / pixelsPerUnit, p.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(Screen.width / 2f + d.x * pixelsPerUnit, Screen.height / 2f + d.y * pixelsPerUnit, d.z);
        }
    }

    public static class Application
    {
        internal static bool isQuitting;
        public static string bundleIdentifier { get { return "com.example.blockpuzzle"; } }
        public static string productName { get { return "Block Puzzle"; } }

        // The data folder comes from the GAME_DATA setting.
        public static string persistentDataPath
        {
            get
            {
                var path = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Prints the address where Unity opens it in the browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
        /// <summary>
        /// Only sets isQuitting, where Unity ends the application.
        /// </summary>
        public static void Quit() { isQuitting = true; }
    }

    // Kept as JSON in PlayerPrefs.json in the data folder, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> all
        {
            get { return prefs ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>(); }
        }

        public static string GetString(string key, string defaultValue = "") { return all.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return all.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static void SetString(string key, string value)
        {
            all[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    public static class Resources
    {
        static List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        // The scene registers its prefabs and sprites; a registered GameObject leaves the scene.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) g.inScene = false;
            assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static Object Load(string path) { return assets.FirstOrDefault(a => a.Key == path).Value; }
        public static T[] LoadAll<T>(string path) { return assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        /// <summary>
        /// The context object is dropped; Unity uses it to highlight the object in the editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { LogWarning(message); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class SystemInfo
    {
        // A GUID kept in the data folder, so each data folder is one device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
        }
    }

    // Done when constructed: file:/// addresses read the file, others are fetched with HttpClient,
    // which follows the usual http_proxy setting.
    public class WWW
    {
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        byte[] bytes = new byte[0];

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring(7));
                else
                {
                    var response = client.GetAsync(url).Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }

        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return new Texture2D(bytes); } }
        public static string EscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlEncode(s, e); }
    }
}
