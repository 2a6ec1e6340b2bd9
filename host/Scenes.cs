// Plays the editor's part: creates, when a scene loads, the objects that the scripts find by name,
// by type or through a static Instance, with the serialized references they use, and nothing else.
using System;
using System.Linq;
using Cinemachine;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Build creates objects with new GameObject, one load at a time, keyed by scene name. Set fills
/// their serialized fields through Engine.SetField, so each tuple's first item must be the
/// component's field name.
/// </summary>
public static class Scenes
{
    /// <summary>The mode set on the GameManager object, as the editor would (the host's --endless).</summary>
    public static GamePattern Pattern;

    public static void Build(string scene)
    {
        // A scene name with no case here builds nothing.
        switch (scene)
        {
            case "main": MainScene(); break;
            case "home": Home(); break;
            case "game": Game(); break;
        }
    }

    static void MainScene()
    {
        // GameObject.Find sees only active objects. This guard stops a second GameManager or
        // MusicManager when one from an earlier load is still present, while the camera and canvas
        // below are made again on every load.
        if (GameObject.Find("GameManager") == null)
        {
            // The pool sits on the GameManager object too, so it lives on into every scene.
            var manager = Obj("GameManager");
            manager.AddComponent<FileCtrl>();
            manager.AddComponent<GameManager>().gamePattern = Pattern;
            manager.AddComponent<PoolBeManager>();
        }
        if (GameObject.Find("MusicManager") == null)
        {
            var music = Obj("MusicManager");
            // Ten child sources named sound0 to sound9 form the SoundList, beside a separate bgm
            // source.
            var sources = Enumerable.Range(0, 10).Select(i => Obj("sound" + i, music).AddComponent<AudioSource>()).ToList();
            Set(music.AddComponent<MusicManager>(),
                ("audioMixer", new AudioMixer("MainMusicVolume", "BGMVolume", "SoundVolume")),
                ("BGmusicList", Obj("bgm", music).AddComponent<AudioSource>()),
                ("SoundList", sources));
        }
        var camera = Obj("Main Camera");
        // The tag makes this the Camera.main that Program.Press converts points with.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Set(camera.AddComponent<CameraSetMenuView>(), ("v", Obj("Volume", camera)), ("cin", camera.AddComponent<CinemachineImpulseListener>()));

        var canvas = Obj("UICanvas");
        var menu = Obj("GameStart", canvas);
        Set(menu.AddComponent<GameStart>(),
            ("gameStart", ButtonObj("gameStart", menu)), ("make", ButtonObj("make", menu)),
            ("versions", ButtonObj("versions", menu)), ("GameQuit", ButtonObj("GameQuit", menu)),
            ("GameSet", ButtonObj("GameSet", menu)), ("ContinueGame", ButtonObj("ContinueGame", menu)));
        Obj("UInode", canvas);
        Fade(canvas);
    }

    static void Home()
    {
        Managers();
        var canvas = BattleCanvas();
        var home = Obj("Home");
        // The floor spans x -20 to 20 with its top at y 0. The walls fill x 20 to 21 on each side,
        // so their inner faces meet the floor's ends. The platform's top sits at y 2.75 on the
        // one_way layer.
        Block("floor", home, new Vector3(0, -0.5f), new Vector2(40, 1), "Default");
        Block("wallLeft", home, new Vector3(-20.5f, 5), new Vector2(1, 12), "Default");
        Block("wallRight", home, new Vector3(20.5f, 5), new Vector2(1, 12), "Default");
        Block("platform", home, new Vector3(6, 2.5f), new Vector2(4, 0.5f), "one_way");
        Set(home.AddComponent<GridMenuView>(), ("start", Obj("start", home)));
        var collider2d = Obj("collider2d");
        collider2d.AddComponent<PolygonCollider2D>().isTrigger = true;
        Set(Obj("HomeManager").AddComponent<HomeManager>(), ("Home", home), ("collider2d", collider2d));
        // With no parent, the position is in world units.
        Block("StartGame", null, new Vector3(15, 1), new Vector2(1, 2), "Goods");
        var pattern = Block("GamePattern", null, new Vector3(-4, 1), new Vector2(1, 2), "OperableFurniture");
        // MoveController2D skips triggers, so roles walk through this object.
        pattern.GetComponent<BoxCollider2D>().isTrigger = true;
        Set(pattern.AddComponent<GamePatternMenuView>(), ("num", Obj("num", pattern).AddComponent<SpriteRenderer>()));
    }

    static void Game()
    {
        Managers();
        var canvas = BattleCanvas();
        Obj("smallMap", canvas);
        Obj("hpnode", canvas);
        Obj("map");
        Obj("ExplosionForce").AddComponent<ExplosionForce>();
        Obj("LevelManager").AddComponent<LevelManager>();
    }

    /// <summary>What the home and game scenes share: the managers that live on, the cameras and the roots of roles and bullets.</summary>
    static void Managers()
    {
        // Only these two are guarded; UIManager, the cameras and the role and bullet roots are
        // created on every load.
        if (GameObject.Find("BattleManagers") == null) Obj("BattleManagers").AddComponent<BattleManagers>();
        if (GameObject.Find("PropManager") == null) Obj("PropManager").AddComponent<PropManager>();
        Obj("UIManager").AddComponent<UIManager>();
        // The camera sits at z -10, in front of the objects on the z 0 plane.
        var camera = Obj("Main Camera", null, new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();
        camera.AddComponent<CinemachineImpulseSource>();
        var vcam = Obj("CM vcam1");
        vcam.AddComponent<CinemachineVirtualCamera>();
        vcam.AddComponent<CinemachineConfiner>();
        Obj("role");
        Obj("bullet");
    }

    /// <summary>The canvas with the battle HUD and its controls, the window node and the fade.</summary>
    static GameObject BattleCanvas()
    {
        var canvas = Obj("UICanvas");
        var hud = Obj("BattleUI", canvas);
        GameObject Control(string name)
        {
            var control = Obj(name, hud);
            control.AddComponent<ButtonExtension>();
            return control;
        }
        GameObject Stick(string name, Vector3 at)
        {
            var stick = Control(name);
            // The Keypad child is made at local zero, so it sits at this stick position.
            // Program.Stick measures its pushes from there.
            stick.transform.position = at;
            Set(stick.AddComponent<SpeedKeypad>(), ("Keypad", Obj("Keypad", stick)), ("finger", Obj("finger", stick)));
            return stick;
        }
        Text Label(string name) => Obj(name, hud).AddComponent<Text>();
        var playerDataBut = Obj("playerDataBut", hud);
        playerDataBut.AddComponent<Button>();
        var time = Label("time");
        // The clock starts inactive, so Program.Find and the on-screen listing skip it until
        // something activates it.
        time.gameObject.SetActive(false);
        // Some field names differ from object names; for example, hptxt is the label called hp.
        Set(hud.AddComponent<BattleUIMenuView>(),
            ("Keypad1", Stick("Keypad1", new Vector3(-7, -3.5f))), ("Keypad2", Stick("Keypad2", new Vector3(7, -3.5f))),
            ("jumpBut", Control("jumpBut")), ("sprintBut", Control("sprintBut")), ("boomBut", Control("boomBut")),
            ("Skill2Keypad", Control("Skill2Keypad")), ("OnePropBut", Control("OnePropBut")), ("KeyEBut", Control("KeyEBut")),
            ("playerDataBut", playerDataBut), ("time", time), ("money", Label("money")), ("boom", Label("boom")), ("key", Label("key")),
            ("hptxt", Label("hp")), ("bluehptxt", Label("bluehp")), ("mptxt", Label("mp")),
            ("onePorptxt", Label("oneProp")), ("resurgencetxt", Label("resurgence")));
        Obj("UInode", canvas);
        Fade(canvas);
        return canvas;
    }

    static GameObject Block(string name, GameObject parent, Vector3 at, Vector2 size, string layer)
    {
        var block = Obj(name, parent, at);
        // The layer decides which probes see the block. MoveController2D treats Default as solid
        // and one_way as a floor only from above; Goods and OperableFurniture are in neither of
        // its masks.
        block.layer = LayerMask.NameToLayer(layer);
        block.AddComponent<BoxCollider2D>().size = size;
        return block;
    }

    /// <summary>The fade overlay; its clips' events end or carry on each fade.</summary>
    static void Fade(GameObject canvas)
    {
        var black = Obj("Black", canvas);
        var animator = black.AddComponent<Animator>();
        // Each clip name maps to the functions its animation events call, in order. black1 calls
        // playAction and then animatorEnd, while the other two call only animatorEnd.
        Set(animator, ("events", new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>
        {
            ["black1"] = new() { "playAction", "animatorEnd" },
            ["black2"] = new() { "animatorEnd" },
            ["black3"] = new() { "animatorEnd" },
        }));
        Set(black.AddComponent<BlackMenuView>(), ("ani", animator), ("animatorEnd", black.AddComponent<AnimatorEnd>()));
    }

    static GameObject Obj(string name, GameObject parent = null, Vector3 at = default)
    {
        var go = new GameObject(name);
        // worldPositionStays false followed by localPosition makes at relative to the parent, or
        // world coordinates when there is none.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = at;
        return go;
    }

    static Button ButtonObj(string name, GameObject parent) => Obj(name, parent).AddComponent<Button>();

    /// <summary>
    /// Set returns the target, so a component can be built and filled inline as another Set's
    /// value, as the animator is in Fade.
    /// </summary>
    static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Engine.SetField(target, field, value);
        return target;
    }
}
