/*
 * Drives room objects through simulated input: each test enters a room of one type, stands by an
 * object, taps the interact or bomb button or fires shots, runs engine time, and checks coins,
 * stats, drops and the object's state. UseAt measures what an interaction took by reading a stock
 * before and after the tap. Seed finds a seed whose first draws pass a check, and PinAtClipEnd
 * applies it just before the game draws, so random outcomes are fixed.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class RoomObjectTests
{
    const string Hud = "UICanvas/BattleUI/";
    static MapManager Map => LevelManager.Instance.map;
    static BattleManagers Battle => BattleManagers.Instance;
    static EnemyConfig Stats => Play.Player._attribute.Config;
    /// <summary>
    /// Looks up a child of the map grid by name; Unity's Transform.Find gives null when none
    /// matches.
    /// </summary>
    static Transform Obj(string name) => Map.Grid.transform.Find(name);
    static int Coins => Battle._playerAttribute.money;
    /// <summary>Drops of the last half second: they lie on PlayerNOCollide until they can be picked up.</summary>
    static int Loot => Map.Grid.GetComponent<GridMenuView>().goodsNode.Cast<Transform>().Count(t => t.gameObject.layer == LayerMask.NameToLayer("PlayerNOCollide"));

    /// <summary>Enters floor 1 and goes to its room of a type.</summary>
    static void Into(RoomEnum type)
    {
        Play.Enter();
        // Goes to the first room whose first entry has the type; First throws if the floor has
        // none.
        Play.GoTo(Map.roomList.Values.First(r => r[0].roomType == type)[0].pos);
    }

    /// <summary>Stands on the room's floor at x (playerPos puts the feet 1.5 below the point).</summary>
    static void StandAt(float x)
    {
        // With the point 2.6 above the grid and the feet 1.5 below it, the feet land 1.1 above the
        // grid's y; the 0.3 s wait lets the player settle.
        Battle.playerPos(new Vector3(x, Map.Grid.transform.position.y + 2.6f));
        Engine.Seconds(0.3f);
    }

    /// <summary>Stands at an object of the room and presses the interact button; returns what that took of a stock.</summary>
    static int UseAt(Transform t, System.Func<int> stock = null, int seed = -1)
    {
        StandAt(t.position.x);
        int had = stock?.Invoke() ?? 0;
        // Seeding after StandAt's wait keeps those frames from using up the seeded draws, so the
        // tap's draws follow the seed.
        if (seed >= 0) Random.InitState(seed);
        Play.Tap(Hud + "KeyEBut");
        // A null stock reads 0 both times, so the result is 0; hp 20 before and 15 after gives 5.
        return had - (stock?.Invoke() ?? 0);
    }

    /// <summary>Runs frames to just before an animation clip's end and seeds the draws made there.</summary>
    static void PinAtClipEnd(float clip, System.Func<bool> rolls)
    {
        // For a 0.5 s clip: run 0.4 s, seed, then run 0.3 s, so the clip ends inside the seeded
        // window at 0.7 s.
        Engine.Seconds(clip - 0.1f);
        Random.InitState(Seed(rolls));
        Engine.Seconds(0.3f);
    }

    /// <summary>What a pedestal shows, told by its picture.</summary>
    static PropConfig On(Transform pedestal) =>
        PropManager.Instance.AllPropDicData.Values.First(p => p.url.Split('/').Last() == pedestal.GetComponent<shopObj>().Img.sprite.name);
    static string Price(Transform pedestal) => pedestal.GetComponent<shopObj>().numImg.num.text;

    /// <summary>Stands a few units to the left of an object and fires the main shot at it.</summary>
    static void ShootAt(Transform t, int shots)
    {
        StandAt(t.position.x - 3);
        // Each shot holds Keypad2 at (1, 0) for two frames, releases it and waits 0.4 s, so shots
        // land one at a time.
        for (int i = 0; i < shots; i++)
        {
            Play.Stick(Hud + "Keypad2", 1, 0);
            Engine.Frames(2);
            Play.Release(Hud + "Keypad2");
            Engine.Seconds(0.4f);
        }
    }

    /// <summary>The first seed whose first draws pass a check: InitState(it) pins the rolls the game makes next.</summary>
    static int Seed(System.Func<bool> roll)
    {
        int seed = 0;
        // The pre-increment starts at seed 1; Seed(() => Random.Range(0, 100) > 30) returns the
        // first seed whose first draw is 31 to 99. Random is left past those draws, so callers
        // apply the seed again.
        do Random.InitState(++seed); while (!roll());
        return seed;
    }

    /// <summary>Throws a bomb standing at x; it goes off at 1.5 s.</summary>
    static void Bomb(float x, System.Func<bool> rolls = null)
    {
        StandAt(x);
        Battle.boom(1);
        Play.Tap(Hud + "boomBut");
        // Without rolls the 1.6 s wait passes the 1.5 s fuse; with rolls the fuse end is pinned
        // like a clip end, 1.7 s in all.
        if (rolls == null) Engine.Seconds(1.6f);
        else PinAtClipEnd(1.5f, rolls);
    }

    [Fact]
    public void TheShopSellsTwoGoodsAndTwoItemsForCoins()
    {
        Into(RoomEnum.shop);
        var stock = new[] { "shop1", "shop2", "shop3", "shop4" }.Select(Obj).ToArray();
        // The first two pedestals hold props of type 9 or 11 and the last two of type 0 or 5, each
        // showing its positive money value as the price.
        Assert.All(stock.Take(2), p => Assert.Contains(On(p).PropType, new[] { 9, 11 }));
        Assert.All(stock.Skip(2), p => Assert.Contains(On(p).PropType, new[] { 0, 5 }));
        Assert.All(stock, p => Assert.Equal(On(p).money.ToString(), Price(p)));
        Assert.All(stock, p => Assert.True(On(p).money > 0));

        var item = On(stock[2]);
        // With too little money the purchase fails: the pedestal keeps its name, the prop is not
        // owned, and an information object appears.
        UseAt(stock[2]);
        Assert.Equal("shop3", stock[2].name);
        Assert.DoesNotContain(item.id, Battle._playerAttribute.PropList.Keys);
        Assert.NotNull(GameObject.Find("1/information"));

        // From no coins, adding the price plus one leaves exactly one coin after paying: a price
        // of 15 gives 16, then 1.
        Battle.Money(item.money + 1);
        UseAt(stock[2]);
        Assert.Equal(1, Coins);
        Assert.Contains(item.id, Battle._playerAttribute.PropList.Keys);
        Assert.Equal("shop", stock[2].name);
        Assert.False(stock[2].GetComponent<shopObj>().numImg.gameObject.activeSelf);

        Stats.hp = 20;
        // Adding the price minus one to the coin left over makes exactly the price, so the good is
        // bought and coins end at 0.
        Battle.Money(On(stock[0]).money - 1);
        // Whatever the good gives, one of hp (set to 20 first), blue hp, mp, keys, bombs or the
        // OneProplist count must change.
        var before = (Stats.hp, Battle._playerAttribute.bluehp, Stats.mp, Battle._playerAttribute.key, Battle._playerAttribute.boom, Battle._playerAttribute.OneProplist.Count);
        UseAt(stock[0]);
        Assert.Equal(0, Coins);
        Assert.NotEqual(before, (Stats.hp, Battle._playerAttribute.bluehp, Stats.mp, Battle._playerAttribute.key, Battle._playerAttribute.boom, Battle._playerAttribute.OneProplist.Count));
        Assert.Equal("shop", stock[0].name);
    }

    [Fact]
    public void TheUpRoomChargesMaxEnergyAndTheDownRoomMaxHealth()
    {
        foreach (var (seed, type) in new[] { (4, RoomEnum.up), (1, RoomEnum.down) })
        {
            Play.Home();
            // Seeds 4 and 1 fix the draws made while walking into the level, so the first room of
            // GridData is an up room or a down room, as asserted.
            Random.InitState(seed);
            Play.Walk(1, 2.5f);
            Engine.Seconds(1);
            Play.GoTo(new Vector2(999, 999));
            Assert.Equal(type, Map.GridData[0].roomType);
            var pedestal = new[] { Obj("shop1"), Obj("shop2") }.First(p => On(p).id != 1026);
            var item = On(pedestal);
            // These rooms show a tenth of the money by integer division: money 25 shows 2, with
            // icon 3 in the up room and 1 in the down room.
            Assert.Equal((item.money / 10).ToString(), Price(pedestal));
            Assert.Equal(type == RoomEnum.up ? "3" : "1", pedestal.GetComponent<shopObj>().numImg.icon.sprite.name);

            UseAt(pedestal);
            Assert.Contains(item.id, Battle._playerAttribute.PropList.Keys);
            Assert.Equal("shop", pedestal.name);
            // Up: mpmax ends at 100 minus the shown price times ten, 80 for money 25; down: hpmax
            // and hp both end at 60 minus the money, 35 for money 25.
            if (type == RoomEnum.up) Assert.Equal(100 - item.money / 10 * 10, Stats.mpmax);
            else Assert.Equal((60 - item.money, 60 - item.money), (Stats.hpmax, Stats.hp));
        }
    }

    [Fact]
    public void BoxesOpenAtTheirCostAndDropTheirLoot()
    {
        Into(RoomEnum.box);
        Stats.luck = 100; // the coin box always opens
        // Each row gives a box suffix, its cost, a reader of the stock it takes and, for key and
        // money boxes, a way to add to that stock; the pt box costs nothing.
        foreach (var (kind, cost, stock, give) in new (string, int, System.Func<int>, System.Action<int>)[]
        {
            ("pt", 0, () => 0, null),
            ("hp", 5, () => Stats.hp, null),
            ("mp", 10, () => Stats.mp, null),
            ("key", 1, () => Battle._playerAttribute.key, n => Battle.key(n)),
            ("money", 1, () => Coins, n => Battle.Money(n)),
        })
        {
            var box = Obj("box_" + kind);
            if (give != null)
            {
                // Draining the stock first shows that a box that can't be paid drops nothing; then
                // one unit is added so the paid use succeeds.
                give(-999);
                UseAt(box);
                Engine.Seconds(1);
                Assert.Equal(0, Loot);
                give(1);
            }
            // The drop in the stock must equal the cost: 5 hp, 10 mp, one key or one coin.
            Assert.Equal(cost, UseAt(box, stock));
            Engine.Seconds(0.7f); // the loot is not picked up in its first half second
            Assert.True(Loot > 0, kind);
            // An opened box moves to the Furniture layer and its circle collider is disabled.
            Assert.Equal(LayerMask.NameToLayer("Furniture"), box.gameObject.layer);
            Assert.False(box.GetComponent<CircleCollider2D>().enabled);
        }

        var boomBox = Obj("box_boom");
        StandAt(boomBox.position.x);
        Assert.Null(GameObject.Find(Hud + "KeyEBut"));
        Bomb(boomBox.position.x - 1);
        Engine.Seconds(0.6f);
        Assert.True(Loot > 0);
    }

    [Fact]
    public void MachinesTakeTheirCostAndPayOutOrBreak()
    {
        Into(RoomEnum.black);
        var bank = Obj("bank");
        int saved = (int)Play.Save["money"];
        Battle.Money(2);
        // With a first draw above 30 the bank takes one coin and adds it to the saved money.
        Assert.Equal(1, UseAt(bank, () => Coins, Seed(() => Random.Range(0, 100) > 30)));
        Assert.Equal(saved + 1, (int)Play.Save["money"]);
        // A draw of 30 or less breaks the bank: it plays bankmachineBoom and isYesBank turns
        // false.
        UseAt(bank, seed: Seed(() => Random.Range(0, 100) <= 30));
        Assert.Equal("bankmachineBoom", bank.GetComponent<Animator>().current);
        Assert.False(LevelManager.Instance.isYesBank);

        var hp = Obj("hpMachine");
        Assert.Equal(5, UseAt(hp, () => Stats.hp));
        // The hp machine takes 5 hp; with the draw at its clip end above 30 it drops 2 to 4 items.
        PinAtClipEnd(0.5f, () => Random.Range(0, 100) > 30);
        Assert.InRange(Loot, 2, 4);

        var slot = Obj("slot");
        Stats.luck = 100; // the spin always wins
        Battle.Money(1);
        Assert.Equal(1, UseAt(slot, () => Coins));
        // Three pinned draws: under 100, not 0 out of 20, and 9 out of 10; together they pay two
        // drops.
        PinAtClipEnd(0.5f, () => Random.Range(0, 100) < 100 && Random.Range(0, 20) != 0 && Random.Range(0, 10) > 8); // a win of coins
        Assert.Equal(2, Loot);

        var capsule = Obj("capsule");
        Stats.luck = 40;
        Battle.Money(5);
        Assert.Equal(5, UseAt(capsule, () => Coins));
        // With luck 40, a first draw of 41 to 99 at the clip end breaks the capsule, which is
        // inactive half a second later.
        PinAtClipEnd(0.5f, () => Random.Range(0, 100) > Stats.luck); // a miss breaks it
        Engine.Seconds(0.5f);
        Assert.False(capsule.gameObject.activeSelf);

        // A bomb whose first draw from Range(0, 3) is 1 or 2 removes the hp machine and leaves
        // drops.
        Bomb(hp.position.x - 1, () => Random.Range(0, 3) > 0);
        Assert.False(hp.gameObject.activeSelf);
        Assert.True(Loot > 0);

        Into(RoomEnum.black); // a working bank that is bombed takes 5 of the saved money once and goes
        bank = Obj("bank");
        Play.Save["money"] = 10;
        Bomb(bank.position.x - 1);
        Assert.False(bank.gameObject.activeSelf);
        Assert.Equal(5, (int)Play.Save["money"]);
        // The second bomb finds the bank gone and leaves the saved money at 5.
        Bomb(bank.position.x - 1);
        Assert.Equal(5, (int)Play.Save["money"]);
    }

    [Fact]
    public void EveryFourthShotAtTheVendingPlantDropsABlueHeartAndTheJumpPadThrowsThePlayerUp()
    {
        Into(RoomEnum.goods);
        var plant = Obj("vending");
        // Three shots drop no blue heart; the fourth drops one named bluehp5 or bluehp10.
        ShootAt(plant, 3);
        Assert.Null(GameObject.Find("bluehp5") ?? GameObject.Find("bluehp10"));
        ShootAt(plant, 1);
        Assert.NotNull(GameObject.Find("bluehp5") ?? GameObject.Find("bluehp10"));

        var pad = Obj("jumpPlank");
        // Placed 2 units above the pad, the player must rise more than 4 units within half a
        // second.
        Battle.playerPos(pad.position + new Vector3(0, 2f));
        float y = Play.PlayerAt.y;
        Engine.Seconds(0.5f);
        Assert.True(Play.PlayerAt.y > y + 4);
    }

    [Fact]
    public void StonesBreakByShotsObstaclesByBombsAndABubblePopsOnTheThirdHit()
    {
        Into(RoomEnum.hide);
        var stone = Obj("stone");
        ShootAt(stone, 4);
        Assert.True(stone != null);
        ShootAt(stone, 1);
        // The stone survives four shots and goes on the fifth; Unity's == null is true for a
        // destroyed object, checked a frame later.
        Engine.Frame();
        Assert.True(stone == null);

        var bubble = Obj("paopao");
        ShootAt(bubble, 2);
        // Two hits switch off the bubble's light child; the third pops it within a second.
        Assert.False(bubble.Find("light").gameObject.activeSelf);
        ShootAt(bubble, 1);
        Engine.Seconds(1);
        Assert.True(bubble == null);

        var crate = Obj("crate");
        ShootAt(crate, 6);
        Assert.True(crate != null);
        // Six shots leave the crate standing; a bomb thrown 1.5 units to its left removes it.
        Bomb(crate.position.x - 1.5f);
        Assert.True(crate == null);
    }

    [Fact]
    public void TheHomingBombItemSteersTheBombToTheNearestEnemy()
    {
        Play.Enter();
        PropManager.Instance.addProp(1043, false);
        var at = Play.PlayerAt;
        Battle.addRole(at + new Vector3(3, 0), 10001, null);
        // Two enemies of role 10001 stand 3 units to the right and 3.5 to the left, so the right
        // one is the nearest and is picked by its x.
        Battle.addRole(at + new Vector3(-3.5f, 0), 10001, null);
        Engine.Seconds(1);
        var near = Battle._roles.Values.Single(r => r._attribute.roleSide == RoleSide.enemy && r.position.x > at.x);
        Battle.playerPos(at + new Vector3(0, 1.5f));
        Engine.Frames(2);
        Play.Tap(Hud + "boomBut");
        var bomb = GameObject.Find("bullet/boom").transform;
        Engine.Seconds(1.2f);
        Assert.True(Vector2.Distance(bomb.position, near.position) < 1);
    }
}
