/*
 * Plays the dungeon through the StandIn host and checks the map manager's rooms, the minimap and
 * the active scene. Each test enters a floor with Play.Enter or Play.Home, then moves the player
 * by walking, by placing it or by tapping HUD buttons. Rooms are keyed by grid position, with the
 * start room at (50, 50). The minimap puts each room's cell 150 units across and 100 up per step
 * from the start, and MapCell relies on this to find a room's cell. FaceDoorTo, WinTheEndRoom and
 * UseAt take the player to a door, through the end room's fight, or onto an object before the
 * interact button is pressed.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DungeonTests
{
    const string Hud = "UICanvas/BattleUI/";
    const string SmallMap = "UICanvas/smallMap/SmallMap/";
    static MapManager Map => LevelManager.Instance.map;
    /// <summary>
    /// The start room's grid position. Minimap cell offsets are measured from it.
    /// </summary>
    static readonly Vector2 Start = new Vector2(50, 50);

    /// <summary>A room's cell on the minimap, placed by its offset from the start room.</summary>
    static Transform MapCell(Vector2 room) =>
        Program.Find(SmallMap + "con").transform.Cast<Transform>()
            .Single(t => t.localPosition == new Vector3((room - Start).x * 150, (room - Start).y * 100));

    /// <summary>
    /// Reads the sprite name of a cell's bg image. In these checks the room the player is in
    /// carries a "_blue" suffix, such as "two_blue" for the start room.
    /// </summary>
    static string MapSprite(Vector2 room) => MapCell(room).Find("bg").GetComponent<Image>().sprite.name;

    /// <summary>
    /// Joins each room's grid position, type and world position into one string, so that two
    /// launches can be compared for the same layout.
    /// </summary>
    static string Floor() => string.Join(" ", Map.roomList.Values.Select(r => (r[0].pos, r[0].roomType, r[0].RoomObj.transform.position)));

    [Fact]
    public void FloorOneIsBuiltFromMapDataAndTheSeed()
    {
        Play.Enter();
        var rooms = Floor();

        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.Equal(RoomEnum.start, Map.GridData[0].roomType);
        Assert.True(Map.Grid.activeSelf);
        Assert.Single(Map.roomList.Values, r => r[0].RoomObj.activeSelf);
        var mapData = GameManager.Instance.config.getsceneDic(1)["maplist"];
        Assert.All(Map.roomList.Values, r => Assert.Contains(mapData, t => (string)t["url"] == r[0].url && (int)t["roomType"] == (int)r[0].roomType));
        foreach (var type in new[] { RoomEnum.end, RoomEnum.box, RoomEnum.shop, RoomEnum.goods, RoomEnum.hide })
            Assert.Contains(Map.roomList.Values, r => r[0].roomType == type);
        // The player must stand 1.5 units below the start room's start marker, comparing x and y
        // only.
        Assert.Equal((Vector2)Map.Grid.GetComponent<GridMenuView>().start.transform.position - new Vector2(0, 1.5f), (Vector2)Play.PlayerAt);
        Assert.Equal("two_blue", MapSprite(Start));
        // Every other room whose list has two entries must show the plain "two" sprite.
        Assert.All(Map.roomList.Values.Where(r => r.Count == 2 && r[0].pos != Start), r => Assert.Equal("two", MapSprite(r[0].pos)));

        // Entering again with the default seed must give the same floor, and seed 1 must give a
        // different one.
        Play.Enter();
        Assert.Equal(rooms, Floor());
        Play.Enter(seed: 1);
        Assert.NotEqual(rooms, Floor());
        // Launches without a seed start from their own random state, as in Unity.
        var launches = Enumerable.Range(0, 3).Select(_ => { Play.Enter(seed: null); return Floor(); }).ToList();
        Assert.True(launches.Distinct().Count() > 1);
    }

    [Fact]
    public void ASideDoorLeadsIntoTheNeighbouringRoom()
    {
        Play.Enter();
        var start = Map.Grid;
        // The room that walking left out of the start room is expected to reach.
        var next = Map.GridData[1].left_room;

        Play.Walk(-1, 3);

        Assert.Equal(next, Map.nowRoomPos);
        Assert.False(start.activeSelf);
        Assert.True(Map.Grid.activeSelf);
        // The player must be 1 to 23 units right of the new room's origin, that is, within its
        // span.
        Assert.InRange(Play.PlayerAt.x - Map.Grid.transform.position.x, 1, 23);
        // The new room turns blue on the minimap and the start room loses its blue.
        Assert.Equal("one_blue", MapSprite(next));
        Assert.Equal("two", MapSprite(Start));
    }

    /// <summary>Stands before the door of the current room that leads to a room, facing it.</summary>
    static DoorMenuView FaceDoorTo(Vector2 room)
    {
        // The door is chosen by the room it leads to, and exactly one door must match.
        var door = Map.Grid.GetComponentsInChildren<DoorMenuView>().Single(d => d.Room.pos == room);
        // A door more than 12 units right of the room's origin gives side 1. The player then
        // stands 2 units left of it and 1.5 up and walks right for 0.5 s. For a door on the left,
        // both signs flip.
        float side = door.transform.position.x > Map.Grid.transform.position.x + 12 ? 1 : -1;
        BattleManagers.Instance.playerPos(door.transform.position + new Vector3(-2 * side, 1.5f));
        Engine.Seconds(0.5f);
        Play.Walk(side, 0.5f);
        Engine.Frame();
        return door;
    }

    [Fact]
    public void ASpecialRoomsDoorOpensOnlyForItsPrice()
    {
        Play.Enter();
        var battle = BattleManagers.Instance;
        // Each row gives a room type, what is done before a first tap to show that the door stays
        // shut (null skips that step), and the payment that must open it.
        foreach (var (type, unpaid, pay) in new (RoomEnum, System.Action, System.Action)[]
        {
            (RoomEnum.box, () => { }, () => battle.key(1)),
            (RoomEnum.black, () => { }, () => battle.Money(1)),
            (RoomEnum.shop, () => battle.mp(100), () => battle.mp(-10)),
            (RoomEnum.goods, null, () => { }),
        })
        {
            var special = Map.roomList.Values.Single(r => r[0].roomType == type)[0];
            // The special room is entered from the neighbour on the side that special.left picks.
            Play.GoTo(special.left ? special.left_room : special.right_room);
            var door = FaceDoorTo(special.pos);
            Assert.Equal(RoomStart.closed, special.RoomStart);
            Assert.True(door.GetComponent<BoxCollider2D>().enabled);

            if (unpaid != null)
            {
                // For the shop, raising mp by 100 leaves the door shut, and only mp(-10) opens it.
                // For box and black, nothing is paid before this tap.
                unpaid();
                Play.Tap(Hud + "KeyEBut");
                Assert.Equal(RoomStart.closed, special.RoomStart);
                Assert.True(door.GetComponent<BoxCollider2D>().enabled);
                // A message under "1/information" must appear and be gone 0.6 s later.
                Assert.NotNull(GameObject.Find("1/information"));
                Engine.Seconds(0.6f);
                Assert.Null(GameObject.Find("1/information"));
            }

            pay();
            Engine.Frame();
            Play.Tap(Hud + "KeyEBut");
            Assert.Equal(RoomStart.open, special.RoomStart);
            Assert.False(door.GetComponent<BoxCollider2D>().enabled);
        }
        // After all four rooms, keys, money and mp are expected at 0 and hp at 55.
        Assert.Equal((0, 0, 0, 55), (battle._playerAttribute.key, battle._playerAttribute.money, Play.Player._attribute.Config.mp, Play.Player._attribute.Config.hp));
    }

    [Fact]
    public void TheBigMapOpensWithTabOrItsButtonAndAPortalTakesThePlayerToAVisitedRoom()
    {
        Play.Enter();
        // Holding Tab must show the big map without raising the pause count, and releasing Tab
        // hides it. The min button opens and closes the map and leaves the count at 1.
        Engine.SetKey(KeyCode.Tab, true);
        Engine.Frame();
        Assert.True(Program.Find(SmallMap + "big").activeSelf);
        Assert.Equal(0, GameManager._IsPauseSize);
        Engine.SetKey(KeyCode.Tab, false);
        Engine.Frame();
        Assert.Null(GameObject.Find(SmallMap + "big"));
        Play.Click(SmallMap + "min");
        Assert.NotNull(GameObject.Find(SmallMap + "big"));
        Play.Click(SmallMap + "min");
        Assert.Null(GameObject.Find(SmallMap + "big"));
        Assert.Equal(1, GameManager._IsPauseSize);

        // A normal room whose list has two entries, visited first so that the portal map can offer
        // it.
        var far = Map.roomList.Values.First(r => r.Count == 2 && r[0].roomType == RoomEnum.normal)[0].pos;
        Play.GoTo(far);
        Play.GoTo(Start);
        // Back in the start room, a step left brings the player to the portal, whose light must be
        // on.
        Play.Walk(-1, 1);
        Assert.True(Program.Find(Map.Grid.name + "/portal/light").activeSelf);
        Play.Tap(Hud + "KeyEBut");
        Assert.True(SmallMapMenuView.Instance.isPortal);
        Assert.NotNull(GameObject.Find(SmallMap + "big"));

        // Cells are named by room type; the host picks the n-th active one of a name.
        var normals = Program.Find(SmallMap + "con").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name == "normal").ToList();
        // nth is 1-based to match the host's [n] selector, and the asserted range rules out the
        // first normal cell.
        int nth = normals.IndexOf(MapCell(far)) + 1;
        Assert.InRange(nth, 2, 100);
        Program.Run("click " + SmallMap + "con/normal[" + nth + "]/bg");
        // A second after the click, the player must stand at the chosen room's portal door, within
        // 0.2 across and 0.01 in height.
        Engine.Seconds(1);
        Assert.Equal(far, Map.nowRoomPos);
        Assert.Equal(Map.Grid.GetComponent<GridMenuView>().portalDoor.transform.position.x, Play.PlayerAt.x, 0.2);
        Assert.Equal(Map.Grid.GetComponent<GridMenuView>().portalDoor.transform.position.y, Play.PlayerAt.y, 0.01);
    }

    [Fact]
    public void TheHostNamesObjectsWhoseNamesHoldSpaces()
    {
        Play.Enter();
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Console output is captured and restored in finally, so later tests print normally even
        // if Run throws.
        System.Console.SetOut(output);
        try
        {
            Program.Run("show " + Map.Grid.name + "/portal");
            Program.Run("show Main Camera");
        }
        finally { System.Console.SetOut(console); }
        // Each printed line is trimmed and cut at " (off)", leaving bare names. "Main Camera" must
        // resolve as one name despite its space.
        Assert.Equal(new[] { "portal", "light", "lizi", "Main Camera" },
            output.ToString().Split('\n').Select(l => l.Trim().Split(" (off)")[0]).Where(l => l.Length > 0).ToArray());
    }

    /// <summary>
    /// Enemy roles that have not reached the end state.
    /// </summary>
    static System.Collections.Generic.List<Role> Alive() =>
        BattleManagers.Instance._roles.Values.Where(r => r._attribute.roleSide == RoleSide.enemy && r.PlayerState != PlayerState.end).ToList();

    /// <summary>Goes to the floor's end room and wins its fight.</summary>
    static void WinTheEndRoom()
    {
        Play.GoTo(Map.roomList.Values.Single(r => r[0].roomType == RoomEnum.end)[0].pos);
        // Walking right for 1.6 s into the end room is expected to start its fight.
        Play.Walk(1, 1.6f);
        Engine.Seconds(0.7f);
        // Bosses may call in helpers or rise again from a first lethal blow, so the blows go on until none is left.
        for (var left = Alive(); left.Count > 0; left = Alive())
        {
            foreach (var enemy in left) enemy.Wound(10000, 1, Play.PlayerAt);
            Engine.Seconds(0.1f);
        }
        Engine.Seconds(3);
    }

    /// <summary>Stands on an object of the current room and presses the interact button.</summary>
    static void UseAt(string path)
    {
        // The player is placed 1.5 units above the object, as at the start marker, and 0.5 s pass
        // before the tap.
        BattleManagers.Instance.playerPos(Program.Find(Map.Grid.name + "/" + path).transform.position + new Vector3(0, 1.5f));
        Engine.Seconds(0.5f);
        Play.Tap(Hud + "KeyEBut");
        Engine.Seconds(1);
    }

    [Fact]
    public void AfterTheEndRoomsFightItsPortalLeadsToTheUpRoomAndBack()
    {
        Play.Home();
        // Seed 4 is set before walking into the first floor. With it, the floor must include an up
        // room stored at (999, 999), away from the grid positions near (50, 50).
        UnityEngine.Random.InitState(4);
        Play.Walk(1, 2.5f);
        Engine.Seconds(1);
        Assert.Equal(RoomEnum.up, Map.roomList[new Vector2(999, 999)][0].roomType);

        WinTheEndRoom();
        var end = Map.nowRoomPos;
        // The end room must have no portalDown. Its portalUp leads to the up room, and that room's
        // portalBack leads back.
        Assert.Null(GameObject.Find(Map.Grid.name + "/portalDown"));
        UseAt("portalUp");
        Assert.Equal(new Vector2(999, 999), Map.nowRoomPos);
        UseAt("portalBack");
        Assert.Equal(end, Map.nowRoomPos);
    }

    [Fact]
    public void TheEndLeadsToFloorsTwoAndThreeAndThenToTheThanksScreen()
    {
        Play.Enter();
        // Each pass wins the current floor and uses its end object, which must build floor 2 and
        // then floor 3, each with a new start room.
        foreach (var floor in new[] { 2, 3 })
        {
            WinTheEndRoom();
            var oldStart = Map.Grid;
            UseAt("end");
            Assert.Equal(floor, Map.mapid);
            Assert.Equal(RoomEnum.start, Map.GridData[0].roomType);
            Assert.NotSame(oldStart, Map.Grid);
            Assert.Equal((Vector2)Map.Grid.GetComponent<GridMenuView>().start.transform.position - new Vector2(0, 1.5f), (Vector2)Play.PlayerAt);
        }
        // On floor 3 the end object must show a Thanks panel, whose ButDown returns to the main
        // scene.
        WinTheEndRoom();
        UseAt("end");
        Play.Click(Hud + "Thanks/ButDown");
        Engine.Frame();
        Assert.Equal("main", SceneManager.GetActiveScene().name);
    }
}
