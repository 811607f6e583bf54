// Stand-in for the engine's player loop, time, input, scenes and screenshots: only what src/ and a
// host call. It does no drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // The host registers its scenes here by index; each lays its scene's objects.
        public static readonly List<Action> scenes = new List<Action>();
        // The loaded scene's objects; a host takes its prefabs out, as they are assets.
        public static List<GameObject> scene { get; private set; } = new List<GameObject>();
        internal static int sceneToLoad = -1;
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(double due, MonoBehaviour target, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        static double time;

        // Plays one frame: Start on new behaviours, Update on each, due Invokes, then a pending scene load.
        public static void Frame(float seconds)
        {
            Time.deltaTime = Time.unscaledDeltaTime = seconds;
            time += seconds;
            Input.NextFrame();
            List<MonoBehaviour> behaviours = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.active && started.Add(b)))
            {
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.active && started.Contains(b)))
            {
                Call(b, "Update");
            }
            foreach (var i in invokes.Where(i => i.due <= time).ToList())
            {
                invokes.Remove(i);
                Call(i.target, i.method);
            }
            if (sceneToLoad >= 0)
            {
                scene = new List<GameObject>();
                started.Clear();
                invokes.Clear();
                int index = sceneToLoad;
                sceneToLoad = -1;
                scenes[index]();
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float seconds) => invokes.Add((time + seconds, target, method));

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // Either bound may be the larger.
        public static float Range(float a, float b) => a + (float)random.NextDouble() * (b - a);
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        // The host presses a key; it reads as down during the next frame.
        public static void Press(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public static class ScreenCapture
    {
        const int width = 320, height = 180;

        // Nothing is drawn here, so the picture is blank.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int w = width * superSize, h = height * superSize;
            using FileStream file = File.Create(filename);
            new ImageWriter().WritePng(new byte[w * h * 4], w, h, ColorComponents.RedGreenBlueAlpha, file);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is laid anew at the end of this frame; statics survive.
        public static void LoadScene(int sceneBuildIndex) => PlayerLoop.sceneToLoad = sceneBuildIndex;
    }
}
