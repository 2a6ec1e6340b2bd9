/*
 * Generates a grid dungeon made of numbered groups of one or two vertically stacked rooms: map
 * holds every RoomBase by grid position, and roomLists holds each group under the order it was
 * made. FinishDungeon drives the whole build. It fills the grid, places the two-room start group,
 * and grows outward left and right through the forwardRoom frontier until roomNumMax groups exist.
 * It then attaches special rooms beside the newest groups. Growth draws come from a System.Random
 * rebuilt from seed on each use, while the up/down and black choices use UnityEngine.Random, and
 * final passes clear left/right flags that face no matching room.
 */
using System.Collections.Generic;
using UnityEngine;

class Dungeon
{
    /// <summary>
    /// Groups keyed by creation index from 0 to roomNums-1. Each value holds one room, or two rooms
    /// in the same column with the upper one first. FinishDungeonEndless stores its arena under key
    /// roomNums without advancing it.
    /// </summary>
    public Dictionary<int, List<RoomBase>> roomLists = new Dictionary<int, List<RoomBase>>();
    /// <summary>
    /// Every grid cell from (0,0) to (sizex-1, sizey-1), plus (999,999) once an up or down room is
    /// made; an empty cell has roomType none.
    /// </summary>
    private Dictionary<Vector2, RoomBase> map = new Dictionary<Vector2, RoomBase>();
    /// <summary>
    /// Frontier of groups that growRooms extends next. CreateFirstRoom, CreateNextOneRoom and
    /// CreateNextRoom append to it, and growRooms clears it at the end of each pass.
    /// </summary>
    private List<List<RoomBase>> forwardRoom = new List<List<RoomBase>>();
    private int sizex;
    private int sizey;
    /// <summary>
    /// Seed for the next System.Random. CreateNextOneRoom and CreateNextRoom each build a generator
    /// from it and replace it with that generator's next value, so one starting seed gives one
    /// fixed sequence of growth rolls.
    /// </summary>
    public int seed;
    private System.Random ran;
    /// <summary>
    /// Number of groups created so far, which is also the key the next group gets in roomLists.
    /// </summary>
    private int roomNums;
    /// <summary>
    /// Cap on roomNums for the growth steps only; the special rooms added afterwards push roomNums
    /// past it.
    /// </summary>
    private int roomNumMax;


    /// <summary>
    /// Positions outside the map give none instead of a missing-key exception.
    /// </summary>
    public RoomEnum getRoomData(Vector2 pos)
    {
        if (!map.ContainsKey(pos))
        {
            return RoomEnum.none;
        }

        return map[pos].roomType;
    }

    /// <summary>
    /// Dictionary.Add throws on a key already present, so this can run only once per Dungeon
    /// instance, and both FinishDungeon and FinishDungeonEndless call it.
    /// </summary>
    private void InitializeDungeon(int sizex, int sizey)
    {
        this.sizex = sizex;
        this.sizey = sizey;
        for (int i = 0; i < sizex; i++)
        {
            for (int j = 0; j < sizey; j++)
            {
                Vector2 pos = new Vector2(i, j);
                RoomBase roomBase = new RoomBase();
                roomBase.pos = pos;
                roomBase.roomType = RoomEnum.none;
                map.Add(pos, roomBase);
            }
        }
    }

    /// <summary>
    /// One growth pass. When the frontier is empty and the cap isn't reached, it refills from the
    /// groups made two to four steps back, keeping only normal ones. For example, with roomNums 7
    /// it checks groups 5, 4 and 3.
    /// </summary>
    void growRooms()
    {
        if (forwardRoom.Count == 0 && roomNumMax - roomNums > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                int groupIndex = roomNums - (2 + i);
                if (roomLists[groupIndex][0].roomType == RoomEnum.normal)
                {
                    forwardRoom.Add(roomLists[groupIndex]);
                }
            }
        }

        // forwardRoom.Count is read on every iteration, so groups appended by the calls below are
        // grown in this same pass; the loop runs until it has processed every group, including the
        // ones it added. Two-room groups may branch into several rooms at once, while single rooms
        // extend by at most one group.
        for (int i = 0; i < forwardRoom.Count; i++)
        {
            if (forwardRoom[i].Count > 1)
            {
                CreateNextOneRoom(forwardRoom[i]);
            }
            else
            {
                CreateNextRoom(forwardRoom[i][0]);
            }
        }

        // Emptying the frontier here means the next call refills it from roomLists.
        forwardRoom.Clear();
    }

    /// <summary>
    /// Places the start group: the centre cell and the cell below it, both with left and right
    /// open. On a 10x10 grid these are (5,5) and (5,4), stored as group 0 with (5,5) first. The
    /// grid needs sizey of at least 2, or the map indexer throws for the lower cell.
    /// </summary>
    void CreateFirstRoom()
    {
        List<RoomBase> rooms = new List<RoomBase>();
        Vector2 currentPos = new Vector2(sizex / 2, sizey / 2);
        map[currentPos].roomType = RoomEnum.start;
        map[currentPos].right = true;
        map[currentPos].left = true;
        rooms.Add(map[currentPos]);
        currentPos += new Vector2(0, -1);
        map[currentPos].roomType = RoomEnum.start;
        map[currentPos].left = true;
        map[currentPos].right = true;
        rooms.Add(map[currentPos]);
        roomLists.Add(roomNums, rooms);
        roomNums++;
        // LevelManager's map records the lower start cell as lastRoomPos.
        LevelManager.Instance.map.lastRoomPos = currentPos;
        forwardRoom.Add(rooms);
    }

    /// <summary>
    /// Spreads a multi-room group sideways. It draws a target of 3 or 4 (the upper bound of Next is
    /// exclusive), then gathers each room's empty left and right neighbours, lowering the target
    /// for each side that is off-grid or taken. For the start group with all four sides free and a
    /// draw of 3, three of the four gathered cells become new single-room normal groups; with two
    /// sides blocked, the target falls to 1 or 2.
    /// </summary>
    void CreateNextOneRoom(List<RoomBase> rooms)
    {
        ran = new System.Random(seed);
        int roomsToAdd = ran.Next(3, 5);
        seed = ran.Next();

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < rooms.Count; i++)
        {
            Vector2 rightPos = rooms[i].pos + new Vector2(1, 0);
            Vector2 leftPos = rooms[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(rightPos) && map[rightPos].roomType == RoomEnum.none)
            {
                list.Add(map[rightPos]);
            }
            else
            {
                roomsToAdd--;
            }

            if (map.ContainsKey(leftPos) && map[leftPos].roomType == RoomEnum.none)
            {
                list.Add(map[leftPos]);
            }
            else
            {
                roomsToAdd--;
            }
        }


        // Only the first roomsToAdd entries of the list GameTool.GetRandomList returns are used; a
        // target of zero or less adds nothing.
        list = GameTool.GetRandomList<RoomBase>(list);
        for (int i = 0; i < list.Count; i++)
        {
            if (i < roomsToAdd)
            {
                // Returning at the cap leaves the remaining candidates empty.
                if (roomNums == roomNumMax)
                {
                    return;
                }

                List<RoomBase> newGroup = new List<RoomBase>();
                Vector2 pos = list[i].pos;
                map[pos].roomType = RoomEnum.normal;
                map[pos].right = true;
                map[pos].left = true;
                newGroup.Add(map[pos]);
                roomLists.Add(roomNums, newGroup);
                roomNums++;
                forwardRoom.Add(newGroup);
            }
        }
    }

    /// <summary>
    /// Extends a single room by at most one group. It rolls 0 to 3 and picks an empty horizontal
    /// neighbour, preferring the left one when both are empty because the left is checked second.
    /// Roll 0 adds nothing, roll 1 adds a one-room group, and rolls 2 and 3 add a two-room corner
    /// group, so when there is free space half the rolls make corners.
    /// </summary>
    void CreateNextRoom(RoomBase fromRoom)
    {
        ran = new System.Random(seed);
        int roll = ran.Next(0, 4);
        // The seed advances before the early returns below, so a skipped extension still changes
        // later rolls.
        seed = ran.Next();

        RoomBase room = null;
        Vector2 rightPos = fromRoom.pos + new Vector2(1, 0);
        Vector2 leftPos = fromRoom.pos + new Vector2(-1, 0);

        if (map.ContainsKey(rightPos) && map[rightPos].roomType == RoomEnum.none)
        {
            room = map[rightPos];
        }

        if (map.ContainsKey(leftPos) && map[leftPos].roomType == RoomEnum.none)
        {
            room = map[leftPos];
        }

        if (room == null)
        {
            return;
        }

        if (roomNums == roomNumMax)
        {
            return;
        }

        if (roll == 0)//不创建房间
        {
            return;
        }
        else if (roll == 1)//创建死路
        {
            List<RoomBase> newGroup = new List<RoomBase>();
            Vector2 pos = room.pos;
            map[pos].roomType = RoomEnum.normal;
            map[pos].right = true;
            map[pos].left = true;
            newGroup.Add(map[pos]);
            roomLists.Add(roomNums, newGroup);
            roomNums++;

            forwardRoom.Add(newGroup);
        }
        else//创建拐角
        {
            // A corner needs an empty cell directly above or below the chosen side cell; without
            // one, nothing is added, not even the side cell.
            List<RoomBase> list = new List<RoomBase>();
            Vector2 upPos = room.pos + new Vector2(0, 1);
            Vector2 downPos = room.pos + new Vector2(0, -1);
            if (map.ContainsKey(upPos) && map[upPos].roomType == RoomEnum.none)
            {
                list.Add(map[upPos]);
            }

            if (map.ContainsKey(downPos) && map[downPos].roomType == RoomEnum.none)
            {
                list.Add(map[downPos]);
            }

            if (list.Count == 0)
            {
                return;
            }

            list = GameTool.GetRandomList(list);
            List<RoomBase> newGroup = new List<RoomBase>();
            // Putting the upper room first matches the start group's order, so group[0] is the top
            // room of any two-room group.
            if (list[0].pos.y > room.pos.y)
            {
                newGroup.Add(list[0]);
                newGroup.Add(room);
            }
            else
            {
                newGroup.Add(room);
                newGroup.Add(list[0]);
            }

            for (int i = 0; i < newGroup.Count; i++)
            {
                newGroup[i].roomType = RoomEnum.normal;
                newGroup[i].right = true;
                newGroup[i].left = true;
            }

            roomLists.Add(roomNums, newGroup);
            roomNums++;
            forwardRoom.Add(newGroup);
        }
    }

    /// <summary>
    /// 创建出口
    /// </summary>
    /// <param name="x">房间列表高宽</param>
    /// <param name="y">房间列表高宽</param>
    /// <param name="roomNum">房间总数</param>
    /// <param name="seeds">种子</param>
    public void FinishDungeon(int x, int y, int roomNum, int seeds)
    {
        // roomNums restarts at 0 here, but map and roomLists are not cleared, so the Add calls in
        // InitializeDungeon require a fresh instance.
        this.seed = seeds;
        roomNums = 0;
        roomNumMax = roomNum;
        InitializeDungeon(x, y);
        CreateFirstRoom();
        // Runs up to roomNumMax passes, and each is skipped once the cap is hit. One pass can add
        // many groups because growRooms follows the frontier it extends.
        for (int i = 0; i < roomNumMax; i++)
        {
            if (roomNums < roomNumMax)
            {
                growRooms();
            }
        }

        // Each special room goes beside the newest group that qualifies. roomNums - 1 is re-read
        // for each call, so each search starts from the current newest group, which is often the
        // one the previous call just added.
        CreateNextEndRoom(roomNums - 1);

        CreateNextBoxRoom(roomNums - 1);

        CreateNextShopRoom(roomNums - 1);
        CreateNextGoodsRoom(roomNums - 1);
        //暗房间
        CreateNextHideRoom(roomNums - 1);

        // UnityEngine.Random.Range with int bounds excludes 100. So 0-29 (30%) adds a down room,
        // 71-99 (29%) an up room, and 30-70 (41%) neither. At most one of them is made, which
        // matters because both use cell (999,999).
        int roll = UnityEngine.Random.Range(0, 100);
        if (roll < 30)
        {
            CreateNextDownRoom();
        }
        else if (roll > 70)
        {
            CreateNextUPRoom();
        }

         // Values 51-99 out of 0-99, so a black room is tried 49% of the time.
         roll = UnityEngine.Random.Range(0, 100);
        if (roll > 50)
        {
            CreateNextBlackRoom(roomNums - 1);

        }

        Debug.Log("房间长度" + roomLists.Count);
        // Resets every cell not held by any group to none with both sides closed. Each cell is
        // checked against every room of every group, so the cost grows with cells times rooms.
        foreach (var item in map.Values)
        {
            bool isListed = false;
            foreach (var group in roomLists.Values)
            {
                for (int i = 0; i < group.Count; i++)
                {
                    if (item.pos == group[i].pos)
                    {
                        isListed = true;
                    }
                }
            }

            if (!isListed)
            {
                item.roomType = RoomEnum.none;
                item.left = false;
                item.right = false;
            }
        }

        // Closes any side that faces an up or down room, and both sides of those rooms. Those
        // rooms sit at (999,999), so the neighbour checks matter only where the map has cells
        // beside that position.
        foreach (var item in map.Values)
        {
            if (map.ContainsKey(item.pos + new Vector2(-1, 0)))
            {
                if (map[item.pos + new Vector2(-1, 0)].roomType == RoomEnum.down ||
                    map[item.pos + new Vector2(-1, 0)].roomType == RoomEnum.up)
                {
                    item.left = false;
                }
            }

            if (map.ContainsKey(item.pos + new Vector2(1, 0)))
            {
                if (map[item.pos + new Vector2(1, 0)].roomType == RoomEnum.down ||
                    map[item.pos + new Vector2(1, 0)].roomType == RoomEnum.up)
                {
                    item.right = false;
                }
            }

            if (item.roomType == RoomEnum.up || item.roomType == RoomEnum.down)
            {
                item.left = false;
                item.right = false;
            }
        }

        // Trims the sides of normal and start rooms. A side stays open when the neighbour is
        // normal or start, and it closes at the grid edge or when the neighbour is another type
        // whose facing side is false. Example: a normal room at (3,4) next to an empty cell at
        // (2,4) closes its left, since the empty cell's right is false; next to an end room at
        // (2,4) with right true, it stays open.
        foreach (var item in map.Values)
        {
            if (item.roomType == RoomEnum.normal || item.roomType == RoomEnum.start)
            {
                if (map.ContainsKey(item.pos + new Vector2(-1, 0)))
                {
                    if (map[item.pos + new Vector2(-1, 0)].roomType != RoomEnum.normal &&
                        map[item.pos + new Vector2(-1, 0)].roomType != RoomEnum.start)
                    {
                        if (!map[item.pos + new Vector2(-1, 0)].right)
                        {
                            item.left = false;
                        }
                    }
                    else if (map[item.pos + new Vector2(-1, 0)].roomType == RoomEnum.none)
                    {
                        item.left = false;
                    }
                }
                else
                {
                    item.left = false;
                }

                if (map.ContainsKey(item.pos + new Vector2(1, 0)))
                {
                    if (map[item.pos + new Vector2(1, 0)].roomType != RoomEnum.normal &&
                        map[item.pos + new Vector2(1, 0)].roomType != RoomEnum.start)
                    {
                        if (!map[item.pos + new Vector2(1, 0)].left)
                        {
                            item.right = false;
                        }
                    }
                    else if (map[item.pos + new Vector2(1, 0)].roomType == RoomEnum.none)
                    {
                        item.right = false;
                    }
                }
                else
                {
                    item.right = false;
                }
            }
        }
    }

    /// <summary>
    /// Builds a one-cell layout: a 1x1 grid whose only cell is an arena room with both sides
    /// closed, stored as a group under the current roomNums.
    /// </summary>
    public void FinishDungeonEndless()
    {
        InitializeDungeon(1, 1);
        List<RoomBase> rooms = new List<RoomBase>();
        Vector2 pos = new Vector2(0, 0);
        map[pos].roomType = RoomEnum.arena;
        map[pos].right = false;
        map[pos].left = false;
        rooms.Add(map[pos]);
        roomLists.Add(roomNums, rooms);
    }

    /// <summary>
    /// Attaches the end room. Starting at group roomNumsid, it gathers that group's empty left and
    /// right neighbours; if there are none, it recurses to the previous group, and it stops once
    /// the index isn't a key in roomLists. Any group type qualifies. The chosen cell opens only the
    /// side facing the group: for a group at x 5 and a cell at x 4, the cell gets right true and
    /// left false.
    /// </summary>
    void CreateNextEndRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            Debug.Log("roomNumsid" + roomNumsid);
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];
        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextEndRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.end;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Same search and placement as CreateNextEndRoom, for a box room, but a group whose first room
    /// isn't normal is skipped, so the end room and start group are passed over.
    /// </summary>
    void CreateNextBoxRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal)
        {
            CreateNextBoxRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextBoxRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.box;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Shop room version of the same search; only normal groups qualify.
    /// </summary>
    void CreateNextShopRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal)
        {
            CreateNextShopRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextShopRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.shop;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Goods room version of the same search; only normal groups qualify.
    /// </summary>
    void CreateNextGoodsRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal)
        {
            CreateNextGoodsRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextGoodsRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.goods;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Hide room version. Unlike the others, it also accepts the start group, so it can still be
    /// placed when the start group is the only group with free sides.
    /// </summary>
    void CreateNextHideRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            Debug.Log("没有足够的房间");
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal && group[0].roomType != RoomEnum.start)
        {
            CreateNextHideRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextHideRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.hide;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }
    /// <summary>
    /// Black room version; only normal groups qualify, so a newest up or down group is passed over.
    /// </summary>
    void CreateNextBlackRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal)
        {
            CreateNextBlackRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextBlackRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.black;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Run room version of the same search, limited to normal groups.
    /// </summary>
    void CreateNextRunRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal)
        {
            CreateNextRunRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextRunRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.run;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Challenge room version of the same search, limited to normal groups.
    /// </summary>
    void CreateNextchallengeRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal)
        {
            CreateNextchallengeRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextchallengeRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.challenge;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Rest room version of the same search, limited to normal groups.
    /// </summary>
    void CreateNextRestRoom(int roomNumsid)
    {
        if (!roomLists.ContainsKey(roomNumsid))
        {
            return;
        }

        List<RoomBase> group = roomLists[roomNumsid];

        if (group[0].roomType != RoomEnum.normal)
        {
            CreateNextRestRoom(roomNumsid - 1);
            return;
        }

        List<RoomBase> list = new List<RoomBase>();
        for (int i = 0; i < group.Count; i++)
        {
            Vector2 sidePos = group[i].pos + new Vector2(1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }

            sidePos = group[i].pos + new Vector2(-1, 0);
            if (map.ContainsKey(sidePos) && map[sidePos].roomType == RoomEnum.none)
            {
                list.Add(map[sidePos]);
            }
        }

        if (list.Count == 0)
        {
            CreateNextRestRoom(roomNumsid - 1);
            return;
        }

        list = GameTool.GetRandomList<RoomBase>(list);
        Vector2 newPos = list[0].pos;
        map[newPos].roomType = RoomEnum.rest;
        if (group[0].pos.x > map[newPos].pos.x)
        {
            map[newPos].left = false;
            map[newPos].right = true;
        }
        else
        {
            map[newPos].left = true;
            map[newPos].right = false;
        }

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[newPos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Adds an up room as its own group at (999,999), a cell added to map outside the grid, with
    /// both sides closed. map.Add throws if that cell already exists, so only one of this method
    /// and CreateNextDownRoom can run per dungeon.
    /// </summary>
    void CreateNextUPRoom()
    {
        Vector2 offGridPos = new Vector2(999, 999);

        RoomBase roomBase = new RoomBase();
        roomBase.pos = offGridPos;
        roomBase.roomType = RoomEnum.none;
        map.Add(offGridPos, roomBase);


        List<RoomBase> roomBase1 = new List<RoomBase>();


        roomBase1.Add(map[new Vector2(999, 999)]);

        Vector2 pos = roomBase1[0].pos;
        map[pos].left = false;
        map[pos].right = false;
        map[pos].roomType = RoomEnum.up;

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[pos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }

    /// <summary>
    /// Down room counterpart of CreateNextUPRoom, using the same off-grid cell.
    /// </summary>
    void CreateNextDownRoom()
    {
        Vector2 offGridPos = new Vector2(999, 999);

        RoomBase roomBase = new RoomBase();
        roomBase.pos = offGridPos;
        roomBase.roomType = RoomEnum.none;
        map.Add(offGridPos, roomBase);


        List<RoomBase> roomBase1 = new List<RoomBase>();
        roomBase1.Add(map[new Vector2(999, 999)]);

        Vector2 pos = roomBase1[0].pos;
        map[pos].left = false;
        map[pos].right = false;
        map[pos].roomType = RoomEnum.down;

        List<RoomBase> newGroup = new List<RoomBase>();
        newGroup.Add(map[pos]);
        roomLists.Add(roomNums, newGroup);
        roomNums++;
    }
}
