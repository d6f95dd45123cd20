// Stand-in for the Unity engine's value types and static services (vectors, colours, random
// numbers, time, input, screen, application, device): only the members the game's scripts call,
// plus the fields through which the host program sets a frame's touches, tilt and keys.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>A seed starts the same sequence again.</summary>
        public static int seed
        {
            set { generator = new System.Random(value); }
        }

        public static float value
        {
            // NextDouble never returns 1, whereas Unity's Random.value can also return 1.0.
            get { return (float)generator.NextDouble(); }
        }

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>Set by the host: the touches of the next frame, tilt and the keys pressed.</summary>
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 acceleration;

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // This is true for as long as the host keeps the key in keysDown, whereas Unity
            // returns true only in the frame the key was pressed.
            return keysDown.Contains(key);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed starting sizes; Unity reports the size of the real screen.
        /// </summary>
        public static int width = 480;
        public static int height = 800;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static int targetFrameRate;

        /// <summary>Set by Quit, read by the host, which then stops.</summary>
        public static bool hasQuit { get; internal set; }

        public static bool isEditor
        {
            // Unity returns true when running inside the Editor; this stub always returns false.
            get { return false; }
        }

        public static void OpenURL(string url)
        {
            // This only prints the address; Unity hands it to the system to open.
            Console.WriteLine("URL opened: " + url);
        }

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // This returns the machine name, not an identifier unique to the device as in Unity.
            get { return Environment.MachineName; }
        }
    }
}
