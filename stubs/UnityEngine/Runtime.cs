// Stand-in for the rest of the Unity 4.6 engine that the game calls (UnityEngine): time, input, PlayerPrefs kept
// in a file, Resources (blank placeholder prefabs), silent audio, particles, renderers, text meshes, the debug log,
// the application (scene loading and quitting are recorded for the host: scenes are not written), the device's
// movie player (records the movie) and the platform's Social service (records what was reported; a sign-in service).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, D, S, W
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        internal static bool mouseHeld;
        private static bool mouseBefore, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key) || pressed.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so any other button reads as never pressed, where Unity
        /// reports right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (var k in pressed) if (!before.Contains(k)) down.Add(k);
            foreach (var k in held) if (!before.Contains(k)) down.Add(k);
            mouseDown = mouseHeld && !mouseBefore;
            mouseUp = !mouseHeld && mouseBefore;
        }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            pressed.Clear();
            mouseBefore = mouseHeld;
        }

        internal static void Clear()
        {
            pressed.Clear();
            held.Clear();
            down.Clear();
            before.Clear();
            mouseHeld = mouseBefore = mouseDown = mouseUp = false;
        }
    }

    public static class PlayerPrefs
    {
        private static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Open(string file)
        {
            path = file;
            values = null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : string.Empty;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>
        /// Values reach the file only through Save, whereas Unity also writes PlayerPrefs to disk
        /// when the application quits.
        /// </summary>
        public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Values)); }
    }

    public static class Resources
    {
        // The prefabs a project holds are not written: a blank placeholder named after the path, with a silent AudioSource.
        public static Object Load(string path)
        {
            // This never gives null: any path yields a new placeholder, where Unity returns null
            // for a path with no asset.
            var go = new GameObject(path) { isAsset = true };
            go.AddComponent<AudioSource>();
            return go;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled = true;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class Canvas : Behaviour { }

    public class GUISkin : Object { }

    public static class Debug
    {
        /// <summary>
        /// This is fixed to true, unlike Unity, where it is false in builds made without the
        /// development option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index)
        {
            // loadedLevel changes at once here, while Unity changes it only after the new scene
            // has loaded.
            loadedLevel = index;
            Host.LevelsRequested.Add(index);
        }

        public static void Quit() { Host.QuitRequested = true; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput }

    public enum FullScreenMovieScalingMode { AspectFit }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Host.MoviesPlayed.Add(path);
            return true;
        }
    }

    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Host.SocialReports.Add("achievement " + achievementID + " " + progress);
            if (callback != null) callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Host.SocialReports.Add("score " + board + " " + score);
            if (callback != null) callback(true);
        }
    }
}
