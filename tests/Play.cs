using System;
using System.IO;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, each test with its own save folder.</summary>
static class Play
{
    public static string NewSaveFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Boots the title scene and runs until the tables are loaded; random draws start from seed (null: as a launch
    /// does). Seed 5 builds a first floor that holds every special room the tests go into.</summary>
    public static void Boot(string saveFolder = null, int? seed = 5)
    {
        Program.Boot(saveFolder ?? NewSaveFolder(), seed: seed);
        Engine.Frames(3);
    }

    public static void Click(string path) => Program.Click(Program.Find(path));

    /// <summary>Boots, clicks start and waits in the home hub.</summary>
    public static void Home(string saveFolder = null, int? seed = 5)
    {
        Boot(saveFolder, seed);
        Click("UICanvas/GameStart/gameStart");
        Engine.Seconds(1.5f);
    }

    public static PlayerManager Player => BattleManagers.Instance.player;
    public static Vector3 PlayerAt => Player._transform.position;

    public static void Press(string control) => Program.Press(Program.Find(control), Program.Find(control).transform.position);
    public static void Release(string control) => Program.Release(Program.Find(control));
    /// <summary>Presses and lifts a control within one frame.</summary>
    public static void Tap(string control)
    {
        Press(control);
        Release(control);
    }
    public static void Stick(string stick, float x, float y) => Program.Stick(Program.Find(stick), x, y);

    /// <summary>From the home hub, walks into StartGame and waits on floor 1.</summary>
    public static void Enter(string saveFolder = null, int? seed = 5)
    {
        Home(saveFolder, seed);
        Stick("UICanvas/BattleUI/Keypad1", 1, 0);
        Engine.Seconds(2.5f);
        Release("UICanvas/BattleUI/Keypad1");
        Engine.Seconds(1);
    }

    /// <summary>Holds the stick toward a side for a while.</summary>
    public static void Walk(float x, float seconds)
    {
        Stick("UICanvas/BattleUI/Keypad1", x, 0);
        Engine.Seconds(seconds);
        Release("UICanvas/BattleUI/Keypad1");
    }

    /// <summary>Goes to a room as a portal does, and waits out the fade.</summary>
    public static void GoTo(Vector2 room)
    {
        LevelManager.Instance.transferAssignRoom(room);
        Engine.Seconds(1);
    }

    public static string Text(string path) => Program.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    public static JObject Save => PlayerSaveManager.Instance.GameData;
}
