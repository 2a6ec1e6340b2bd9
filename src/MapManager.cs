/*
 * Builds a dungeon floor from the scene config and manages which room is shown. initmapData reads
 * the room templates for mapid and has Dungeon generate a layout. DistributionRoom then turns each
 * generated group of one or two cells into RoomDataType entries keyed by the first cell's
 * position, and links each cell to its horizontal neighbours' keys. updateRoomObj spawns one grid
 * object per group through nextRoom2 and lays the grids out with updateRoomObjPos, which relies on
 * the shared placedCells list. nextRoom hides the previous grid, updates door states, points the
 * Cinemachine confiner at the new room and starts its music; nextLayer returns the grids to the
 * pool and clears the per-floor data.
 */
using Cinemachine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;


public class MapManager
{
    /// <summary>
    /// Generates the cell layout: DistributionRoom reads its roomLists, and nextRoom2 asks
    /// getRoomData about the cells beside each room.
    /// </summary>
    Dungeon dungeon = new Dungeon();
    /// <summary>
    /// Folder name taken from the scene config's url field and inserted into the grid prefab path
    /// in nextRoom2.
    /// </summary>
    string sceneObjName = "";
    /// <summary>
    /// Key is the first cell's pos, and the value holds one or two cells that share one RoomObj, so
    /// nextRoom and the neighbour links only ever index by a first-cell position.
    /// </summary>
    public Dictionary<Vector2, List<RoomDataType>> roomList = new Dictionary<Vector2, List<RoomDataType>>();
    public Vector2 nowRoomPos = Vector2.zero;
    /// <summary>
    /// Selects the scene entry that initmapData reads from the config.
    /// </summary>
    public int mapid=1;

    /// <summary>
    /// Shared spawned object of the current room; the dictionary indexer throws
    /// KeyNotFoundException while nowRoomPos is not a key of roomList.
    /// </summary>
    public GameObject Grid { get => roomList[nowRoomPos][0].RoomObj; }

    /// <summary>
    /// 提供所有房间数据
    /// </summary>
    Dictionary<int, JObject> roomDic = new Dictionary<int, JObject>();

    public List<RoomDataType> GridData { get => roomList[nowRoomPos]; }

    public Vector2 lastRoomPos=Vector2.zero;//需要关闭的房间的位置

    /// <summary>
    /// Cells whose grid has already been positioned; updateRoomObjPos skips rooms whose first cell
    /// is listed here and only anchors new rooms to cells listed here.
    /// </summary>
    private List<RoomDataType> placedCells = new List<RoomDataType>();

    public void initmapData()
    {

        Debug.Log("mapid----------"+ mapid);

        // getsceneDic is read twice for the same mapid: maplist supplies the room templates and
        // url supplies the prefab folder.
        JArray mapList = (JArray)GameManager.Instance.config.getsceneDic(mapid)["maplist"];
        sceneObjName = GameManager.Instance.config.getsceneDic(mapid)["url"].ToString();

        foreach (var item in mapList)
        {
            // Dictionary.Add throws on a repeated template id, and it also throws on a second run
            // unless nextLayer has cleared roomDic first.
            roomDic.Add((int)item["id"], (JObject)item);
        }

        // Random.Range on ints excludes the upper bound, so seed is 0 to 998. Reseeding ties the
        // later template picks in DistributionRoom to the same seed that FinishDungeon receives.
        int seed = UnityEngine.Random.Range(0, 999);
        UnityEngine.Random.InitState(seed);

        // Endless mode builds its one arena cell instead of a floor.
        if (GameManager.Instance.gamePattern == GamePattern.endless)
        {
            dungeon.FinishDungeonEndless();
        }
        else
        {
            dungeon.FinishDungeon(100,100,8,seed);
        }

        // Must come after dungeon generation, because it reads dungeon.roomLists.
        DistributionRoom();


        Vector2 startPos = Vector2.zero;

        //查找首个实例对象

        foreach (var item in roomList.Values)
        {
            // Only the first cell is checked. If several start rooms were present, the last one
            // visited would win; with none, startPos stays at zero.
            if (item[0].roomType == RoomEnum.start)
            {
                startPos = item[0].pos;
            }
        }

        // Spawning and layout happen before nextRoom, which needs RoomObj to be set on the start
        // room.
        updateRoomObj();

        nextRoom(startPos);

        SmallMapMenuView.Instance.deleteData();

        // The minimap is cleared, then rebuilt from the full roomList with the start room that
        // nextRoom has just stored in nowRoomPos.
        SmallMapMenuView.Instance.init(roomList, nowRoomPos);
    }

    /// <summary>
    /// 调整房间位置
    /// </summary>
    public void updateRoomObj()
    {


        // The first pass spawns a hidden grid for every room, so every RoomObj and camera collider
        // exists before any position is computed.
        foreach (var item in roomList.Keys)
        {
            nextRoom2(item);
        }


        foreach (var item in roomList.Keys)
        {
            if (roomList[item][0].roomType == RoomEnum.start)
            {
                // The start room is the fixed anchor. Both of its cells are marked placed so that
                // its neighbours can measure from it.
                roomList[item][0].RoomObj.transform.position = new Vector2(0, -12);
                placedCells.Add(roomList[item][0]);
                placedCells.Add(roomList[item][1]);
            }
            else
            {
                // X comes from a placed neighbour if one exists yet; the y below is set either
                // way.
                updateRoomObjPos(roomList[item]);

                // Vertical position comes from the grid row. For example, pos.y 52 gives (52 - 50)
                // * 12 = 24, or 12 for a two-cell room.
                float y = (roomList[item][0].pos.y - 50) * 12;

                if (roomList[item].Count > 1)
                {
                    y -= 12;
                }

                roomList[item][0].RoomObj.transform.position = new Vector2(roomList[item][0].RoomObj.transform.position.x, y);
            }
        }

        // Gives a second chance to rooms whose neighbours were not yet placed during the previous
        // pass. Rooms already placed return at once, and the y set in the previous pass is kept.
        foreach (var item in roomList.Keys)
        {
            updateRoomObjPos(roomList[item]);
        }
    }

    /// <summary>
    /// Moves a room horizontally so it sits beside a neighbour that is already placed. placedCells
    /// is the set of placed cells, and a room already in it is left alone.
    /// </summary>
    public void updateRoomObjPos(List<RoomDataType> room)
    {
        if (placedCells.Contains(room[0]))
        {
            return;
        }

        // Rooms of type up or down are moved far away to (9999, 9999) and counted as placed
        // without any neighbour lookup.
        if (room[0].roomType == RoomEnum.up || room[0].roomType == RoomEnum.down)
        {
            room[0].RoomObj.transform.position = new Vector2(9999, 9999);
            for (int k = 0; k < room.Count; k++)
            {
                placedCells.Add(room[k]);
            }

            return;
        }


        List<RoomDataType> neighbour = new List<RoomDataType>();
        Vector2 neighbourPos = Vector2.zero;

        // Each cell of the room is tested against the first and second cells of every room for a
        // placed neighbour at ±1 in x. break only leaves the inner scan, so a match found for a
        // later cell replaces one found for an earlier cell.
        for (int k = 0; k < room.Count; k++)
        {
            foreach (var item in roomList.Values)
            {
                if (item[0].pos == room[k].pos + new Vector2(1, 0) && placedCells.Contains(item[0]))
                {
                    neighbour = item;

                    break;
                }
                else if(item[0].pos == room[k].pos + new Vector2(-1, 0) && placedCells.Contains(item[0]))
                {
                    neighbour = item;

                    break;
                }

                if (item.Count>1)
                {
                    if (item[1].pos == room[k].pos + new Vector2(1, 0) && placedCells.Contains(item[1]))
                    {
                        neighbour = item;

                        break;
                    }
                    else if(item[1].pos == room[k].pos + new Vector2(-1, 0) && placedCells.Contains(item[1]))
                    {
                        neighbour = item;

                        break;
                    }
                }
            }
        }

        // With no placed neighbour yet, the room keeps its x and stays out of placedCells, so the
        // final pass in updateRoomObj can try again.
        if (neighbour.Count == 0)
        {
            Debug.Log(room[0].RoomObj.name);

            return;
        }

        float setX = 0;

        PolygonCollider2D neighbourCollider = neighbour[0].RoomObj.GetComponent<GridMenuView>().CameraCollider2d.GetComponent<PolygonCollider2D>();

        // The neighbour's width is taken as |points[0].x| + |points[1].x| of its camera collider,
        // so this depends on those two points lying on the collider's horizontal extent.
        Vector2 neighbourSize= new Vector2(Mathf.Abs(neighbourCollider.points[0].x)+ Mathf.Abs(neighbourCollider.points[1].x),Mathf.Abs(neighbourCollider.points[1].y)+ Mathf.Abs(neighbourCollider.points[2].y));

        neighbourPos = neighbour[0].RoomObj.transform.position;

        PolygonCollider2D roomCollider = room[0].RoomObj.GetComponent<GridMenuView>().CameraCollider2d.GetComponent<PolygonCollider2D>();

        // The side is decided by comparing the first cells' x only. Example: a neighbour at x 10
        // with collider x points 0 and 30 puts a room on its right at 10 + 30 + 2 = 42. A room
        // with points 0 and 20 on its left goes to 10 - (0 + 21) = -11.
        if (room[0].pos.x<neighbour[0].pos.x)
        {
            setX = neighbourPos.x - (Mathf.Abs(roomCollider.points[0].x) + Mathf.Abs(roomCollider.points[1].x + 1));
        }
        else
        {
            setX = neighbourPos.x + neighbourSize.x+2;
        }

        // Only x changes here; y is set by updateRoomObj.
        room[0].RoomObj.transform.position = new Vector2(setX, room[0].RoomObj.transform.position.y);


        // Every cell is marked placed, so later rooms can anchor to either cell of this group.
        for (int k = 0; k < room.Count; k++)
        {
            placedCells.Add(room[k]);
        }
    }

    /// <summary>
    /// 管理数据，查找地图布局
    /// </summary>
    /// <param name="roomPos"></param>
    public void nextRoom2(Vector2 roomPos)
    {

        string suffix = "";

        // The _left prefab variant is chosen only for single-cell rooms that have no right opening
        // and whose type is not normal, up, down or arena.
        if (roomList[roomPos].Count == 1 && roomList[roomPos][0].roomType != RoomEnum.normal && roomList[roomPos][0].roomType != RoomEnum.up && roomList[roomPos][0].roomType != RoomEnum.down && roomList[roomPos][0].roomType != RoomEnum.arena && !roomList[roomPos][0].right)
        {
            suffix+= "_left";
        }

        // One pooled instance serves the whole group. Every cell's RoomObj points to it, and its
        // name combines the key and the type.
        GameObject grid = PoolBeManager.Instance.spawnObj("Prefab/BG/map/"+ sceneObjName + "/grid", roomList[roomPos][0].url+suffix, GameObject.Find("map").transform, Vector3.one, Vector3.zero).gameObject;
        for (int i = 0; i < roomList[roomPos].Count; i++)
        {
            roomList[roomPos][i].RoomObj = grid;
        }
        
        grid.name = $"{roomPos}--{roomList[roomPos][0].roomType}";

        List<RoomDataType> list = roomList[roomPos];

        GridMenuView gridMenuView= grid.GetComponent<GridMenuView>();

        gridMenuView.inif(list);

        Debug.Log($"{list[0].pos}房间属性{list[0].roomType}");

        // Only start and normal rooms get door tile edits. doorList entries 0 and 1 are the first
        // cell's left and right doors, and 2 and 3 belong to the second cell.
        if (list[0].roomType == RoomEnum.start||list[0].roomType == RoomEnum.normal)
        {
            Tilemap targetTileMap = grid.GetComponent<Transform>().Find("land").GetComponent<Tilemap>();
            TileBase tileBase = Resources.Load<TileBase>("Image/map/测试地块/land");
            UnityEngine.Grid currentGrid = grid.GetComponent<UnityEngine.Grid>();

            // When dungeon reports the horizontal neighbour cell as hide, the door opening is
            // filled with the land tile, while the door object itself stays active.
            if (dungeon.getRoomData(list[0].pos + new Vector2(-1, 0)) == RoomEnum.hide)
            {
                SetDoorTile(gridMenuView.doorList[0], Vector2.left, currentGrid, targetTileMap, tileBase);
            }

            if (dungeon.getRoomData(list[0].pos + new Vector2(1, 0)) == RoomEnum.hide)
            {
                SetDoorTile(gridMenuView.doorList[1], Vector2.right, currentGrid, targetTileMap, tileBase);
            }


            if (roomList[roomPos].Count>1)
            {
                if (dungeon.getRoomData(list[1].pos + new Vector2(-1, 0)) == RoomEnum.hide)
                {
                    SetDoorTile(gridMenuView.doorList[2], Vector2.left, currentGrid, targetTileMap, tileBase);
                }

                if (dungeon.getRoomData(list[1].pos + new Vector2(1, 0)) == RoomEnum.hide)
                {
                    SetDoorTile(gridMenuView.doorList[3], Vector2.right, currentGrid, targetTileMap, tileBase);
                }
            }

            //没有通路的门封闭
            if (!roomList[roomPos][0].left)
            {
                // A side without a connection is sealed in three ways: the matching left/right
                // marker object is hidden, the opening is filled with tiles, and the door object
                // is deactivated.
                roomList[roomPos][0].RoomObj.GetComponent<GridMenuView>().left1.SetActive(false);
                SetDoorTile(gridMenuView.doorList[0], Vector2.left, currentGrid, targetTileMap, tileBase);
                gridMenuView.doorList[0].gameObject.SetActive(false);
            }

            if (!roomList[roomPos][0].right)
            {
                roomList[roomPos][0].RoomObj.GetComponent<GridMenuView>().right1.SetActive(false);
                SetDoorTile(gridMenuView.doorList[1], Vector2.right, currentGrid, targetTileMap, tileBase);
                gridMenuView.doorList[1].gameObject.SetActive(false);
            }

            if (roomList[roomPos].Count > 1)
            {
                if (!roomList[roomPos][1].left)
                {
                    roomList[roomPos][0].RoomObj.GetComponent<GridMenuView>().left2.SetActive(false);
                    SetDoorTile(gridMenuView.doorList[2], Vector2.left, currentGrid, targetTileMap, tileBase);
                    gridMenuView.doorList[2].gameObject.SetActive(false);
                }

                if (!roomList[roomPos][1].right)
                {
                    roomList[roomPos][0].RoomObj.GetComponent<GridMenuView>().right2.SetActive(false);
                    SetDoorTile(gridMenuView.doorList[3], Vector2.right, currentGrid, targetTileMap, tileBase);
                    gridMenuView.doorList[3].gameObject.SetActive(false);
                }
            }
        }

        // Every grid starts inactive; nextRoom activates only the current one.
        grid.SetActive(false);//关闭可视区域
    }

    public void OpenDoor(Vector2 tagRoom)
    {
        // Unknown positions are logged and ignored; this includes a second cell's pos, because
        // that is not a key.
        if (!roomList.ContainsKey(tagRoom))
        {
            Debug.LogError("错误的房门" + tagRoom);

            return;
        }

        Debug.Log($"{"当前房间属性"}{roomList[tagRoom][0].RoomStart}");

        // Only the first cell is updated. Rooms already visited (old) or marked safe_room keep
        // their state, and every other state becomes open. Setting RoomStart also pushes the value
        // to the GridMenuView.
        if (roomList[tagRoom][0].RoomStart!=RoomStart.old&& roomList[tagRoom][0].RoomStart != RoomStart.safe_room)
        {
            roomList[tagRoom][0].RoomStart = RoomStart.open;
        }
    }

    /// <summary>
    /// 切换到指定房间
    /// </summary>
    /// <param name="roomPos"></param>
    public RoomDataType nextRoom(Vector2 roomPos)
    {
        // With no rooms there is nothing to show, so null is returned.
        if (roomList.Count==0)
        {
            return null;
        }

        Vector2 tagRoomPos = roomPos;

        // The previous room is hidden and the battle state is reset before switching, and lastRoomPos
        // records which room was left.
        if (roomList.ContainsKey(nowRoomPos))
        {
            if (roomList[nowRoomPos][0].RoomObj != null)
            {
                lastRoomPos = nowRoomPos;

                roomList[nowRoomPos][0].RoomObj.SetActive(false);

                BattleManagers.Instance.ResetRoom();
            }
        }

        // roomPos must be a key of roomList, that is a first-cell position; any other value makes
        // the indexer throw here.
        Debug.Log($"{"当前房间"}{tagRoomPos}{"房间属性"}{roomList[tagRoomPos][0].roomType}");

        nowRoomPos = tagRoomPos;

        //处理门的状态
        for (int i = 0; i < roomList[tagRoomPos].Count; i++)
        {
            // Entering a room marks each of its cells old unless the cell is safe_room, and
            // OpenDoor later leaves old cells untouched.
            if (roomList[tagRoomPos][i].RoomStart != RoomStart.safe_room)
            {
                roomList[tagRoomPos][i].RoomStart = RoomStart.old;
            }

            if (roomList[tagRoomPos][i].left)
            {
                // left_room holds the neighbour's key, so it indexes roomList directly. Only
                // neighbours still in no_open change: none, normal and start rooms become open,
                // and every other type becomes closed.
                if (roomList[roomList[tagRoomPos][i].left_room][0].RoomStart == RoomStart.no_open)
                {
                    if (!isRoomType(roomList[roomList[tagRoomPos][i].left_room][0].roomType))
                    {
                        roomList[roomList[tagRoomPos][i].left_room][0].RoomStart = RoomStart.closed;
                    }
                    else
                    {
                        roomList[roomList[tagRoomPos][i].left_room][0].RoomStart = RoomStart.open;
                    }
                }
            }
            if (roomList[tagRoomPos][i].right)
            {
                if (roomList[roomList[tagRoomPos][i].right_room][0].RoomStart == RoomStart.no_open)
                {
                    if (!isRoomType(roomList[roomList[tagRoomPos][i].right_room][0].roomType))
                    {
                        roomList[roomList[tagRoomPos][i].right_room][0].RoomStart = RoomStart.closed;
                    }
                    else
                    {
                        roomList[roomList[tagRoomPos][i].right_room][0].RoomStart = RoomStart.open;
                    }
                }
            }
        }

        // The room is shown only after door states are set, and updateDoor receives all of its
        // cells.
        roomList[tagRoomPos][0].RoomObj.SetActive(true);

        roomList[tagRoomPos][0].RoomObj.GetComponent<GridMenuView>().updateDoor(roomList[tagRoomPos]);

        // The confiner is bound to the room's camera collider. InvalidatePathCache makes
        // Cinemachine rebuild its cached bounds for the new shape.
        GameObject.Find("CM vcam1").GetComponent<CinemachineConfiner>().m_BoundingShape2D = roomList[tagRoomPos][0].RoomObj.GetComponent<GridMenuView>().CameraCollider2d.GetComponent<PolygonCollider2D>();

        GameObject.Find("CM vcam1").GetComponent<CinemachineConfiner>().InvalidatePathCache();

        playMusic(roomList[tagRoomPos][0]);

        // The first cell stands for the whole room.
        return roomList[tagRoomPos][0];
    }

    /// <summary>
    /// 是否是普通房间
    /// </summary>
    /// <param name="room"></param>
    /// <returns></returns>
    public bool isRoomType(RoomEnum room)
    {
        // Returns true only for none, normal and start. Every other value falls through to false,
        // including values with no case here, such as box or arena.
        switch (room)
        {
            case RoomEnum.none:
                return true;
            case RoomEnum.normal:
                return true;
            case RoomEnum.start:
                return true;
            case RoomEnum.end:
                break;
            case RoomEnum.shop:
                break;
            case RoomEnum.hide:
                break;
            case RoomEnum.goods:
                break;
            case RoomEnum.black:
                break;
            case RoomEnum.up:
                break;
            case RoomEnum.down:
                break;
            case RoomEnum.run:
                break;
            case RoomEnum.challenge:
                break;
            case RoomEnum.rest:
                break;
            default:
                break;
        }

        return false;
    }

    public void playMusic(RoomDataType room)
    {
        // Picks a looping background track by room type, and several types share one track. A type
        // with no case makes no playBgLoop call.
        switch (room.roomType)
        {
            default:
                break;
            case RoomEnum.normal:
                MusicManager.Instance.playBgLoop("Secret C - 杜撰");

                break;
            case RoomEnum.start:

                MusicManager.Instance.playBgLoop("Secret C - 杜撰");

                break;
            case RoomEnum.end:
                MusicManager.Instance.playBgLoop("Secret C - Ⅲ");

                break;
            case RoomEnum.box:
                MusicManager.Instance.playBgLoop("Secret C - Meteor");
                break;
            case RoomEnum.shop:
                MusicManager.Instance.playBgLoop("Secret C - 3000");
                break;
            case RoomEnum.hide:
                MusicManager.Instance.playBgLoop("Secret C - 声落");

                break;
            case RoomEnum.goods:
                MusicManager.Instance.playBgLoop("Secret C - 杜撰");
                break;
            case RoomEnum.black:
                MusicManager.Instance.playBgLoop("Secret C - Gemini");
                break;
            case RoomEnum.up:
                MusicManager.Instance.playBgLoop("Secret C - Mahalia");

                break;
            case RoomEnum.down:
                MusicManager.Instance.playBgLoop("Secret C - Killer");
                break;
            case RoomEnum.run:
                MusicManager.Instance.playBgLoop("Secret C - 杜撰");

                break;
            case RoomEnum.challenge:
                MusicManager.Instance.playBgLoop("Secret C - 杜撰");
                break;
            case RoomEnum.rest:
                MusicManager.Instance.playBgLoop("Secret C - 杜撰");
                break;
            case RoomEnum.arena:
                MusicManager.Instance.playBgLoop("Secret C - 杜撰");
                break;
        }
    }

    public void SetDoorTile(DoorMenuView door,Vector2 dir,UnityEngine.Grid grid, Tilemap targetTileMap, TileBase tileBase)
    {
        // The door's world position is moved down one unit and made relative to the tilemap
        // object's position before conversion, which gives the base cell of the fill.
        Vector3Int doorCell = grid.WorldToCell(door.transform.position+new Vector3(0,-1,0)- targetTileMap.gameObject.transform.position);

        Debug.Log($"开启暗门{grid.gameObject.name}--{ doorCell}");

        // Fills a block four cells wide and three high, growing outward in dir; any dir other than
        // Vector2.left grows right. For doorCell (5, 2) and Vector2.left, that covers x 2 to 5 and
        // y 2 to 4, twelve tiles in all.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                Vector3Int pos = Vector3Int.zero;

                if (dir== Vector2.left)
                {
                    pos = doorCell + new Vector3Int(-i, j, 0);

                    SetTile(pos, targetTileMap, tileBase);
                }
                else
                {
                    pos = doorCell + new Vector3Int(i, j, 0);

                    SetTile(pos, targetTileMap, tileBase);
                }
            }
        }
    }

    void SetTile(Vector3Int cell, Tilemap targetTileMap, TileBase tileBase)
    {
        targetTileMap.SetTile(cell, tileBase);
    }

    /// <summary>
    /// 填充地图信息
    /// </summary>
    void DistributionRoom()
    {
        // Each dungeon group of one or two cells becomes one roomList entry, built from a template
        // with the same roomType.
        foreach (var item in dungeon.roomLists.Values)
        {
            List<RoomDataType> candidates = new List<RoomDataType>();

            foreach (var template in roomDic.Values)
            {
                // A single-cell group accepts templates whose left2 and right2 are both false. A
                // two-cell group requires left1, right1, left2 and right2 all to be true. The
                // template's flags are not copied: left, right and pos come from the dungeon cell.
                if ((int)item[0].roomType == (int)template["roomType"])
                {
                    //如果是单间
                    if (item.Count==1&&!(bool)template["left2"]&& !(bool)template["right2"])
                    {
                        RoomDataType roomDataType = new RoomDataType();
                        roomDataType.id =(int)template["id"];
                        roomDataType.url = template["url"].ToString();
                        roomDataType.roomType = (RoomEnum)(int)template["roomType"];
                        roomDataType.left =item[0].left;
                        roomDataType.right = item[0].right;
                        roomDataType.pos = item[0].pos;

                        candidates.Add(roomDataType);

                        // Skips the two-cell test for this template.
                        continue;
                    }
                
                    //双间
                    if (item.Count>1&& (bool)template["left1"]&& (bool)template["right1"] && (bool)template["left2"] && (bool)template["right2"])
                    {
                        RoomDataType roomDataType = new RoomDataType();
                        roomDataType.id = (int)template["id"];
                        roomDataType.url = template["url"].ToString();
                        roomDataType.roomType = (RoomEnum)(int)template["roomType"];
                        roomDataType.left = item[0].left;
                        roomDataType.right = item[0].right;
                        roomDataType.pos = item[0].pos;

                        candidates.Add(roomDataType);
                    }
                }
            }

            List<RoomDataType> cells = new List<RoomDataType>();
            candidates = GameTool.GetRandomList(candidates);

            // Random.Range on ints excludes Count, so pick is a valid index only when at least one
            // template matched. Every group's type therefore needs a fitting template in maplist.
            int pick = UnityEngine.Random.Range(0, candidates.Count);

            Vector2 pos= candidates[pick].pos;

            cells.Add(candidates[pick]);

            // The second cell reuses the picked template's id, url and type, so both cells share
            // one prefab, but it keeps its own openings and position.
            if (item.Count > 1)
            {
                //加入第二张地图，类型必须相同

                RoomDataType roomDataType = new RoomDataType();
                roomDataType.id = candidates[pick].id;
                roomDataType.url = candidates[pick].url;
                roomDataType.roomType = candidates[pick].roomType;
                roomDataType.left = item[1].left;
                roomDataType.right = item[1].right;
                roomDataType.pos = item[1].pos;

                cells.Add(roomDataType);
            }

            // Keyed by the first cell's pos; Add throws if two groups share it.
            roomList.Add(pos, cells);
        }


        //房间映射
        foreach (var room in roomList.Values)
        {
            // For each opening, a cell of any room at pos ± (1, 0) links to that room's key, not
            // to the cell itself. Matching another room's second cell at (49, 51) still stores
            // that room's first-cell pos. A link stays at (0, 0) when its side is closed or
            // nothing matches.
            Vector2 left = room[0].pos + new Vector2(-1, 0);
            Vector2 right = room[0].pos + new Vector2(1, 0);

            foreach (var other in roomList.Values)
            {
                for (int i = 0; i < other.Count; i++)
                {
                    if (room[0].left)
                    {
                        if (other[i].pos == left)
                        {
                            room[0].left_room = other[0].pos;
                        }
                    }
                    if (room[0].right)
                    {
                        if (other[i].pos == right)
                        {
                            room[0].right_room = other[0].pos;
                        }
                    }
                }
            }

            // The same linking is repeated for the second cell of a two-cell room.
            if (room.Count == 2)
            {
                 left = room[1].pos + new Vector2(-1, 0);
                 right = room[1].pos + new Vector2(1, 0);
                foreach (var other in roomList.Values)
                {
                    for (int i = 0; i < other.Count; i++)
                    {
                        if (room[1].left)
                        {
                            if (other[i].pos == left)
                            {
                                room[1].left_room = other[0].pos;
                            }
                        }
                        if (room[1].right)
                        {
                            if (other[i].pos == right)
                            {
                                room[1].right_room = other[0].pos;
                            }
                        }
                    }
                }
            }
        }
    }

    public void nextLayer()
    {
        // Resets the per-floor data: scene folder, templates and rooms. Each group's shared grid
        // goes back to PoolBeManager once, through its first cell.
        sceneObjName = "";
        roomDic.Clear();

        foreach (var item in roomList.Values)
        {
            PoolBeManager.Instance.unSpawn(item[0].RoomObj);
        }

        roomList.Clear();
    }
}

/// <summary>
/// One cell of a room. It holds the template id and url, the door state, the grid object shared
/// with the other cell of its group, and the keys of its horizontal neighbours.
/// </summary>
public class RoomDataType : RoomBase
{
    public int id;
    public string url;
    public bool isPortal;
    /// <summary>
    /// Backing value for RoomStart; writes should go through the property so the grid view receives
    /// them.
    /// </summary>
    RoomStart roomStart;

    public GameObject RoomObj;

    /// <summary>
    /// 提供房门状态
    /// </summary>
    public RoomStart RoomStart
    {
        get
        {
            return roomStart;
        }

        set
        {
            // Before RoomObj is assigned, only the field is stored; the view gets a value only on
            // a later set made after spawning.
            if (RoomObj != null)
            {
                RoomObj.GetComponent<GridMenuView>().roomStart = value;
            }

            roomStart = value;
        }
    }

    /// <summary>
    /// Key in roomList of the room to the left, filled by DistributionRoom; it stays (0, 0) unless
    /// left is true and a neighbour was found.
    /// </summary>
    public Vector2 left_room= new Vector2(0,0);
    public Vector2 right_room= new Vector2(0, 0);
}

/// <summary>
/// Grid position, type and horizontal openings of a cell, copied by DistributionRoom from the
/// generated layout.
/// </summary>
public class RoomBase
{
    //x座标和y座标
    public Vector2 pos;
    //房间类型
    public RoomEnum roomType;

    /// <summary>
    /// Whether the cell has a passage to the cell at pos - (1, 0); right means the same for pos +
    /// (1, 0).
    /// </summary>
    public bool left;
    public bool right;
}
