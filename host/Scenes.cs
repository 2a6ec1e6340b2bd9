// Plays the editor's part: creates, when a scene loads, the objects that the scripts find by name,
// by type or through a static Instance, with the serialized references they use, and nothing else.
using System;
using System.Linq;
using Cinemachine;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes
{
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "main": MainScene(); break;
        }
    }

    static void MainScene()
    {
        if (GameObject.Find("GameManager") == null)
        {
            var manager = Obj("GameManager");
            manager.AddComponent<FileCtrl>();
            manager.AddComponent<GameManager>();
        }
        if (GameObject.Find("PoolBeManager") == null) Obj("PoolBeManager").AddComponent<PoolBeManager>();
        if (GameObject.Find("MusicManager") == null)
        {
            var music = Obj("MusicManager");
            var sources = Enumerable.Range(0, 10).Select(i => Obj("sound" + i, music).AddComponent<AudioSource>()).ToList();
            Set(music.AddComponent<MusicManager>(),
                ("audioMixer", new AudioMixer("MainMusicVolume", "BGMVolume", "SoundVolume")),
                ("BGmusicList", Obj("bgm", music).AddComponent<AudioSource>()),
                ("SoundList", sources));
        }
        var camera = Obj("Main Camera");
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

    /// <summary>The fade overlay; its clips' events end or carry on each fade.</summary>
    static void Fade(GameObject canvas)
    {
        var black = Obj("Black", canvas);
        var animator = black.AddComponent<Animator>();
        Set(animator, ("events", new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>
        {
            ["black1"] = new() { "playAction", "animatorEnd" },
            ["black2"] = new() { "animatorEnd" },
            ["black3"] = new() { "animatorEnd" },
        }));
        Set(black.AddComponent<BlackMenuView>(), ("ani", animator), ("animatorEnd", black.AddComponent<AnimatorEnd>()));
    }

    static GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Button ButtonObj(string name, GameObject parent) => Obj(name, parent).AddComponent<Button>();

    static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Engine.SetField(target, field, value);
        return target;
    }
}
