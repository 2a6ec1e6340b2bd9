/*
 * Drives one room's grid: door views, the left and right door markers, spawn points, pickups and
 * portals. inif resets pickups, enemy nodes and portals and shows the markers for up to two room
 * entries. It then calls updateDoor, which binds each door view to its neighbouring room. openDoor
 * and CloseDoor open or shut the room as a whole and forward to every door view.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Tilemaps;

public class GridMenuView : MonoBehaviour
{
    /// <summary>
    /// Indices 0 and 1 are the left and right doors of the first room entry, and 2 and 3 those of
    /// the second.
    /// </summary>
    public List<DoorMenuView> doorList = new List<DoorMenuView>();
    public GameObject left1;
    public GameObject left2;
    public GameObject right1;
    public GameObject right2;
    public GameObject start;
    public GameObject end;
    public GameObject enemyTagSize;
    public List<GameObject> goodsList = new List<GameObject>();
    public List<GameObject> enemyNodeList = new List<GameObject>();//敌人生成地点

    public Transform goodsNode; // 物体生成节点

    public GameObject CameraCollider2d; // 相机限制区域

    public GameObject portalDoor;//传送门

    /// <summary>
    /// Each portal carries a GoRoomObj whose roomType picks which one openDoor shows.
    /// </summary>
    public List<GameObject> portalObjList; // 传送门
    [LabelAttribute("房间当前状态")]
    [SerializeField]
    public RoomStart roomStart;

    Grid grid;

    /// <param name="roomDataTypes"> 上一次Grid对着的房间的问题</param>
    public void inif(List<RoomDataType> roomDataTypes)
    {
        if (goodsNode == null)
        {
            goodsNode = transform.Find("Obj");
        }
        for (int i = 0; i < goodsList.Count; i++)
        {
            goodsList[i].SetActive(false);
        }
        for (int i = 0; i < enemyNodeList.Count; i++)
        {
            enemyNodeList[i].SetActive(false);
        }
        // Portals are hidden only when the room has enemy spawn nodes.
        if (enemyNodeList.Count > 0)
        {
            for (int i = 0; i < portalObjList.Count; i++)
            {
                portalObjList[i].SetActive(false);
            }
        }
        // roomDataTypes must have at least one entry; a second entry also drives left2 and right2.
        left1.SetActive(roomDataTypes[0].left);
        right1.SetActive(roomDataTypes[0].right);
        if (roomDataTypes.Count > 1)
        {
            left2.SetActive(roomDataTypes[1].left);
            right2.SetActive(roomDataTypes[1].right);
        }
        grid = GetComponent<Grid>();
        updateDoor(roomDataTypes);
    }

    public void updateDoor(List<RoomDataType> roomDataTypes)
    {

        // Each neighbour key such as left_room must exist in roomList, or the indexer throws. A
        // door without a neighbour on its side is deactivated instead of bound.
        Dictionary<Vector2, List<RoomDataType>> roomList = LevelManager.Instance.map.roomList;
        if (roomDataTypes[0].left)
            doorList[0].InifDoorData(this, Vector2.left, roomList[roomDataTypes[0].left_room][0]);
        else doorList[0].gameObject.SetActive(false);
        if (roomDataTypes[0].right)
            doorList[1].InifDoorData(this, Vector2.right, roomList[roomDataTypes[0].right_room][0]);
        else doorList[1].gameObject.SetActive(false);
        if (roomDataTypes.Count > 1)
        {
            if (roomDataTypes[1].left)
                doorList[2].InifDoorData(this, Vector2.left, roomList[roomDataTypes[1].left_room][0]);
            else doorList[2].gameObject.SetActive(false);

            if (roomDataTypes[1].right)
                doorList[3].InifDoorData(this, Vector2.right, roomList[roomDataTypes[1].right_room][0]);
            else doorList[3].gameObject.SetActive(false);
        }
    }

    public void openDoor()
    {
        print("战斗开门");
        for (int i = 0; i < goodsList.Count; i++)
        {
            goodsList[i].SetActive(true);
        }
        // 结束房间的特殊处理
        if (LevelManager.Instance.map.GridData[0].roomType == RoomEnum.end)
        {
            if (LevelManager.Instance.map.roomList.ContainsKey(new Vector2(999, 999)))
            { // 如果存在传送门  根据传送门的类型显示对应的传送门
                Debug.Log(LevelManager.Instance.map.roomList[new Vector2(999, 999)][0].roomType);
                for (int i = 0; i < portalObjList.Count; i++)
                {
                    if(LevelManager.Instance.map.roomList[new Vector2(999, 999)][0].roomType == portalObjList[i].GetComponent<GoRoomObj>().roomType)
                    {
                        portalObjList[i].SetActive(true);
                    }
                }
            }
        }

        Debug.Log("开门");
        if (end != null) end.SetActive(true);
        // Each door view still skips targets that are locked.
        for (int i = 0; i < doorList.Count; i++)
        {
            doorList[i].openDoor2();
        }

    }
    public void CloseDoor()
    {
        Debug.Log("关门");
        if (end != null) end.SetActive(false);
        for (int i = 0; i < doorList.Count; i++)
        {
            doorList[i].closeDoor2();
        }
    }
}
