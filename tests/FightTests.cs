/*
 * End-to-end combat checks in the dungeon, one game per test. Each test starts either through
 * Play.Enter, which lands on floor 1 built from the default seed, or through StartFight, which
 * also walks into a one-cell normal room so that its fight begins. The tests then drive the HUD
 * controls by path, wait in game time, and read state back from BattleManagers, the roles and the
 * map data. Map, Battle, Enemies and Enemy are getters, so every use re-reads the current
 * singletons and role table rather than holding values from an earlier game.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FightTests
{
    /// <summary>
    /// Prefix for the battle HUD; control names are appended to it to form the paths passed to
    /// Play.
    /// </summary>
    const string Hud = "UICanvas/BattleUI/";
    static MapManager Map => LevelManager.Instance.map;
    static BattleManagers Battle => BattleManagers.Instance;
    /// <summary>
    /// Roles in the end state drop out of this list, so a killed enemy leaves it. A new list is
    /// built on every access, so Enemies[0] after a kill indexes only the enemies still alive.
    /// </summary>
    static List<Role> Enemies => Battle._roles.Values.Where(r => r._attribute.roleSide == RoleSide.enemy && r.PlayerState != PlayerState.end).ToList();
    /// <summary>
    /// First throws if no living enemy carries that config id, which fails the test at the lookup
    /// rather than at a later assertion.
    /// </summary>
    static Role Enemy(int id) => Enemies.First(r => r._attribute.Config.id == id);

    /// <summary>Goes into a one-cell normal room and walks into its fight; its first wave is walker 10002 and turret 10001.</summary>
    static void StartFight()
    {
        Play.Enter();
        // Takes the first room entry that has exactly one cell and whose cell is normal, and hands
        // that cell's pos to GoTo; which room this is depends on the seeded layout.
        Play.GoTo(Map.roomList.Values.First(r => r.Count == 1 && r[0].roomType == RoomEnum.normal)[0].pos);
        Play.Walk(1, 0.6f);
        Engine.Seconds(0.7f);
    }

    /// <summary>
    /// Turns an offset inside the current room into a world point, for example InRoom(4, 2.5f) is
    /// the grid's position plus (4, 2.5, 0).
    /// </summary>
    static Vector3 InRoom(float x, float y) => Map.Grid.transform.position + new Vector3(x, y);

    [Fact]
    public void AFightClosesTheDoorsRunsItsWavesAndOpensThemAgain()
    {
        StartFight();
        var grid = Map.Grid.GetComponent<GridMenuView>();
        Assert.True(Battle.isAtk);
        Assert.All(grid.doorList, d => Assert.True(d.GetComponent<BoxCollider2D>().enabled));
        // Sorting the ids makes the check independent of the order in which the role table yields
        // the enemies.
        Assert.Equal(new[] { 10001, 10002 }, Enemies.Select(e => e._attribute.Config.id).OrderBy(i => i));

        // 1000 damage kills each enemy of the first wave. After the wait, Enemies holds the next
        // wave, here one 10002, and the fight is still on with the reward hidden.
        foreach (var e in Enemies) e.Wound(1000, 1, Play.PlayerAt);
        Engine.Seconds(1);
        Assert.Equal(new[] { 10002 }, Enemies.Select(e => e._attribute.Config.id));
        Assert.True(Battle.isAtk);
        Assert.False(grid.goodsList[0].activeSelf);

        // Killing the last enemy ends the fight at once, because the next assertions run with no
        // wait.
        Enemies[0].Wound(1000, 1, Play.PlayerAt);
        Assert.False(Battle.isAtk);
        Assert.Equal(RoomStart.safe_room, Map.GridData[0].RoomStart);
        Assert.All(grid.doorList, d => Assert.False(d.GetComponent<BoxCollider2D>().enabled));
        Assert.True(grid.goodsList[0].activeSelf);

        // The reward (coins and a key in this room) lies on the floor; walking over it counts on the HUD.
        Engine.Seconds(1);
        // Puts the player 3 left of and 1.5 above the goods node, so that the 0.8 s walk to the
        // right passes over the reward.
        Battle.playerPos(grid.goodsList[0].transform.position + new Vector3(-3, 1.5f));
        Play.Walk(1, 0.8f);
        Engine.Seconds(0.2f);
        // Comparing a tuple checks both counters in one assertion and shows both values when it
        // fails.
        Assert.Equal(("5", "1"), (Play.Text(Hud + "money"), Play.Text(Hud + "key")));
        // The goods node has no children left, so every reward item was taken.
        Assert.Empty(grid.goodsList[0].transform.Cast<Transform>());
    }

    [Fact]
    public void TheMainShotHitsWhatItReachesAndEndsAtWalls()
    {
        StartFight();
        var walker = Enemy(10002);
        // Config.hp is the live hit-point value that damage lowers, so its value before the shot
        // is the baseline.
        int full = walker._attribute.Config.hp;
        // Holding the attack stick to the right for 0.4 s fires at the walker; the damage is
        // checked 0.5 s after release.
        Play.Stick(Hud + "Keypad2", 1, 0);
        Engine.Seconds(0.4f);
        Play.Release(Hud + "Keypad2");
        Engine.Seconds(0.5f);
        Assert.True(walker._attribute.Config.hp < full);

        // From a point 4 into the room, a shot to the left reaches the wall within 0.3 s.
        BattleManagers.Instance.playerPos(InRoom(4, 2.5f));
        Engine.Seconds(0.5f);
        Play.Stick(Hud + "Keypad2", -1, 0);
        Engine.Frames(2);
        Play.Release(Hud + "Keypad2");
        // The last bullet entry right after release is taken to be the shot just fired.
        var shot = Battle._Bullet.Values.Last();
        Engine.Seconds(0.3f);
        Assert.True(shot._end);
        // The end effect of a player shot appears under the bullet root when the shot stops at the
        // wall.
        Assert.NotNull(GameObject.Find("bullet/player_bullet_end"));
    }

    [Fact]
    public void AutoAimTurnsTheShotToTheNearestEnemy()
    {
        StartFight();
        // The player stands far to the right, 21 into the room, so the enemies lie to the left.
        BattleManagers.Instance.playerPos(InRoom(21, 2.5f));
        Engine.Seconds(0.5f);
        Play.Press(Hud + "Keypad2");
        Engine.Frames(3);
        // With aim off, pressing the attack button without a direction leaves no live player shot
        // after 3 frames.
        Assert.DoesNotContain(Battle._Bullet.Values, b => !b._end && b._roleSide == RoleSide.player);
        Play.Release(Hud + "Keypad2");

        // The save flag turns on auto-aim. The same press then sends a shot whose target points
        // left (x < 0), toward the enemies.
        Play.Save["isaim"] = true;
        Play.Press(Hud + "Keypad2");
        Engine.Frames(3);
        Play.Release(Hud + "Keypad2");
        var shot = Battle._Bullet.Values.Last(b => b._roleSide == RoleSide.player);
        Assert.True(shot._targetPos.x < 0);
    }

    [Fact]
    public void SkillTwoFiresThreeShotsAtAnEnemyInSight()
    {
        StartFight();
        var turret = Enemy(10001);
        // Bullets added after this count are the ones fired by the skill.
        int before = Battle._Bullet.Count;
        Play.Tap(Hud + "Skill2Keypad");
        // The skill costs 10 mp, 100 down to 90, as soon as it is tapped.
        Assert.Equal(90, Play.Player._attribute.Config.mp);
        Engine.Seconds(0.6f);
        var shots = Battle._Bullet.Values.Skip(before).Where(b => b._roleSide == RoleSide.player).ToList();
        Assert.Equal(3, shots.Count);
        // Each of the three shots points within 10 degrees of the line from the player to the
        // turret.
        Assert.All(shots, s => Assert.True(Vector3.Angle(s._targetPos, turret.position - Play.Player.position) < 10));
    }

    [Fact]
    public void ABombCostsOneHurtsWhatIsNearAndOpensAHiddenRoom()
    {
        StartFight();
        var walker = Enemy(10002);
        // Stands the player 1 to the left of the walker and 1.5 above it, so the walker is within
        // the bomb's reach.
        BattleManagers.Instance.playerPos(walker._transform.position + new Vector3(-1, 1.5f));
        Play.Tap(Hud + "boomBut");
        // The player holds one bomb at start, so using it shows 0.
        Assert.Equal("0", Play.Text(Hud + "boom"));
        Engine.Seconds(2);
        Assert.Equal(10, walker._attribute.Config.hp);

        var hide = Map.roomList.Values.Single(r => r[0].roomType == RoomEnum.hide)[0];
        Play.GoTo(hide.left ? hide.left_room : hide.right_room);
        var door = Map.Grid.GetComponentsInChildren<DoorMenuView>().Single(d => d.Room.pos == hide.pos);
        // The player is set 1.5 inside the room from the door that leads to the hidden room. If
        // the door is more than 12 right of the grid origin, the player stands to its left;
        // otherwise to its right.
        BattleManagers.Instance.playerPos(door.transform.position + new Vector3(door.transform.position.x > Map.Grid.transform.position.x + 12 ? -1.5f : 1.5f, 1.5f));
        // Gives back the bomb used earlier, so the second tap has one to place.
        Battle.boom(1);
        Engine.Seconds(0.5f);
        Play.Tap(Hud + "boomBut");
        Engine.Seconds(2);
        // The blast next to the hidden room's door changes that room's state to open.
        Assert.Equal(RoomStart.open, hide.RoomStart);
    }

    [Fact]
    public void HitsTakeBlueHeartsFirstAndTheHurtPeriodProtectsUntilDeath()
    {
        Play.Enter();
        var player = Play.Player;
        // After this call, a 10-damage hit leaves hp at 60 and takes bluehp down to 5.
        Battle.BlueHP(-10);
        player.Wound(10, 1, Play.PlayerAt + Vector3.right);
        Assert.Equal((5, 60), (Battle._playerAttribute.bluehp, player._attribute.Config.hp));
        Assert.Equal("isBeAtk", player._transform.GetComponent<Animator>().current);
        // A hit right after the first one changes nothing, because the hurt period still protects
        // the player.
        player.Wound(10, 1, Play.PlayerAt + Vector3.right);
        Assert.Equal(5, Battle._playerAttribute.bluehp);
        // Waiting 1.1 s between hits outlasts the hurt period, so each of the next two hits
        // counts. Together they end at 0 blue and 55 hp.
        Engine.Seconds(1.1f);
        player.Wound(10, 1, Play.PlayerAt + Vector3.right);
        Engine.Seconds(1.1f);
        player.Wound(10, 1, Play.PlayerAt + Vector3.right);
        Assert.Equal((0, 55), (Battle._playerAttribute.bluehp, player._attribute.Config.hp));
        Assert.Equal("55/60", Play.Text(Hud + "hp"));

        Engine.Seconds(1.1f);
        // With 5 hp left, the next 10-damage hit is lethal. The stick is held to show that the
        // player no longer moves while dying.
        player._attribute.Config.hp = 5;
        Play.Stick(Hud + "Keypad1", 1, 0);
        Engine.Frames(2);
        player.Wound(10, 1, Play.PlayerAt + Vector3.right);
        Assert.Equal(PlayerState.die, player.PlayerState);
        // Death slows time to 0.2, and the player's x stays fixed for the next second although the
        // stick is still held.
        Assert.Equal(0.2f, Time.timeScale);
        float x = Play.PlayerAt.x;
        Engine.Seconds(1);
        Assert.Equal(x, Play.PlayerAt.x);
        Play.Release(Hud + "Keypad1");
        Engine.Seconds(4);
        Assert.Equal(PlayerState.end, player.PlayerState);
        // After the death ends, an object named 1000 is found under the room's Obj node.
        Assert.NotNull(GameObject.Find(Map.Grid.name + "/Obj/1000"));
        Engine.Seconds(6);
        Play.Click("UICanvas/GameEnd/ButDown");
        Engine.Frame();
        Assert.Equal("home", SceneManager.GetActiveScene().name);
        // Leaving the end screen returns to the home scene and restores the time scale to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BuffsFromSkillElementsBurnPoisonSlowAndTrapAnEnemy()
    {
        Play.Enter();
        // Spawns a turret 6 right of and 1.5 below the room's start, and later casts skills from 2
        // to its left.
        var at = Map.Grid.GetComponent<GridMenuView>().start.transform.position + new Vector3(6, -1.5f);
        Battle.addRole(at, 10001, null);
        Engine.Seconds(1);
        var turret = Enemy(10001);
        // Hit points are set to 200, so the burn's damage can be traced: 190 after 1.1 s, then 170
        // once the burn has run out and its burnObj is gone.
        int hp = turret._attribute.Config.hp = 200;

        Battle.PlaySkill(10016, at + new Vector3(-2, 0.6f), Vector2.right);
        Engine.Seconds(1.1f);
        Assert.NotNull(turret._transform.Find("burnObj"));
        Assert.Equal(hp - 10, turret._attribute.Config.hp);
        Engine.Seconds(2.5f);
        Assert.Equal(hp - 30, turret._attribute.Config.hp);
        Assert.Null(turret._transform.Find("burnObj"));

        // With speed set to 4, skill 10005 halves it to 2, and it is back at 4 three seconds
        // later.
        float speed = turret._attribute.Config.speed = 4;
        Battle.PlaySkill(10005, at + new Vector3(-2, 0.6f), Vector2.right);
        Engine.Seconds(0.5f);
        Assert.Equal(speed / 2, turret._attribute.Config.speed);
        Engine.Seconds(3);
        Assert.Equal(speed, turret._attribute.Config.speed);

        hp = turret._attribute.Config.hp;
        // Two casts of 10006 at the same point cost the turret only 10 in total, so the second
        // cast adds no further damage.
        Battle.PlaySkill(10006, at, Vector2.zero);
        Battle.PlaySkill(10006, at, Vector2.zero);
        Engine.Seconds(0.5f);
        Assert.Equal(hp - 10, turret._attribute.Config.hp);

        hp = turret._attribute.Config.hp;
        // Prop 1014 makes the main shot poison. Within 2 s the turret loses at least 35, the hit
        // plus the poison, and carries VenenationObj.
        PropManager.Instance.addProp(1014, false);
        BattleManagers.Instance.playerPos(at + new Vector3(-3, 1.5f));
        Engine.Seconds(0.5f);
        Play.Stick(Hud + "Keypad2", 1, 0);
        Engine.Frames(2);
        Play.Release(Hud + "Keypad2");
        Engine.Seconds(2);
        Assert.NotNull(turret._transform.Find("VenenationObj"));
        Assert.True(turret._attribute.Config.hp <= hp - 20 - 15);
    }
}
