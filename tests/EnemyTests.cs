using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    const string Hud = "UICanvas/BattleUI/";
    static MapManager Map => LevelManager.Instance.map;
    static BattleManagers Battle => BattleManagers.Instance;
    static PlayerManager Player => Play.Player;

    static Vector3 InRoom(float x, float y) => Map.Grid.transform.position + new Vector3(x, y);
    static Vector3 RoomPos(Role r) => r._transform.position - Map.Grid.transform.position;

    /// <summary>Puts an enemy into the current room as a wave does, and gives back its role.</summary>
    static Role Spawn(int id, float x, float y)
    {
        Battle.addRole(InRoom(x, y), id, null);
        Engine.Frames(2);
        return Battle._roles.Values.Last(r => r._attribute.Config.id == id);
    }

    /// <summary>Runs frames for a while, keeping where the roles stood after each.</summary>
    static List<Vector3>[] Track(float seconds, params Role[] roles)
    {
        var paths = roles.Select(r => new List<Vector3>()).ToArray();
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Frame();
            for (int k = 0; k < roles.Length; k++) paths[k].Add(RoomPos(roles[k]));
        }
        return paths;
    }

    static int Turns(List<Vector3> path)
    {
        var steps = path.Zip(path.Skip(1), (a, b) => System.Math.Sign(b.x - a.x)).Where(s => s != 0).ToList();
        return steps.Zip(steps.Skip(1), (a, b) => a != b).Count(t => t);
    }

    /// <summary>Waits until the player is hurt (true when it cost half a heart), then clears the room, waits out
    /// the hurt period and puts the player back in the middle of the floor.</summary>
    static bool HurtWithin(float seconds)
    {
        int hp = Player._attribute.Config.hp;
        for (int i = 0; i < seconds * 60 && Player._attribute.Config.hp == hp; i++) Engine.Frame();
        bool hurt = hp - Player._attribute.Config.hp == 5;
        Battle.ResetRoom();
        Engine.Seconds(1.1f);
        Battle.playerPos(InRoom(12, 2.5f));
        return hurt;
    }

    [Fact]
    public void EachEnemyMovesAsItsKindDoesAndHurtsThePlayer()
    {
        Play.Enter();
        var turret = Spawn(10001, 18, 1);
        Engine.Seconds(0.7f);
        var shot = Battle._Bullet.Values.Single(b => b._roleSide == RoleSide.enemy);
        Assert.True(Vector3.Angle(shot._targetPos, Player.position - turret.position) < 10);
        Assert.True(HurtWithin(2));

        // Walkers patrol while they do not see the player: one turns at the ends of a ledge, one at the wall.
        Battle.playerPos(InRoom(21, 2.5f));
        var onStep = Spawn(10002, 11, 7.5f);
        var onUpperFloor = Spawn(10002, 17, 12.5f);
        Engine.Seconds(0.6f);
        var paths = Track(3, onStep, onUpperFloor);
        Assert.InRange(paths[0].Min(p => p.x), 8.9f, 9.5f);
        Assert.InRange(paths[0].Max(p => p.x), 12.5f, 13.1f);
        Assert.True(Turns(paths[0]) >= 2);
        Assert.All(paths[0], p => Assert.Equal(7.5f, p.y));
        Assert.True(Turns(paths[1]) >= 1 && paths[1].Max(p => p.x) < 22.6f);
        Assert.Equal(PlayerState.idle, onStep.PlayerState);
        Battle.ResetRoom();
        Battle.playerPos(InRoom(12, 2.5f));

        // Walkers that see the player chase it and attack once it is in reach: a swipe, a shot, a swipe.
        foreach (var (id, x) in new[] { (10002, 17f), (10004, 19f), (10006, 16f) })
        {
            var walker = Spawn(id, x, 1);
            Engine.Seconds(0.8f);
            Assert.Contains(walker.PlayerState, new[] { PlayerState.zhuiji, PlayerState.atk });
            Assert.True(RoomPos(walker).x < x || id == 10004);
            Assert.True(HurtWithin(4));
            Assert.True(walker._skillShooters.ContainsKey(walker._attribute.Config.skill[0]));
        }

        // The hover enemy flies level and bombs straight down, here onto the player below it.
        var hover = Spawn(10003, 12, 7);
        var flight = Track(1, hover)[0];
        Assert.All(flight, p => Assert.Equal(7, p.y));
        Assert.NotEqual(flight[0].x, flight.Last().x);
        Assert.Equal(Vector3.down, Battle._Bullet.Values.Single(b => b._roleSide == RoleSide.enemy)._targetPos);
        Assert.True(HurtWithin(1));

        // The kamikaze rushes at the player and blows itself up.
        var kamikaze = Spawn(10005, 17, 4);
        Assert.True(HurtWithin(3));
        Assert.Equal(PlayerState.end, kamikaze.PlayerState);

        // The hopper hops toward the player and hurts it by touch.
        var hopper = Spawn(10007, 17, 1);
        Engine.Seconds(0.5f);
        var hops = Track(0.6f, hopper)[0];
        Assert.True(hops.Max(p => p.y) > 3 && hops.Last().x < 17);
        Assert.True(HurtWithin(3));

        // The bouncer hurts by touch and turns off the walls.
        Spawn(10008, 12, 1);
        Assert.True(HurtWithin(1));
        var bouncer = Spawn(10008, 12, 8);
        var bounces = Track(8, bouncer)[0];
        Assert.True(Turns(bounces) >= 1);
        Assert.All(bounces, p => Assert.InRange(p.x, 1.3f, 22.7f));
        Assert.All(bounces, p => Assert.InRange(p.y, 1f, 22.7f));
        Assert.Empty(Engine.Errors);
    }

    static RectTransform Bar => Program.Find("UICanvas/hpnode/BossHPUI/hpImg").GetComponent<RectTransform>();

    /// <summary>Runs while the player is kept alive through the boss's attacks.</summary>
    static void Survive(float seconds)
    {
        for (float t = 0; t < seconds; t += 1 / 60f)
        {
            Player._attribute.Config.hp = 60;
            Engine.Frame();
        }
    }

    /// <summary>Goes to the third floor's end room, 90003's.</summary>
    static void GoToTheThirdFloorsBossRoom()
    {
        Play.Enter();
        LevelManager.Instance.nextLayer();
        LevelManager.Instance.nextLayer();
        Play.GoTo(Map.roomList.Values.Single(r => r[0].roomType == RoomEnum.end)[0].pos);
    }

    [Fact]
    public void BossesShowTheirHPBarAndPlayTheirSkills()
    {
        Play.Enter();

        // 90001 bounces around, calls in kamikazes, and sends out a shock wave each time it loses a tenth of its HP.
        var golem = Spawn(90001, 12, 6);
        Assert.NotNull(GameObject.Find("UICanvas/hpnode/BossHPUI"));
        Assert.Equal(500, Bar.sizeDelta.x);
        Battle.playerPos(golem.position + new Vector3(2.5f, 1.5f));
        golem.Wound(49, 1, Play.PlayerAt);
        Assert.Equal(60, Player._attribute.Config.hp);
        golem.Wound(1, 1, Play.PlayerAt);
        Assert.Equal(55, Player._attribute.Config.hp);
        Assert.Equal(450, Bar.sizeDelta.x);
        Engine.Seconds(0.5f);
        Assert.Contains(Battle._roles.Values, r => r._attribute.Config.id == 10005);
        var bounce = Track(6, golem)[0];
        Assert.True(Turns(bounce) >= 1 && bounce.Max(p => p.y) - bounce.Min(p => p.y) > 3);
        Assert.Empty(Engine.Errors);
        Battle.ResetRoom();

        // 90002 stands, waits 2 s, then plays a pattern for 4 s, each time another one; the player's shots bring its bar down.
        Player._attribute.Config.hp = 60;
        Battle.playerPos(InRoom(12, 2.5f));
        var mage = Spawn(90002, 18, 1);
        Assert.Equal(500, Bar.sizeDelta.x);
        var fired = new List<(float time, int skill)>();
        int last = Battle._Bullet.Keys.DefaultIfEmpty().Max();
        for (float t = 0; t < 18; t += 1 / 60f)
        {
            Engine.Frame();
            Player._attribute.Config.hp = 60;
            foreach (var b in Battle._Bullet.Where(b => b.Key > last && b.Value._roleSide == RoleSide.enemy)) fired.Add((t, b.Value._spell._InitspellCfg.id));
            last = Battle._Bullet.Keys.DefaultIfEmpty().Max();
        }
        var cycles = fired.GroupBy(f => (int)((f.time - 1) / 6)).Select(g => (g.Min(f => f.time) % 6, g.First().skill, g.Count())).ToList();
        Assert.Equal(3, cycles.Count);
        Assert.All(cycles, c => Assert.InRange(c.Item1, 1.9f, 2.6f));
        Assert.NotEqual(cycles[0], cycles[1]);
        Assert.NotEqual(cycles[1], cycles[2]);
        Battle.playerPos(InRoom(12, 2.5f));
        Play.Stick(Hud + "Keypad2", 1, 0);
        Engine.Seconds(0.5f);
        Play.Release(Hud + "Keypad2");
        Engine.Seconds(0.5f);
        Assert.True(mage._attribute.Config.hp < 600);
        Assert.Equal(mage._attribute.Config.hp * 500 / 600f, Bar.sizeDelta.x, 0.01);
        Assert.Empty(Engine.Errors);

        // 90003's room: the fight brings the boss in; it moves to another spot every 10 s.
        GoToTheThirdFloorsBossRoom();
        Play.Walk(1, 1.5f);
        var knight = Battle._roles.Values.Single(r => r._attribute.Config.id == 90003);
        Assert.True(Battle.isAtk);
        var spots = new List<float>();
        for (int i = 0; i < 3; i++, Survive(10)) spots.Add(RoomPos(knight).x);
        Assert.All(spots, x => Assert.Contains(x, new[] { 13f, 18f, 23f }));
        Assert.NotEqual(spots[0], spots[1]);
        Assert.NotEqual(spots[1], spots[2]);

        // Its first lethal blow starts phase 2 with full HP; from its next move its fire traps burn but one.
        var traps = Map.Grid.transform.Find("Boss_90003_phase_2").Cast<Transform>().ToList();
        Assert.All(traps, t => Assert.False(t.gameObject.activeSelf));
        knight.Wound(400, 1, Play.PlayerAt);
        Assert.Equal((400, 500f), (knight._attribute.Config.hp, Bar.sizeDelta.x));
        Assert.Equal(LayerMask.NameToLayer("PlayerNOCollide"), knight._transform.gameObject.layer);
        Survive(10);
        Assert.Equal(4, traps.Count(t => t.gameObject.activeSelf));
        Assert.Equal(LayerMask.NameToLayer("Enemy"), knight._transform.gameObject.layer);
        Assert.Empty(Engine.Errors);

        // The second lethal blow ends it and the fight: the bar hides and the crystal drops.
        knight.Wound(400, 1, Play.PlayerAt);
        Assert.Equal(PlayerState.end, knight.PlayerState);
        Assert.Null(GameObject.Find("UICanvas/hpnode/BossHPUI"));
        Assert.All(traps, t => Assert.False(t.gameObject.activeSelf));
        Assert.False(Battle.isAtk);
        Assert.NotNull(Map.Grid.transform.Find("Obj/" + PropManager.Instance.AllPropDicData[10011].url.Split('/').Last()));
    }
}
