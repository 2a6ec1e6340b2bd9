/*
 * Holds the current map and moves the player between rooms and layers. Every transfer sets
 * GameManager._IsPauseSize to 0 and then runs a BlackMenuView.playBlack fade. The fade's first
 * callback switches the map room, refreshes the small map, places the player and ends live
 * bullets; the second sets _IsPauseSize back to 1. Instance is assigned in Start, so code that
 * reads it earlier gets null. nextLayer swaps in a fresh MapManager for the next mapID.
 */
using UnityEngine;
using Spine.Unity;


public class LevelManager : MonoBehaviour
{
    private static LevelManager _instance;

    public static LevelManager Instance
    {
        get
        {
            return _instance;
        }
    }
    public MapManager map = new MapManager();
    public bool isYesBank = true;// 传送类地图不可以存档 
    /// <summary>
    /// Layer counter starting at 1; nextLayer stops advancing at 3.
    /// </summary>
    int mapID = 1;


    private void Start()
    {
        if (_instance == null)
        {
            // FindObjectOfType returns the first LevelManager in the scene, which may not be this
            // one when several exist.
            _instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        }

        map.initmapData();

        UnityEngine.Debug.Log("设置战斗");
        BattleManagers.Instance.updatePlayer();
        BlackMenuView.Instance.playBlackend(() =>
        {
        });
    }


    #region 🚪房门控制
    public void transferAssignRoom(Vector2 pos)
    {
        GameManager._IsPauseSize = 0;
        BlackMenuView.Instance.playBlack(() =>
        {
            map.nextRoom(pos);
            SmallMapMenuView.Instance.updateData(pos);
            if (Instance.map.Grid.GetComponent<GridMenuView>().start != null)
            {
                BattleManagers.Instance.playerPos(Instance.map.Grid.GetComponent<GridMenuView>().start.transform.position);
                foreach (var item in BattleManagers.Instance._Bullet.Values)
                {
                    item.bulletEnd(item._transform);
                }

                // Cleared only after the loop, since a Dictionary cannot be changed while it is
                // being enumerated.
                BattleManagers.Instance._Bullet.Clear();
            }
            if (BattleManagers.Instance.bossUI != null && BattleManagers.Instance.bossUI.activeSelf)
            {
                BattleManagers.Instance.bossUI.SetActive(false);
            }
            SmallMapMenuView.Instance.quit();
        }, () =>
        {
            GameManager._IsPauseSize = 1;
        }
        );
    }

    public void transferAssignRoom2(Vector2 pos)
    {
        GameManager._IsPauseSize = 0;
        BlackMenuView.Instance.playBlack(() =>
        {
            Vector3 oldPos = map.GridData[0].pos;
            Vector3 newPos = pos;
            map.nextRoom(pos);
            SmallMapMenuView.Instance.updateData(pos);
            Vector2 spawnPos = Vector2.zero;
            // Moving right means entering through the new room's left door, so the spawn is 2
            // units inside a left marker. For a room with two entries, the lower old y selects
            // left2. Example: old (2,1) to new (3,0) with two entries gives left1 plus (2,0,0).
            if (oldPos.x < newPos.x)//如果新的房间在上一个房间的右侧  那么该门是左门
            {
                if (map.roomList[newPos].Count == 1)
                {
                    spawnPos = Instance.map.Grid.GetComponent<GridMenuView>().left1.transform.position + new Vector3(2,0,0);

                }
                else
                {
                    if (oldPos.y >= newPos.y)
                    {
                        spawnPos = Instance.map.Grid.GetComponent<GridMenuView>().left1.transform.position + new Vector3(2,0,0);

                    }
                    else
                    {
                        spawnPos = Instance.map.Grid.GetComponent<GridMenuView>().left2.transform.position + new Vector3(2, 0, 0);
                    }
                }
            }
            else
            {
                if (map.roomList[newPos].Count == 1)
                {
                    spawnPos = Instance.map.Grid.GetComponent<GridMenuView>().right1.transform.position + new Vector3(-2, 0, 0);
                }
                else
                {
                    if (oldPos.y >= newPos.y)
                    {
                        spawnPos = Instance.map.Grid.GetComponent<GridMenuView>().right1.transform.position + new Vector3(-2, 0, 0);
                    }
                    else
                    {
                        spawnPos = Instance.map.Grid.GetComponent<GridMenuView>().right2.transform.position + new Vector3(-2, 0, 0);
                    }
                }
            }
            // A start object overrides the door-based spawn.
            if (Instance.map.Grid.GetComponent<GridMenuView>().start != null)
            {
                spawnPos = Instance.map.Grid.GetComponent<GridMenuView>().start.transform.position;
            }
            BattleManagers.Instance.playerPos(spawnPos);
            foreach (var item in BattleManagers.Instance._Bullet.Values)
            {
                item.bulletEnd(item._transform);
            }

            BattleManagers.Instance._Bullet.Clear();
            if (BattleManagers.Instance.bossUI != null && BattleManagers.Instance.bossUI.activeSelf)
            {
                BattleManagers.Instance.bossUI.SetActive(false);
            }
            SmallMapMenuView.Instance.quit();
        }, () =>
        {
            GameManager._IsPauseSize = 1;
        }
        );
    }


    public void transferNextRoom(Vector2 pos)
    {
        GameManager._IsPauseSize = 0;
        BlackMenuView.Instance.playBlack(() =>
        {
            map.nextRoom(pos);
            SmallMapMenuView.Instance.updateData(pos);
            if (Instance.map.Grid.GetComponent<GridMenuView>().portalDoor != null)
            {
                // Places the player 1.5 units above the portal door; bullets are cleared only when
                // that door exists.
                Vector2 doorPos = Instance.map.Grid.GetComponent<GridMenuView>().portalDoor.transform.position ;
                BattleManagers.Instance.playerPos(doorPos + new Vector2(0,1.5f)) ;
                foreach (var item in BattleManagers.Instance._Bullet.Values)
                {
                    item.bulletEnd(item._transform);
                }

                BattleManagers.Instance._Bullet.Clear();
            }
            if (BattleManagers.Instance.bossUI != null && BattleManagers.Instance.bossUI.activeSelf)
            {
                BattleManagers.Instance.bossUI.SetActive(false);
            }
            SmallMapMenuView.Instance.quit();
        }, () =>
        {
            GameManager._IsPauseSize = 1;
        }
        );
    }

    public void nextRoom(Vector2 pos)
    {
        // Guards against re-entry while a transfer is running; the state returns to idle in the
        // fade's second callback.
        if(BattleManagers.Instance.player.PlayerState == PlayerState.nextRoom)
        {
            return;
        }

        UnityEngine.Debug.Log("doordir"+ BattleManagers.Instance.player.doorDir);
        BattleManagers.Instance.player.PlayerState = PlayerState.nextRoom;
        // Only the horizontal sign of pos is kept as the player's door direction.
        BattleManagers.Instance.player.doorDir = new Vector2(pos.x, 0);
        GameManager.Instance.openTimeCoroutine2(0.5f, () =>
        {
            BattleManagers.Instance.player.nextRoomRun();
        }, () => { }) ;

        Vector2 newRoomPos = new Vector2(0,0);
        // pos is the door's offset from the current room. Its x sign picks right_room or
        // left_room, and y of 0 picks the first room entry, any other value the second. Example:
        // nowRoomPos (3,2) with pos (1,0) reads roomList[(3,2)][0].right_room.
        if (pos.x > 0)
        {
            if (pos.y == 0)
            {
                 newRoomPos = map.roomList[map.nowRoomPos][0].right_room;
            }
            else
            {
                 newRoomPos = map.roomList[map.nowRoomPos][1].right_room;
            }
        }
        else
        {
            if (pos.y == 0)
            {
                newRoomPos = map.roomList[map.nowRoomPos][0].left_room;
            }
            else
            {
                newRoomPos = map.roomList[map.nowRoomPos][1].left_room;
            }
        }
        // 门的房间
        Vector2 doorpos = map.nowRoomPos + pos;
       
        BlackMenuView.Instance.playBlack(() =>
        {
            RoomDataType room = map.nextRoom(newRoomPos);
            Vector2 spawnPos = Vector2.zero;
            // If the new room's pos equals the door cell, the player enters by the first row of
            // markers (right1 or left1); otherwise by right2 or left2. With the example above, a
            // room at (4,2) spawns 2 units right of left1.
            if (doorpos == room.pos)
            {
                if (pos.x < 0)//向左传送
                {
                    spawnPos = new Vector2(-2, 0)+(Vector2)map.Grid.GetComponent<GridMenuView>().right1.transform.position;
                }
                if (pos.x > 0)
                {
                    spawnPos = new Vector2(2, 0) + (Vector2)map.Grid.GetComponent<GridMenuView>().left1.transform.position;
                }
            }
            else
            {
                if (pos.x < 0)//向左传送
                {
                    spawnPos = new Vector2(-2, 0) + (Vector2)map.Grid.GetComponent<GridMenuView>().right2.transform.position;
                }
                if (pos.x > 0)
                {
                    spawnPos = new Vector2(2, 0) + (Vector2)map.Grid.GetComponent<GridMenuView>().left2.transform.position;
                }
            }
            SmallMapMenuView.Instance.updateData(room.pos);
            foreach (var item in BattleManagers.Instance._Bullet.Values)
            {
                item.bulletEnd(item._transform) ;
            }

            BattleManagers.Instance._Bullet.Clear();
            BattleManagers.Instance.playerPos(spawnPos);
            BattleManagers.Instance.player.nextRoomIdle();
            if (BattleManagers.Instance.bossUI != null && BattleManagers.Instance.bossUI.activeSelf)
            {
                BattleManagers.Instance.bossUI.SetActive(false);
            }
        }, () =>
        {
            BattleManagers.Instance.player.PlayerState = PlayerState.idle;
        }
        );
    }
    #endregion
    /// <summary>
    /// With mapID starting at 1, two calls reach layers 2 and 3; a call at 3 spawns the Thanks UI
    /// and returns without changing the map.
    /// </summary>
    public void nextLayer()//进入下一层
    {
        if (mapID == 3)
        {// 结束了
            PoolBeManager.Instance.spawnObj("Prefab/UI", "Thanks", BattleUIMenuView.Instance.transform, Vector3.one, Vector3.zero);
            return;
        }
        mapID++;
        map.nextLayer();
        // The old map's nextLayer runs before it is replaced, and mapid must be set before
        // initmapData.
        map = new MapManager();
        map.mapid = mapID;
        map.initmapData();
        BattleManagers.Instance.playerPos(Instance.map.Grid.GetComponent<GridMenuView>().start.transform.position);
    }
}
