// A plain stand-in for the Unity engine, not Unity itself: its values, its clock, input, saved
// preferences, log, the components that the game only holds or switches, and UnityEngine.UI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        /// <summary>Never overshoots the target.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var toTarget = target - current;
            var distance = MathF.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y + toTarget.z * toTarget.z);
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public enum Space { World }

    public enum KeyCode { Escape }

    public static class Time
    {
        internal static double clock;
        internal static int frameCount;
        public static float timeScale = 1;
        public static float time => (float)clock;
        public static float deltaTime { get; private set; }

        /// <summary>Scaled time: with timeScale 0 the clock and waits stand still.</summary>
        internal static void Advance(float seconds)
        {
            frameCount++;
            deltaTime = seconds * timeScale;
            clock += deltaTime;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Input
    {
        internal static HashSet<string> pending = new HashSet<string>();
        internal static HashSet<string> down = new HashSet<string>();

        /// <summary>True only in the frame the key went down.</summary>
        public static bool GetKeyDown(string name) => down.Contains(name);
        /// <summary>
        /// An unknown key name just gives false here, while Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString().ToLowerInvariant());
    }

    /// <summary>Keeps its ints in a file in the working folder.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            // Each set writes the file at once, while Unity holds prefs in memory until
            // PlayerPrefs.Save or a normal quit.
            File.WriteAllLines(FileName, prefs.Select(pref => pref.Key + "=" + pref.Value));
        }

        private static Dictionary<string, int> Read() => !File.Exists(FileName) ? new Dictionary<string, int>()
            : File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pref => pref[0], pref => int.Parse(pref[1]));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// This ends the process on the spot, so no code after the call runs; Unity finishes the
        /// frame and raises its quit events first, and ignores the call in the editor.
        /// </summary>
        public static void Quit() => Environment.Exit(0);
    }

    public static class Random
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
    }

    public class SkinnedMeshRenderer : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }
}
