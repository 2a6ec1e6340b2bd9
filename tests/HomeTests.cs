/*
 * Checks on the home hub, each on a fresh boot through Play.Home, which clicks start and waits 1.5
 * s. The tests cover the hub's starting state, stick and button movement, the interact button that
 * cycles the difficulty object, the difficulty kept across two boots on one save folder, the pause
 * screen and its exits, and the walk-in transition to the dungeon. Controls are found by path
 * under the battle HUD, and results are read back from HUD texts, scene names and the GameManager
 * and BattleManagers singletons.
 */
using Cinemachine;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests
{
    const string Hud = "UICanvas/BattleUI/";

    [Fact]
    public void TheHubShowsThePlayerAtStartItsCountsAndTheCameraOnIt()
    {
        Play.Home();

        Assert.Equal("home", SceneManager.GetActiveScene().name);
        // Compared as Vector2 so that a z difference between the marker and the player does not
        // matter.
        Assert.Equal((Vector2)Program.Find("Home/start").transform.position, (Vector2)Play.PlayerAt);
        Assert.Equal("60/60", Play.Text(Hud + "hp"));
        Assert.Equal("100/100", Play.Text(Hud + "mp"));
        Assert.Equal(("0", "1", "0"), (Play.Text(Hud + "money"), Play.Text(Hud + "boom"), Play.Text(Hud + "key")));
        // Assert.Same checks that the virtual camera follows the player's own transform, not just
        // one at the same spot.
        Assert.Same(Play.Player._transform, Program.Find("CM vcam1").GetComponent<CinemachineVirtualCamera>().Follow);
    }

    [Fact]
    public void TheStickRunsJumpsDropThroughAndDash()
    {
        Play.Home();
        Play.Stick(Hud + "Keypad1", 1, 0);
        Engine.Seconds(0.5f);
        Play.Release(Hud + "Keypad1");
        // Half a second of walking right ends between x 2 and 3.1.
        Assert.InRange(Play.PlayerAt.x, 2, 3.1f);

        Play.Press(Hud + "jumpBut");
        Engine.Seconds(0.3f);
        Play.Release(Hud + "jumpBut");
        Assert.True(Play.PlayerAt.y > 1.5f);
        Engine.Seconds(1);
        // This overload compares to 3 decimal places, so the landed height may differ from 0 by a
        // rounding error.
        Assert.Equal(0, Play.PlayerAt.y, 3);

        // Prop 1007 allows a jump in mid-air. A second tap 0.4 s into the jump lifts the player
        // above its falling height and shows the NovaBlue effect.
        PropManager.Instance.addProp(1007, false);
        Play.Tap(Hud + "jumpBut");
        Engine.Seconds(0.4f);
        float falling = Play.PlayerAt.y;
        Play.Tap(Hud + "jumpBut");
        Engine.Seconds(0.1f);
        Assert.True(Play.PlayerAt.y > falling);
        Assert.NotNull(GameObject.Find("NovaBlue"));

        // Dropped at (6, 4.5), the player lands on a ledge at height 2.75. Holding the stick down
        // for a second drops it through to the floor at 0.
        BattleManagers.Instance.playerPos(new Vector2(6, 4.5f));
        Engine.Seconds(1);
        Assert.Equal(2.75f, Play.PlayerAt.y, 3);
        Play.Stick(Hud + "Keypad1", 0, -1);
        Engine.Seconds(1);
        Play.Release(Hud + "Keypad1");
        Assert.Equal(0, Play.PlayerAt.y, 3);

        Play.Stick(Hud + "Keypad1", -1, 0);
        // Two frames of holding left turn the player to face left before the dash.
        Engine.Frames(2);
        float x = Play.PlayerAt.x;
        Play.Tap(Hud + "sprintBut");
        Play.Release(Hud + "Keypad1");
        Engine.Seconds(0.25f);
        Assert.Equal(PlayerState.sprint, Play.Player.PlayerState);
        // The dash carries the player 4 to 6 units left within 0.25 s, although the stick was
        // already released.
        Assert.InRange(x - Play.PlayerAt.x, 4, 6);
        Engine.Seconds(0.5f);
        Assert.Equal(PlayerState.normal, Play.Player.PlayerState);
        float stopped = Play.PlayerAt.x;
        Engine.Seconds(0.2f);
        // Once the dash is over, the player stays put; no leftover speed moves it over the next
        // 0.2 s.
        Assert.Equal(stopped, Play.PlayerAt.x);
    }

    /// <summary>From the hub's start, walks left onto the difficulty object.</summary>
    static void WalkToTheDifficulty()
    {
        // From the start, 0.7 s of walking left puts the player on the difficulty object; the
        // extra frame lets the interact button appear.
        Play.Stick(Hud + "Keypad1", -1, 0);
        Engine.Seconds(0.7f);
        Play.Release(Hud + "Keypad1");
        Engine.Frame();
    }

    [Fact]
    public void TheInteractButtonStepsTheDifficultyAroundItsSixSettings()
    {
        Play.Home();
        // The interact button cannot be found before the player stands on the object.
        Assert.Null(GameObject.Find(Hud + "KeyEBut"));
        WalkToTheDifficulty();

        // Five taps step the default difficulty 1 through 2, 3, 4 and 5 and wrap it to 0; the
        // sixth tap shows 1 again, so the values run from 0 to 5.
        for (int i = 2; i <= 6; i++) Play.Tap(Hud + "KeyEBut");
        Assert.Equal(0, GameManager.Instance.difficultynum);
        Assert.Equal("0", Program.Find("GamePattern/num").GetComponent<SpriteRenderer>().sprite.name);
        Play.Tap(Hud + "KeyEBut");
        Assert.Equal("1", Program.Find("GamePattern/num").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheDifficultyIsKeptInTheSaveForTheNextLaunch()
    {
        // Both boots use this one folder, so the second boot reads what the first one saved.
        var folder = Play.NewSaveFolder();
        Play.Home(folder);
        Assert.Equal(1, GameManager.Instance.difficultynum);
        WalkToTheDifficulty();
        Play.Tap(Hud + "KeyEBut");
        // Two taps step the default 1 to 3, and the next boot starts with 3 and shows the matching
        // sprite.
        Play.Tap(Hud + "KeyEBut");

        Play.Home(folder);
        Assert.Equal(3, GameManager.Instance.difficultynum);
        Assert.Equal("3", Program.Find("GamePattern/num").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ThePauseScreenShowsStatsAndItemsAndLeadsToSettingsOrTheTitle()
    {
        Play.Home();
        // Escape is held for one frame and then let go; this opens the pause screen and sets the
        // pause counter to 0.
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Engine.SetKey(KeyCode.Escape, false);
        Assert.Equal(0, GameManager._IsPauseSize);
        Assert.Equal("红心6", Play.Text("UICanvas/PlayerDataUI/stats/hp"));
        Assert.Equal("攻速6", Play.Text("UICanvas/PlayerDataUI/stats/atkspeed"));
        // The extra frame comes before clicking the item entry 1000, whose name then shows in
        // propName.
        Engine.Frame();
        Play.Click("UICanvas/PlayerDataUI/Content/1000");
        Assert.Equal("初始衬衣", Play.Text("UICanvas/PlayerDataUI/propName"));

        float x = Play.PlayerAt.x;
        Play.Stick(Hud + "Keypad1", 1, 0);
        Engine.Seconds(0.3f);
        // While paused, holding the stick does not move the player.
        Assert.Equal(x, Play.PlayerAt.x);
        Play.Release(Hud + "Keypad1");

        Engine.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Engine.SetKey(KeyCode.Escape, false);
        Assert.Null(GameObject.Find("UICanvas/PlayerDataUI"));
        // A second Escape closes the screen and brings the counter back to 1.
        Assert.Equal(1, GameManager._IsPauseSize);

        Play.Click(Hud + "playerDataBut");
        Play.Click("UICanvas/PlayerDataUI/GameSet");
        Assert.NotNull(GameObject.Find("UICanvas/UInode/GameSetingUI"));
        // Opening settings from the pause screen keeps the game paused; quitting settings resumes
        // it.
        Assert.Equal(0, GameManager._IsPauseSize);
        Play.Click("UICanvas/UInode/GameSetingUI/quit");
        Assert.Equal(1, GameManager._IsPauseSize);

        Play.Click(Hud + "playerDataBut");
        Engine.Frame();
        Play.Click("UICanvas/PlayerDataUI/quitMainScene");
        Engine.Frame();
        // The title button loads the main scene. Starting again from there returns to home with
        // the background music playing.
        Assert.Equal("main", SceneManager.GetActiveScene().name);

        Engine.Frame();
        Play.Click("UICanvas/GameStart/gameStart");
        Engine.Seconds(1.5f);
        Assert.Equal("home", SceneManager.GetActiveScene().name);
        Assert.True(Program.Find("MusicManager/bgm").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void WalkingIntoStartGameFadesIntoTheDungeon()
    {
        Play.Home();
        // Three seconds of walking right from the start reaches StartGame, which loads the game
        // scene.
        Play.Stick(Hud + "Keypad1", 1, 0);
        Engine.Seconds(3);
        Assert.Equal("game", SceneManager.GetActiveScene().name);
    }
}
