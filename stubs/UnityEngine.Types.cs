// Stand-in for the Unity engine (not the real engine): value types, Mathf, Random, Time, Input,
// PlayerPrefs (kept in a file), Debug, Application and the other static services the game's
// scripts call. Lines that a device would show (logs, opened links, vibration) are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public override string ToString() { return "(" + x.ToString("F2", CultureInfo.InvariantCulture) + ", " + y.ToString("F2", CultureInfo.InvariantCulture) + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// This stub quaternion holds no components, so identity is an empty value, whereas Unity's
        /// identity is the rotation (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        /// <summary>
        /// This stub compares the four channels exactly, whereas Unity's Color equality is
        /// approximate and ignores tiny float differences.
        /// </summary>
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && this == c; }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public static class Mathf
    {
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        /// <summary>Returns b itself at t = 1, so a lerp that reaches its end lands on it exactly.</summary>
        public static float Lerp(float a, float b, float t) { t = Clamp01(t); return t >= 1f ? b : a + (b - a) * t; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Abs(float v) { return Math.Abs(v); }
        public static float Sign(float v) { return v >= 0f ? 1f : -1f; }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float MoveTowards(float current, float target, float maxDelta) { return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta; }
        public static int CeilToInt(float v) { return (int)Math.Ceiling(v); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so this stub never returns max itself, whereas Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale = 1f;
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }

    public enum KeyCode { None, Space, Return, Escape }

    /// <summary>Set by the host before a frame; a press lasts that one frame.</summary>
    public static class Input
    {
        static bool mouseDown;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static void PressMouseButton() { mouseDown = true; }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        internal static void EndFrame() { mouseDown = false; keysDown.Clear(); }
    }

    /// <summary>Kept in a text file, one "key, type, value" line each, so a later run sees the saved progress.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        public static void Open(string file)
        {
            path = file;
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[0]);
                values[key] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                            : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture)
                            : (object)Uri.UnescapeDataString(p[2]);
            }
        }

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" +
                (kv.Value is int i ? "i\t" + i.ToString(CultureInfo.InvariantCulture)
                : kv.Value is float f ? "f\t" + f.ToString("R", CultureInfo.InvariantCulture)
                : "s\t" + Uri.EscapeDataString((string)kv.Value))));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Output("[log] " + message); }
        public static void LogError(object message) { EngineHost.Output("[error] " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void OpenURL(string url) { EngineHost.Output("[open url] " + url); }
    }

    public static class Handheld
    {
        public static void Vibrate() { EngineHost.Output("[vibrate]"); }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub fixes the size at a portrait 1080 by 1920 and keeps it unless something
        /// assigns these fields, whereas Unity reports the real screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is rendered here, so the capture is a blank texture of the screen's size.</summary>
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }

    /// <summary>Layer names and the layer collision matrix are project settings; the host sets them.</summary>
    public static class LayerMask
    {
        public static readonly Dictionary<string, int> names = new Dictionary<string, int> { { "Default", 0 } };
        public static int NameToLayer(string name) { return names.TryGetValue(name, out int l) ? l : -1; }
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static void Reset() { ignored.Clear(); }
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
        public static bool GetIgnoreLayerCollision(int a, int b) { return ignored.Contains((a, b)); }
    }

    /// <summary>No platform service is signed in on this machine.</summary>
    public static class Social
    {
        public static readonly SocialPlatforms.Impl.LocalUser localUser = new SocialPlatforms.Impl.LocalUser();
        public static void ShowLeaderboardUI() { EngineHost.Output("[leaderboard] shown"); }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
        /// <summary>Straight lines between keys, held flat beyond the first and last.</summary>
        public float Evaluate(float t)
        {
            // A curve with no keys throws here on keys[0], whereas Unity evaluates an empty curve
            // to 0.
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t < keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser
    {
        public bool authenticated { get { return false; } }
        /// <summary>Sign-in is not available here: it always answers false.</summary>
        public void Authenticate(Action<bool> callback) { callback(false); }
    }
}
