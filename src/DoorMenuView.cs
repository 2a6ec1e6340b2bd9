/*
 * Acts as a door from the current room to the neighbouring room stored at _roompos, showing the
 * sprite that matches that room's type and state. InifDoorData binds the door to its grid, facing
 * and target room. openDoor2 and closeDoor2 toggle the plain door for any room that is not locked.
 * openDoor unlocks a locked room once the player can pay the cost for its type, then updateDoor
 * redraws the door from the room's new state. Hidden rooms also show a blast effect, and openBoom
 * and SetDoorTile cut a passage out of the land tilemap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using NaughtyAttributes;

public class DoorMenuView : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the plain door used by openDoor2 and closeDoor2. The variants by room type are 1
    /// box, 2 black, 3 goods, 4 shop and run, 5 hide and 6 end, so the list needs at least seven
    /// entries.
    /// </summary>
    [SerializeField]
    List<GameObject> doorList = new List<GameObject>();
    public Action DoorOpenAction;


    /// <summary>
    /// Shown when a hidden room is opened, and turned off again by a timed callback.
    /// </summary>
    [SerializeField] GameObject BoomEffect; //爆炸物砸开前的动画

    /// <summary>
    /// Key into map.roomList for the room this door leads to; it is set by InifDoorData.
    /// </summary>
    Vector2 _roompos = new Vector2(0,0);//对应的房间位置
    /// <summary>
    /// Set by InifDoorData and needed by openBoom to find the land tilemap; calling openBoom before
    /// InifDoorData fails on it.
    /// </summary>
    GridMenuView _GridMenuView;
    Vector2 _dir;


    /// <summary>
    /// Reading Room also refreshes the inspector fields start and roomType; it is null when the
    /// target position is not in roomList.
    /// </summary>
    public RoomDataType Room
    {
        // The value is looked up again on every read and never cached, so any read that follows
        // map.OpenDoor sees whatever state the map now holds. Only the first entry of the room's
        // list is used.
        get
        {
            if(LevelManager.Instance.map.roomList.ContainsKey(_roompos))
            {
                start = LevelManager.Instance.map.roomList[_roompos][0].RoomStart;
                roomType = LevelManager.Instance.map.roomList[_roompos][0].roomType;
                return LevelManager.Instance.map.roomList[_roompos][0];
            }
            return null;
        }
    }
    [LabelAttribute("门的对着的房间状态")]
    [SerializeField]
    public RoomStart start;
    [LabelAttribute("门的对着的房间属性")]
    [SerializeField]
    public RoomEnum roomType;

    //开门
    public void openDoor2()
    {
        // A locked target room keeps its door as it is; only openDoor can unlock it. A position
        // missing from roomList does not block the door, so it opens.
        if(Room != null && Room.RoomStart == RoomStart.closed)
        {
            return;
        }
        // Hiding the plain door and disabling the collider together lets the player walk through.
        doorList[0].SetActive(false);
        GetComponent<BoxCollider2D>().enabled = false;
    }
    // 关门

    public void closeDoor2()
    {
        // Same guard as openDoor2, so a locked room's door is neither shown nor hidden here.
        if (Room != null && Room.RoomStart == RoomStart.closed)
        {
            return;
        }
        doorList[0].SetActive(true);
        GetComponent<BoxCollider2D>().enabled = true;
    }// 门彻底打开
    public void openDoor()
    {
        // Does nothing unless the target room is locked. Every case except hide asks for a
        // resource first and only calls map.OpenDoor when the check passes.
        if (Room != null&&Room.RoomStart== RoomStart.closed)
        {
            switch (Room.roomType)
            {
                case RoomEnum.end:
                    LevelManager.Instance.map.OpenDoor(Room.pos);
                    break;
                case RoomEnum.box:
                    // Box rooms need at least one key; key(-1) is called before unlocking.
                    if (BattleManagers.Instance._playerAttribute.key > 0)
                    {
                        BattleManagers.Instance.key(-1);
                        LevelManager.Instance.map.OpenDoor(Room.pos);
                    }
                    else
                    {
                        BattleManagers.Instance.player.InformationData("缺少磁卡");
                    }
                    break;
                case RoomEnum.shop:
                    // Shop rooms, like run rooms, need mp of at least 10 and call mp(10) before
                    // unlocking.
                    if (BattleManagers.Instance.player._attribute.Config.mp >= 10)
                    {
                        BattleManagers.Instance.mp(10);
                        LevelManager.Instance.map.OpenDoor(Room.pos);
                    }
                    else
                    {
                        BattleManagers.Instance.player.InformationData("缺少能量");
                    }
                    break;
                case RoomEnum.black:
                    if (BattleManagers.Instance._playerAttribute.money > 0)
                    {
                        BattleManagers.Instance.Money(-1);
                        LevelManager.Instance.map.OpenDoor(Room.pos);
                    }
                    else
                    {
                        BattleManagers.Instance.player.InformationData("缺少金币");
                    }
                    break;
                case RoomEnum.run:
                    if (BattleManagers.Instance.player._attribute.Config.mp >= 10)
                    {
                        BattleManagers.Instance.mp(10);
                        LevelManager.Instance.map.OpenDoor(Room.pos);
                    }
                    else
                    {
                        BattleManagers.Instance.player.InformationData("缺少能量");
                    }
                    break;
                case RoomEnum.goods:
                    // Goods rooms need hp of at least 5 and call Wound(5, 1, Vector2.zero) before
                    // unlocking.
                    if (BattleManagers.Instance.player._attribute.Config.hp >= 5)
                    {
                        BattleManagers.Instance.player.Wound(5, 1,Vector2.zero);
                        LevelManager.Instance.map.OpenDoor(Room.pos);
                    }
                    else
                    {
                        BattleManagers.Instance.player.InformationData("缺少红心");
                    }
                    break;
                // Hidden rooms open with no cost check.
                case RoomEnum.hide:
                    // 炸弹动画 爆炸效果 下沉下去
                    LevelManager.Instance.map.OpenDoor(Room.pos);
                    BoomEffect.SetActive(true);
                    // The null check guards against the effect object being destroyed before the
                    // callback with delay 1 fires.
                    GameManager.Instance.openTimeCoroutine(1,()=> {
                         if(BoomEffect != null)
                        {
                            BoomEffect.SetActive(false);
                        }
                    });

                    openBoom();
                    // While isAtk is set, the plain door and collider are turned back on after the
                    // passage has been cut.
                    if (BattleManagers.Instance.isAtk)
                    {
                        doorList[0].SetActive(true);
                        GetComponent<BoxCollider2D>().enabled = true;
                    }
                    break;
                
                default: break;
            }
            // Runs even after a failed payment. A room that is still locked then gets its locked
            // sprite and collider back.
            updateDoor();
        }
    }

    /// <summary>
    /// The collider is first disabled and is turned back on only for a locked room of a known type.
    /// Example: a box room still locked after a failed key check shows doorList[1] with the
    /// collider on. Once that room is unlocked, doorList[1] is hidden and the collider stays off.
    /// </summary>
    private void updateDoor()
    {
        if(Room == null)
        {
            return;
        }
        Debug.Log("打开房门"+ Room.RoomStart+"--"+ Room.RoomStart);
        GetComponent<BoxCollider2D>().enabled = false;
        if (Room.RoomStart == RoomStart.closed) // 房门还锁着
        {
            switch (Room.roomType)
            {
                case RoomEnum.end:
                    doorList[6].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.box:
                    doorList[1].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.shop:
                    doorList[4].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.hide:
                    doorList[5].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.black:
                    doorList[2].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.run:
                    doorList[4].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.goods:
                    doorList[3].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                default: break;
            }
        }
        else // 战斗结束开门
        {
            switch (Room.roomType)
            {
                case RoomEnum.end:
                    doorList[6].SetActive(false);
                    break;
                case RoomEnum.box:
                    doorList[1].SetActive(false);
                    break;
                case RoomEnum.shop:
                    doorList[4].SetActive(false);
                    break;
                case RoomEnum.hide:
                    doorList[5].SetActive(false);
                    break;
                case RoomEnum.black:
                    doorList[2].SetActive(false);
                    break;
                case RoomEnum.run:
                    doorList[4].SetActive(false);
                    break;
                case RoomEnum.goods:
                    doorList[3].SetActive(false);
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    /// Hides every variant and disables the collider, then shows the variant for the room's type.
    /// Example: a shop target shows doorList[4] with the collider on.
    /// </summary>
    public void InifDoorData(GridMenuView gridMenuView,Vector2 dir,RoomDataType roomData)
    {
        _GridMenuView = gridMenuView;
        _dir = dir;
        _roompos = roomData.pos;
        for (int i = 0; i < doorList.Count; i++)
        {
            doorList[i].SetActive(false);
        }
        GetComponent<BoxCollider2D>().enabled = false;
        // Only open and closed rooms get a visible door; for any other state the door stays hidden
        // and passable.
        if (roomData.RoomStart == RoomStart.open || roomData.RoomStart == RoomStart.closed)
        {
            switch (roomData.roomType)
            {
                case RoomEnum.end:
                    doorList[6].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.box:
                    doorList[1].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.shop:
                    doorList[4].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.hide:
                    doorList[5].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.black:
                    doorList[2].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.run:
                    doorList[4].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                case RoomEnum.goods:
                    doorList[3].SetActive(true);
                    GetComponent<BoxCollider2D>().enabled = true;
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    /// Finds the child named land under the bound grid and clears wall tiles on the side given by
    /// _dir.
    /// </summary>
    public void openBoom()
    {
        if(Room == null)
        {
            return;
        }
        Tilemap landTilemap = _GridMenuView.transform.Find("land").GetComponent<Tilemap>();//地形层
        TileBase landTile = Resources.Load<TileBase>("Image/map/测试地块/land");
        Grid grid = _GridMenuView.GetComponent<Grid>();
        SetDoorTile(_dir, grid, landTilemap);
    }

    public void SetDoorTile(Vector2 dir, Grid grid, Tilemap targetTileMap)
    {
        // The cell one unit below the door is computed in the grid. The tilemap's own origin cell
        // is subtracted, so the result is relative to the tilemap's origin.
        Vector3Int wallOnTargetTileMap = grid.WorldToCell(gameObject.transform.position + new Vector3(0, -1, 0)) - grid.WorldToCell(targetTileMap.transform.position);
        Debug.Log("开启暗门" + _GridMenuView.gameObject.name + "--" + wallOnTargetTileMap);
        // Clears a block 4 cells wide and 3 tall. Example: from cell (10,4), a left-facing door
        // clears x 7 to 10 and y 4 to 6; any other direction clears x 10 to 13.
        for (int i = 0; i < 4; i++)
        {
            for (int y = 0; y < 3; y++)
            {
                Vector3Int cell = Vector3Int.zero;
                if (dir == Vector2.left)
                {
                    cell = wallOnTargetTileMap + new Vector3Int(-i, y, 0);
                    targetTileMap.SetTile(cell, null);
                }
                else
                {
                    cell = wallOnTargetTileMap + new Vector3Int(i, y, 0);
                    targetTileMap.SetTile(cell, null);
                }
            }
        }
    }
}
