using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class EndlessTests
{
    const string Hud = "UICanvas/BattleUI/";
    static BattleManagers Battle => BattleManagers.Instance;
    static MapManager Map => LevelManager.Instance.map;
    static List<Role> Enemies => Battle._roles.Values.Where(r => r._attribute.roleSide == RoleSide.enemy && r.PlayerState != PlayerState.end).ToList();

    /// <summary>Runs frames until the number of live enemies reaches n (at most 20 s), and reads the HUD clock then.</summary>
    static string ClockWhenEnemies(int n)
    {
        for (int i = 0; i < 1200 && Enemies.Count < n; i++) Engine.Frame();
        Assert.Equal(n, Enemies.Count);
        return Play.Text(Hud + "time");
    }

    [Fact]
    public void AnEndlessRunFightsTheTimedWavesOfAreanDataInTheArena()
    {
        Program.Boot(Play.NewSaveFolder(), GamePattern.endless, 0);
        Engine.Frames(3);
        Play.Click("UICanvas/GameStart/gameStart");
        Engine.Seconds(1.5f);
        Play.Walk(1, 2.5f);
        Engine.Seconds(1);
        Assert.Equal(RoomEnum.arena, Map.GridData[0].roomType);
        Assert.Single(Map.roomList);
        Assert.Equal((Vector2)Map.Grid.GetComponent<GridMenuView>().start.transform.position - new Vector2(0, 1.5f), (Vector2)Play.PlayerAt);
        Assert.Null(GameObject.Find(Hud + "time"));

        Play.Walk(1, 0.6f);
        Assert.True(Battle.isAtk);
        Assert.Equal("00:00", Play.Text(Hud + "time"));
        Assert.Empty(Enemies);

        // Difficulty 0's arena: a walker at 1 s, a turret at 3 s, a walker at 15 s.
        var arena = GameManager.Instance.config._AreanDic.Values.Single(a => a.difficulty == 0).Areanlist;
        Assert.Equal((1, 10002, 3, 10001, 15, 10002), ((int)arena[0]["time"], (int)arena[0]["enemyid"], (int)arena[1]["time"], (int)arena[1]["enemyid"], (int)arena[2]["time"], (int)arena[2]["enemyid"]));
        Assert.Equal("00:01", ClockWhenEnemies(1));
        Assert.Equal(10002, Enemies[0]._attribute.Config.id);
        Assert.Equal("00:03", ClockWhenEnemies(2));
        Assert.Equal(10001, Enemies[1]._attribute.Config.id);
        var spawn = Map.Grid.GetComponent<GridMenuView>().enemyTagSize.transform.position;
        Assert.All(Enemies, e => Assert.InRange(e._transform.position.x, spawn.x - 7, spawn.x + 7));

        // The fight goes on as in a room: the enemies hurt the player, the player's shots hurt them.
        Engine.Seconds(2);
        Assert.True(Play.Player._attribute.Config.hp < 60);
        var walker = Enemies[0];
        int full = walker._attribute.Config.hp;
        Play.Stick(Hud + "Keypad2", walker._transform.position.x > Play.PlayerAt.x ? 1 : -1, 0);
        Engine.Seconds(0.4f);
        Play.Release(Hud + "Keypad2");
        Engine.Seconds(0.5f);
        Assert.True(walker._attribute.Config.hp < full);

        // Clearing the enemies does not end the endless fight: the clock runs on and the next one comes.
        foreach (var e in Enemies) e.Wound(1000, 1, Play.PlayerAt);
        Engine.Frame();
        Assert.True(Battle.isAtk);
        Assert.Equal("00:15", ClockWhenEnemies(1));
        Assert.Equal(10002, Enemies[0]._attribute.Config.id);
        Assert.Empty(Engine.Errors);
    }
}
