// Stand-in for Unity's runtime statics: Time, Debug, Application, Screen, Input and KeyCode, and
// the inspector attributes the scripts carry (they change nothing here but what is serialized).
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta;
        internal static bool inFixedStep;
        internal static float time { get; private set; }
        internal static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime { get; private set; }

        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1; scaledDelta = unscaledDeltaTime = 0; }
        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
        }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the host prints them, the tests keep them.</summary>
        public static Action<string> sink = Console.WriteLine;
        public static void Log(object message) => sink(message?.ToString() ?? "Null");
        public static void LogError(object message) => sink("Error: " + message);
        public static void LogException(Exception e) => sink("Exception: " + e);
        /// <summary>
        /// Both draw nothing, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// The version is fixed here, while Unity returns the version set in the project.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; }
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts at 1920 by 1080 and changes only through SetResolution, where Unity
        /// reports the real screen or window.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// The new size shows at once, where Unity applies it at the end of the frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum KeyCode { Tab = 9, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>The host has no mouse; a touch comes as a pointer event on a control.</summary>
        public static bool GetMouseButton(int button) => false;

        internal static void Set(KeyCode key, bool press)
        {
            if (press && held.Add(key)) down.Add(key);
            if (!press && held.Remove(key)) up.Add(key);
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); EndFrame(); }
    }

    /// <summary>The project's layers, as its settings name them: Unity's own first, the game's from 8.</summary>
    public struct LayerMask
    {
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enemy", "PlayerBullet", "EnemyBullet", "Interaction", "Furniture", "OperableFurniture", "Goods",
            "Traversable", "one_way", "trap", "PlayerCollide", "PlayerNOCollide", "isTriggerEnemy",
        };
        public int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        /// <summary>
        /// Only the two-type form is here, while Unity also takes one or three types.
        /// </summary>
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
