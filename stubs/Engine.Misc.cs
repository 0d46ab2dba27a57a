// Plain stand-in for the UnityEngine game engine: time, input, screen, camera, saved prefs, the
// log, and the renderer-side components the scripts set (nothing is drawn or played).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.Now;
        public static float timeSinceLevelLoad => (float)Engine.Now;
        /// <summary>
        /// Always 1/60 s, one host frame, unlike Unity, where it is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
    }

    /// <summary>The host sets the pointer here.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButtonHeld;

        /// <summary>
        /// Only button 0 and only while the host holds it, unlike Unity, which reads the real
        /// mouse.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseButtonHeld;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>An orthographic camera.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    /// <summary>Keys kept in memory, read from PlayerPrefs.txt at first use and written there on Save().</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        internal static Dictionary<string, string> keys;

        static Dictionary<string, string> Keys => keys ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Keys.ContainsKey(key);

        public static int GetInt(string key) => Keys.TryGetValue(key, out string value) && int.TryParse(value, out int i) ? i : 0;

        public static void SetInt(string key, int value) => Keys[key] = value.ToString();

        public static void SetString(string key, string value) => Keys[key] = value;

        public static void DeleteAll() => Keys.Clear();

        /// <summary>
        /// Nothing is written on quit here, unlike Unity, which saves PlayerPrefs as the
        /// application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(file, Keys.Select(pair => pair.Key + "\t" + pair.Value));
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class ParticleSystem : Component
    {
        public int maxParticles = 1000;
    }

    public class AudioSource : Component
    {
    }
}
