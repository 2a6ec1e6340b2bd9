/*
 * Boots the title scene and checks what boot loads, how Start leads from the title through main to
 * home, and that Quit asks the engine to quit. Rows decrypts a config table and counts its JSON
 * array entries, which gives the expected size of each loaded table.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests
{
    static int Rows(string table) =>
        JArray.Parse(Encryption.OnBtnDecrypt(File.ReadAllText(GameTool.fullResName("/Config/" + table + ".json")))).Count;

    [Fact]
    public void BootLoadsTheTablesAndAppliesTheSavedVolumes()
    {
        var folder = Play.NewSaveFolder();
        Play.Boot(folder);
        Play.Save["main_music"] = -20;
        Play.Save["sound"] = -35;
        // The saved volumes must reappear on the mixer after the next boot from the same folder.
        PlayerSaveManager.Instance.saveJSON(FileType.data);

        Play.Boot(folder);

        var config = GameManager.Instance.config;
        Assert.True(GameManager.Instance.inifData);
        Assert.Equal(Rows("RoleData"), config._RoleConfigs.Count);
        Assert.Equal(Rows("EnemyData"), config._EnemyConfigs.Count);
        Assert.Equal(Rows("SkillData"), config._skillSpellConfigs.Count);
        Assert.Equal(Rows("PropData"), config._PropsConfigs.Count);
        Assert.Equal(Rows("MapData"), config.sceneDic.Count);
        Assert.Equal(Rows("AreanData"), config._AreanDic.Count);
        MusicManager.Instance.audioMixer.GetFloat("MainMusicVolume", out var main);
        MusicManager.Instance.audioMixer.GetFloat("SoundVolume", out var sound);
        Assert.Equal((-20f, -35f), (main, sound));
        Assert.Equal("black3", Object.FindObjectOfType<BlackMenuView>().GetComponent<Animator>().current);
    }

    [Fact]
    public void StartWaitsForTheTablesThenFadesIntoHome()
    {
        Program.Boot(Play.NewSaveFolder());
        Engine.Frame();
        // One frame after Program.Boot the tables are not loaded yet; the first click still
        // reaches main within a second.
        Assert.False(GameManager.Instance.inifData);
        Play.Click("UICanvas/GameStart/gameStart");
        Engine.Seconds(1);
        Assert.Equal("main", SceneManager.GetActiveScene().name);

        // The second click plays black2 and lands in home a second later.
        Play.Click("UICanvas/GameStart/gameStart");
        Assert.Equal("black2", Object.FindObjectOfType<BlackMenuView>().GetComponent<Animator>().current);
        Engine.Seconds(1);
        Assert.Equal("home", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameManager.Instance);
    }

    [Fact]
    public void QuitAsksTheApplicationToQuit()
    {
        Play.Boot();
        Play.Click("UICanvas/GameStart/GameQuit");
        Assert.True(Engine.QuitRequested);
    }
}
