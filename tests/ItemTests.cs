/*
 * Checks on items and their effects, tested by laying them on the player. Drop creates the goods
 * through PropManager.createGoods2 and returns the newest child of the node that holds items in
 * the current scene. Touch drops an item just above the player and waits 0.1 s so that the pickup
 * can happen. A picked item is destroyed, which is why the tests check it with == null: Unity's
 * overloaded equality treats a destroyed object as null, while Assert.Null would not.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ItemTests
{
    const string Hud = "UICanvas/BattleUI/";
    static BattleManagers Battle => BattleManagers.Instance;
    static PlayerManager Player => Play.Player;
    static EnemyConfig Stats => Player._attribute.Config;
    static BulletinMenuView Banner => BulletinMenuView.Instance;

    /// <summary>Where the game puts items: a room's Obj node in the dungeon, "bullet" elsewhere.</summary>
    static Transform Items => SceneManager.GetActiveScene().name == "game" ? LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().goodsNode : Program.Find("bullet").transform;
    static GameObject Drop(int id, Vector3 at)
    {
        PropManager.Instance.createGoods2(PropManager.Instance.AllPropDicData[id], at);
        // The newest child is taken as the item just created.
        return Items.Cast<Transform>().Last().gameObject;
    }

    /// <summary>Lays an item (PropData id) on the player, as a drop lands there, and lets a few steps pass.</summary>
    static GameObject Touch(int id)
    {
        var item = Drop(id, Play.PlayerAt + new Vector3(0, 0.9f));
        Engine.Seconds(0.1f);
        return item;
    }

    [Fact]
    public void EquipmentIsTakenAppliedAndNamedInABannerForThreeSeconds()
    {
        Play.Home();
        var gloves = Touch(1008);
        Assert.True(gloves == null);
        Assert.Contains(1008, Battle._playerAttribute.PropList.Keys);
        // Gloves 1008 raise the maximum hp from 60 to 70 and set atk to 30.
        Assert.Equal("70/70", Play.Text(Hud + "hp"));
        Assert.Equal(30, Stats.atk);
        Assert.Equal("力量手套", Play.Text(Hud + "BulletinDataObj/name"));
        Assert.Equal("生命上限和攻击力提升", Play.Text(Hud + "BulletinDataObj/data"));
        Engine.Seconds(3);
        // The name banner is hidden again 3 s after the pickup.
        Assert.False(Banner.gameObject.activeSelf);

        Touch(1004);
        int before = Battle._Bullet.Count;
        Play.Stick(Hud + "Keypad2", 1, 0);
        Engine.Frames(2);
        Play.Release(Hud + "Keypad2");
        // With prop 1004, one shot adds three player bullets.
        Assert.Equal(3, Battle._Bullet.Values.Skip(before).Count(b => b._roleSide == RoleSide.player));
        Assert.Equal("三连弹", Play.Text(Hud + "BulletinDataObj/name"));

        Battle.addRole(Play.PlayerAt + new Vector3(-5, 0), 10001, null); // a turret on the left, its first shot due in 0.5 s
        Engine.Seconds(0.5f);
        Touch(1017); // a parry, its end 0.3 s on (then each 3 s), ends the enemies' shots near the player, not the player's own
        Engine.Seconds(0.15f); // so the shot is near as it ends
        before = Battle._Bullet.Count;
        Play.Stick(Hud + "Keypad2", 1, 0);
        Engine.Frames(2);
        Play.Release(Hud + "Keypad2");
        Engine.Seconds(0.5f);
        // All three player shots are still live 0.5 s later, and hp is still 70/70, so the parry
        // stopped the turret's shot and not the player's.
        Assert.Equal(3, Battle._Bullet.Values.Skip(before).Count(b => b._roleSide == RoleSide.player && !b._end));
        Assert.Equal("70/70", Play.Text(Hud + "hp"));

        Touch(1039);
        // Prop 1039 adds one pet with config id 1004; Single fails if there is none or more than
        // one.
        var dasher = Battle._PatList.Values.Single(p => p._attribute.Config.id == 1004);
        for (int i = 0; i < 2; i++) // from the left wall each dash crosses the hall in 3 s and ends on the far wall, the pet hidden for its 3 s cooldown
        {
            // Four seconds of walking left bring the player to the left wall before each dash.
            Play.Walk(-1, 4);
            Play.Stick(Hud + "Keypad2", 1, 0);
            Engine.Seconds(0.1f);
            Play.Release(Hud + "Keypad2");
            Engine.Seconds(3.5f);
            Assert.False(dasher._transform.gameObject.activeSelf);
        }
    }

    [Fact]
    public void PickupsCountOnTheHudAndAHeartAtFullHealthIsLeftLying()
    {
        Play.Home();
        // The three coin pickups add up to 16 from a starting count of 0.
        Touch(10008); Touch(10009); Touch(10010);
        Assert.Equal("16", Play.Text(Hud + "money"));
        Touch(10001);
        Assert.Equal("1", Play.Text(Hud + "key"));
        int bombs = Battle._playerAttribute.boom;
        Touch(10002);
        Assert.Equal((bombs + 1).ToString(), Play.Text(Hud + "boom"));

        // At full health, heart 10003 is not taken: it still exists, and hp stays at 60/60.
        var heart = Touch(10003);
        Assert.True(heart != null);
        Assert.Equal("60/60", Play.Text(Hud + "hp"));
        Stats.hp = 40;
        // At 40 hp, heart 10005 is taken and raises hp to 50/60.
        Assert.True(Touch(10005) == null);
        Assert.Equal("50/60", Play.Text(Hud + "hp"));
        Touch(10004); Touch(10006);
        // Pickups 10004 and 10006 together show 15 blue hearts.
        Assert.Equal("15", Play.Text(Hud + "bluehp"));

        Play.Tap(Hud + "Skill2Keypad");
        // The skill costs 10 mp, and pickup 10007 fills it back to 100.
        Assert.Equal("90/100", Play.Text(Hud + "mp"));
        Touch(10007);
        Assert.Equal("100/100", Play.Text(Hud + "mp"));

        // The crystal count is kept in the save, and pickup 10011 raises it by one.
        int crystal = (int)Play.Save["crystal"];
        Assert.True(Touch(10011) == null);
        Assert.Equal(crystal + 1, (int)Play.Save["crystal"]);
    }

    [Fact]
    public void OneUseItemsSwapOnTheHudAndEachUsedHasItsEffectAndIsKnownAfter()
    {
        Play.Home();
        // Each cartridge fires the one it is paired with at start; pick the ones that fire a red (max hp +1) and a dark orange (atk -1).
        var pairs = PropManager.Instance.AllRandomwork_drumDic;
        // Single fails unless exactly one cartridge is paired with each effect, so the test always
        // picks a unique key.
        int red = pairs.Single(p => p.Value == 10202).Key, orange = pairs.Single(p => p.Value == 10213).Key;
        Touch(red);
        // A cartridge whose effect has not been used yet shows as unknown on the HUD.
        Assert.Equal("???", Play.Text(Hud + "oneProp"));
        Touch(orange);
        // Only one one-use item is held. Picking up the second one swaps them: the first lies on
        // the floor again and is found exactly once among the items.
        Assert.Equal(new[] { orange }, Battle._playerAttribute.OneProplist);
        Assert.Single(Items.Cast<Transform>(), t => t.name == red.ToString());

        Play.Tap(Hud + "OnePropBut");
        Assert.Empty(Battle._playerAttribute.OneProplist);
        // Using the orange cartridge empties the slot and leaves atk at 10.
        Assert.Equal(10, Stats.atk);
        Assert.Equal("暗橙卡带", Play.Text(Hud + "BulletinDataObj/name"));
        // Red, never used so far, still shows as unknown after the swap.
        Assert.Equal("???", Play.Text(Hud + "oneProp"));

        Touch(red);
        Play.Tap(Hud + "OnePropBut");
        Assert.Equal("70/70", Play.Text(Hud + "hp"));
        Assert.Equal("红色卡带", Play.Text(Hud + "BulletinDataObj/name"));
        Touch(red);
        // Once used, a cartridge shows its effect text on the HUD whenever it is picked up again.
        Assert.Equal("生命上限提升", Play.Text(Hud + "oneProp"));
        Touch(orange);
        Assert.Equal("攻击力降低", Play.Text(Hud + "oneProp"));
    }

    [Fact]
    public void PetsFollowShootEnemiesInRangeAndCarryGoodsToThePlayer()
    {
        Play.Enter();
        Touch(1025);
        // Prop 1025 adds a single pet, the gunner with config id 1003.
        var gunner = Battle._PatList.Values.Single();
        Assert.Equal(1003, gunner._attribute.Config.id);
        Play.Walk(1, 1);
        Engine.Seconds(2);
        // After the player walks and stops, the gunner settles between 0.5 and 2.5 units away.
        Assert.InRange(Vector2.Distance(gunner._transform.position, Play.PlayerAt), 0.5f, 2.5f);

        Battle.addRole(Play.PlayerAt + new Vector3(4, 0), 10001, null);
        Engine.Seconds(2);
        var turret = Battle._roles.Values.Single(r => r._attribute.roleSide == RoleSide.enemy);
        // The turret spawned 4 to the right loses hp within 2 s through the gunner's shots alone.
        Assert.True(turret._attribute.Config.hp < turret._attribute.Config.hpmax);
        turret.Wound(1000, 1, Play.PlayerAt);

        Touch(1010);
        var carrier = Battle._PatList.Values.Single(p => p._attribute.Config.id == 1002);
        // A key dropped 5 to the left ends up as a child of the carrier pet within 4 s.
        var key = Drop(10001, Play.PlayerAt + new Vector3(-5, 0.5f)).transform;
        Engine.Seconds(4);
        Assert.Equal(carrier._transform, key.parent);
        Play.Walk(-1, 0.4f);
        Engine.Seconds(0.5f);
        // Walking left to meet the carrier collects the key it carries.
        Assert.Equal("1", Play.Text(Hud + "key"));
    }

    [Fact]
    public void ARevivingItemKeepsThePlayerAliveAfterALethalHit()
    {
        Play.Home();
        Touch(1035);
        // With 5 hp, a 10-damage hit would kill the player if the revive did not apply.
        Stats.hp = 5;
        // The revive takes a roll of 0 in Random.Range(0, 2): seed the next roll to be one.
        int seed = 0;
        // The seed starts at 1 and rises until the first Range(0, 2) draw after InitState gives 0.
        // Calling InitState again with that seed rewinds the generator, so the draw inside Wound
        // repeats that 0.
        do Random.InitState(++seed); while (Random.Range(0, 2) != 0);
        Random.InitState(seed);
        Player.Wound(10, 1, Play.PlayerAt + Vector3.right);
        Assert.Equal(PlayerState.normal, Player.PlayerState);
        // After the revive the player is back in the normal state, and hp is still 5, not lowered
        // by the hit.
        Assert.Equal(5, Stats.hp);
        Assert.Equal("5/60", Play.Text(Hud + "hp"));
    }

    [Fact]
    public void KnockbackShotsPushTheEnemyTheyHit()
    {
        Play.Enter();
        Touch(1016);
        Stats.luck = 100; // the knockback roll always wins
        // A walker spawned 5 to the right is hit by a shot fired to the right; the hit must both
        // damage it and push it to a larger x.
        Battle.addRole(Play.PlayerAt + new Vector3(5, 0), 10002, null);
        Engine.Seconds(0.6f);
        var walker = Battle._roles.Values.Single(r => r._attribute.roleSide == RoleSide.enemy);
        float x = walker.position.x;
        Play.Stick(Hud + "Keypad2", 1, 0);
        Engine.Frames(2);
        Play.Release(Hud + "Keypad2");
        Engine.Seconds(0.5f);
        Assert.True(walker._attribute.Config.hp < walker._attribute.Config.hpmax);
        Assert.True(walker.position.x > x);
    }
}
