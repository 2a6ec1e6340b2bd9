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

    /// <summary>Boots the title scene and runs until the tables are loaded.</summary>
    public static void Boot(string saveFolder = null)
    {
        Program.Boot(saveFolder ?? NewSaveFolder());
        Engine.Frames(3);
    }

    public static void Click(string path) => Program.Click(Program.Find(path));

    public static JObject Save => PlayerSaveManager.Instance.GameData;
}
