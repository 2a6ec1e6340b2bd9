// The start: builds the main scene, runs it, and takes a player's commands, one a line, from
// standard input (README.md lists them). Each command prints what it changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        var data = args.Length > 1 && args[0] == "--data" ? args[1] : Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(data);
        Boot(data, args.Contains("--endless") ? GamePattern.endless : default);
        Engine.Frames(2);
        int commands = 0;
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            commands++;
            Console.WriteLine("> " + line);
            var before = OnScreen();
            try { Run(line.Trim().Split(' ')); }
            catch (Exception e) { Console.WriteLine("  " + e.Message); }
            Changes(before, OnScreen());
        }
        if (commands == 0)
        {
            Engine.Seconds(3);
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root.transform, 0);
        }
        if (Engine.QuitRequested) Console.WriteLine("The game asked to quit.");
        return 0;
    }

    /// <summary>A fresh engine with its saves in dataPath, showing the title scene; pattern is the GameManager object's mode.</summary>
    public static void Boot(string dataPath, GamePattern pattern = default)
    {
        Engine.Reset(dataPath);
        Scenes.Pattern = pattern;
        touches.Clear();
        Engine.SceneBuilder = Scenes.Build;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("  scene " + scene.name + " loaded");
        Engine.Start("main");
    }

    static void Run(string[] c)
    {
        switch (c[0])
        {
            case "frames": Engine.Frames(int.Parse(c[1])); break;
            case "click": Click(Find(c[1])); break;
            case "toggle": Find(c[1]).GetComponent<Toggle>().isOn = c[2] == "on"; break;
            case "slider": Find(c[1]).GetComponent<Slider>().value = float.Parse(c[2], CultureInfo.InvariantCulture); break;
            case "press": Press(Find(c[1]), Find(c[1]).transform.position); break;
            case "release": Release(Find(c[1])); break;
            case "stick": Stick(Find(c[1]), float.Parse(c[2], CultureInfo.InvariantCulture), float.Parse(c[3], CultureInfo.InvariantCulture)); break;
            case "key": Engine.SetKey(Enum.Parse<KeyCode>(c[1]), c[2] == "down"); break;
            case "show": Show(Find(c[1]).transform, 0); break;
            case "scene":
                Console.WriteLine("  scene " + SceneManager.GetActiveScene().name + ": " +
                    string.Join(", ", SceneManager.GetActiveScene().GetRootGameObjects().Select(o => o.name)));
                break;
            default: Console.WriteLine("  unknown command"); break;
        }
    }

    public static void Click(GameObject target)
    {
        var button = target.GetComponent<Button>();
        if (button.isActiveAndEnabled && button.interactable) button.onClick.Invoke();
    }

    static readonly Dictionary<GameObject, PointerEventData> touches = new Dictionary<GameObject, PointerEventData>();

    /// <summary>A finger down on a control at a world point of the screen, held until Release.</summary>
    public static void Press(GameObject control, Vector2 world)
    {
        var camera = Camera.main.transform.position;
        float half = Camera.main.orthographicSize, aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
        var screen = new Vector2(((world.x - camera.x) / (2 * half * aspect) + 0.5f) * UnityEngine.Screen.width,
                                 ((world.y - camera.y) / (2 * half) + 0.5f) * UnityEngine.Screen.height);
        if (touches.TryGetValue(control, out var touch) && touch != null) touch.position = screen;
        else touches[control] = Engine.PointerDown(control, screen);
    }

    public static void Release(GameObject control)
    {
        if (touches.Remove(control, out var touch)) Engine.PointerUp(control, touch);
    }

    /// <summary>Holds a stick pushed by (x, y), in stick lengths, from its centre.</summary>
    public static void Stick(GameObject stick, float x, float y) =>
        Press(stick, stick.GetComponent<SpeedKeypad>().Keypad.transform.position + new Vector3(x, y));

    /// <summary>An active object by its path, as GameObject.Find takes it.</summary>
    public static GameObject Find(string path) => GameObject.Find(path) ?? throw new ArgumentException("no active object " + path);

    static void Show(Transform t, int depth)
    {
        var at = t.GetComponent<Rigidbody2D>() != null ? " at " + (Vector2)t.position : "";
        Console.WriteLine(new string(' ', 2 + depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (off)") + at + Describe(t.gameObject));
        foreach (Transform child in t) Show(child, depth + 1);
    }

    static string Describe(GameObject go)
    {
        var parts = new List<string>();
        if (go.GetComponent<Text>() is Text text) parts.Add("\"" + text.text + "\"");
        if (go.GetComponent<Toggle>() is Toggle toggle) parts.Add(toggle.isOn ? "on" : "off");
        if (go.GetComponent<Slider>() is Slider slider) parts.Add(slider.value.ToString(CultureInfo.InvariantCulture));
        if (go.GetComponent<Image>() is Image image && image.sprite != null) parts.Add("[" + image.sprite.name + "]");
        if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && sprite.sprite != null) parts.Add("[" + sprite.sprite.name + "]");
        return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
    }

    /// <summary>What is on screen: every active object by path, with what its UI shows.</summary>
    static Dictionary<string, string> OnScreen()
    {
        var seen = new Dictionary<string, string>();
        void Walk(Transform t, string path)
        {
            if (!t.gameObject.activeInHierarchy) return;
            seen[path] = Describe(t.gameObject);
            foreach (Transform child in t) Walk(child, path + "/" + child.name);
        }
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Walk(root.transform, root.name);
        seen["scene"] = SceneManager.GetActiveScene().name;
        return seen;
    }

    static void Changes(Dictionary<string, string> before, Dictionary<string, string> after)
    {
        static string Parent(string path) => path.Substring(0, Math.Max(0, path.LastIndexOf('/')));
        foreach (var (path, what) in after)
        {
            if (!before.TryGetValue(path, out var was))
            {
                if (!path.Contains('/') || before.ContainsKey(Parent(path))) Console.WriteLine("  + " + path + what);
            }
            else if (was != what) Console.WriteLine("  " + path + ":" + was + " ->" + what);
        }
        foreach (var path in before.Keys.Where(p => !after.ContainsKey(p)))
            if (!path.Contains('/') || after.ContainsKey(Parent(path))) Console.WriteLine("  - " + path);
    }
}
