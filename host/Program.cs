// The start: builds the main scene, runs it, and takes a player's commands, one a line, from
// standard input (README.md lists them). Each command prints what it changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
        var data = Option("--data") ?? Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(data);
        Boot(data, args.Contains("--endless") ? GamePattern.endless : default, Option("--seed") is string seed ? int.Parse(seed) : null);
        Engine.Frames(2);
        int commands = 0;
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            commands++;
            Console.WriteLine("> " + line);
            var before = OnScreen();
            try { Run(line.Trim()); }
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

    /// <summary>A fresh engine with its saves in dataPath, showing the title scene; pattern is the GameManager object's mode,
    /// seed the first random state (by default one that differs per launch).</summary>
    public static void Boot(string dataPath, GamePattern pattern = default, int? seed = null)
    {
        Engine.Reset(dataPath, seed);
        Scenes.Pattern = pattern;
        touches.Clear();
        Engine.SceneBuilder = Scenes.Build;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("  scene " + scene.name + " loaded");
        Engine.Start("main");
    }

    /// <summary>A command line: the command, then a path, which may hold spaces, then any trailing values.</summary>
    public static void Run(string line)
    {
        var parts = line.Split(' ', 2);
        var rest = parts.Length > 1 ? parts[1] : "";
        var words = rest.Split(' ');
        // The path before the last n words, and those words.
        string PathBefore(int n) => string.Join(" ", words.SkipLast(n));
        string Value(int i) => words[^i];
        float Number(int i) => float.Parse(Value(i), CultureInfo.InvariantCulture);
        switch (parts[0])
        {
            case "frames": Engine.Frames(int.Parse(rest)); break;
            case "click": Click(Find(rest)); break;
            case "toggle": Find(PathBefore(1)).GetComponent<Toggle>().isOn = Value(1) == "on"; break;
            case "slider": Find(PathBefore(1)).GetComponent<Slider>().value = Number(1); break;
            case "press": Press(Find(rest), Find(rest).transform.position); break;
            case "release": Release(Find(rest)); break;
            case "stick": Stick(Find(PathBefore(2)), Number(2), Number(1)); break;
            case "key": Engine.SetKey(Enum.Parse<KeyCode>(PathBefore(1)), Value(1) == "down"); break;
            case "show": Show(Find(rest).transform, 0); break;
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

    /// <summary>An active object by its path from a root of the scene, or else as GameObject.Find takes it;
    /// a part "name[n]" is the n-th (from 1) active object of that name under the part before it.</summary>
    public static GameObject Find(string path)
    {
        Transform t = null;
        var under = Roots();
        foreach (var part in path.Split('/'))
        {
            var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
            var name = m.Success ? m.Groups[1].Value : part;
            t = under.Where(c => c.gameObject.activeInHierarchy && c.name == name).ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) - 1 : 0);
            if (t == null) break;
            under = t.Cast<Transform>();
        }
        return t?.gameObject ?? GameObject.Find(path) ?? throw new ArgumentException("no active object " + path);
    }

    static IEnumerable<Transform> Roots() => SceneManager.GetActiveScene().GetRootGameObjects().Select(o => o.transform);

    /// <summary>Active objects with the part of a path that Find takes for each: "name", or "name[n]" for the n-th of a name.</summary>
    static IEnumerable<(Transform t, string part)> Named(IEnumerable<Transform> siblings) =>
        siblings.Where(t => t.gameObject.activeInHierarchy).GroupBy(t => t.name)
            .SelectMany(g => g.Select((t, i) => (t, i == 0 ? t.name : t.name + "[" + (i + 1) + "]")));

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
            seen[path] = Describe(t.gameObject);
            foreach (var (child, part) in Named(t.Cast<Transform>())) Walk(child, path + "/" + part);
        }
        foreach (var (root, part) in Named(Roots())) Walk(root, part);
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
