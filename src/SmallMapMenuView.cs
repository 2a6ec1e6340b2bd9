/*
 * Minimap that draws the level's rooms as pooled UI cells kept in maplists, keyed by the position
 * of each room group's first room. init must run first: it builds every cell hidden, reveals the
 * start room and calls updateData. updateData is then called with each new room position to grey
 * out the previous room, highlight the current one, show its door markers and reveal neighbouring
 * cells. open and quit toggle the large map and the game pause, and isPortal makes clicks on
 * visited multi-room cells transfer the player. deleteData must run before init is called again,
 * since adding an existing position throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SmallMapMenuView : MonoBehaviour
{
    private static SmallMapMenuView _instance;
    /// <summary>
    /// 当前Player位置
    /// </summary>
    private Vector2 playerpos = Vector2.zero;
    /// <summary>
    /// Saved local position of the content container, restored whenever the large map closes.
    /// </summary>
    private Vector2 mapPos = Vector2.zero;
    /// <summary>
    /// 是否开启传送点模式
    /// </summary>
    public bool isPortal = false;

    /// <summary>
    /// 大地图选项集
    /// </summary>
    public GameObject bigSmallMap;
    /// <summary>
    /// 缩小版地图
    /// </summary>
    public GameObject minSmallMap;
    [SerializeField] private List<Sprite> imgList = new List<Sprite>();
    [SerializeField] private List<Sprite> goodsimgList = new List<Sprite>();
    [SerializeField] Sprite bossbgimg;
    [SerializeField] Sprite onedownimg;
    [SerializeField] Sprite downimg;
    [SerializeField] Sprite onedownimgbule;
    [SerializeField] Sprite downimgbule;
    /// <summary>
    /// 地图集的容器
    /// </summary>
    private Dictionary<Vector2, GameObject> maplists = new Dictionary<Vector2, GameObject>();
    [SerializeField] GameObject con;
    public static SmallMapMenuView Instance
    {
        get
        {
            if (_instance == null)
            {
                // When UICanvas/smallMap is missing this returns null without caching, so a later
                // access tries again.
                if (GameObject.Find("UICanvas/smallMap"))
                {
                    _instance = PoolBeManager.Instance.spawnObj("Prefab/UI/map", "SmallMap", GameObject.Find("UICanvas/smallMap").transform, Vector3.one, Vector3.zero).gameObject.GetComponent<SmallMapMenuView>();
                }
                else
                {
                    return null;
                }
            }
            return _instance;
        }
    }
    public void Start()
    {
        // Any listeners already on the button are removed, so a click only toggles between open
        // and quit.
        minSmallMap.GetComponent<Button>().onClick.RemoveAllListeners();
        minSmallMap.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (bigSmallMap.activeSelf)
                quit();
            else
                open();
        });
    }
    /// <summary>
    /// 地图进行初始化
    /// </summary>
    public void init(Dictionary<Vector2, List<RoomDataType>> roomList, Vector2 startPos)
    {
        Vector2 max = startPos;
        Vector2 min = startPos;
        // Cells are placed relative to the start room, so the start cell sits at the container's
        // origin.
        Vector2 offpos = startPos;
        foreach (var item in roomList.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                if (item[i].pos.x > max.x)
                {
                    max.x = item[i].pos.x;
                }
                if (item[i].pos.x < min.x)
                {
                    min.x = item[i].pos.x;
                }
                if (item[i].pos.y > max.y)
                {
                    max.y = item[i].pos.y;
                }
                if (item[i].pos.y < min.y)
                {
                    min.y = item[i].pos.y;
                }
            }
        }
        Vector2 size = new Vector2((max.x - min.x) * 200, (max.y - min.y) * 100) + new Vector2(100, 100);
        size = new Vector2(size.x, -size.y) / 2 + new Vector2(-50, 50);
        con.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        foreach (var item in roomList.Values)
        {
            // A group with one room uses the single-room prefab; a larger group uses the prefab
            // with a second pair of door markers.
            bool isOne = true;
            if (item.Count > 1)
            {
                isOne = false;
            }
            if (isOne)
            {
                var cell = PoolBeManager.Instance.spawnObj("Prefab/UI/map", "mapOneRoomObg", con.transform, Vector3.one, Vector3.zero).gameObject;
                // Grid offsets are scaled by 150 horizontally and 100 vertically; a room at (2,-1)
                // with start (0,0) lands at (300,-100).
                Vector2 pos = item[0].pos - offpos;
                pos = new Vector2(pos.x * 150, pos.y * 100);
                cell.transform.localPosition = pos;
                cell.name = item[0].roomType.ToString();
                cell.GetComponent<SmallMapObgMenuView>().left1.SetActive(false);
                cell.GetComponent<SmallMapObgMenuView>().right1.SetActive(false);
                // The end room gets the boss background; every other single room gets the plain
                // background and starts unclickable.
                if (item[0].roomType == RoomEnum.end)
                {
                    cell.GetComponent<SmallMapObgMenuView>().bg.GetComponent<Image>().sprite = bossbgimg;
                }
                else
                {
                    cell.GetComponent<SmallMapObgMenuView>().bg.GetComponent<Image>().sprite = onedownimg;
                    cell.GetComponent<SmallMapObgMenuView>().bg.GetComponent<Button>().interactable = false;
                }
                if (item[0].roomType != RoomEnum.normal)
                {
                    Sprite tagSprite = null;

                    // The tag sprite is the one whose name equals the room type's integer value;
                    // the last match wins, and with no match the tag shows a null sprite.
                    for (int i = 0; i < imgList.Count; i++)
                    {
                        if (imgList[i].name == ((int)(item[0]).roomType).ToString())
                        {
                            tagSprite = imgList[i];
                        }
                    }
                    cell.GetComponent<SmallMapObgMenuView>().tagImg.sprite = tagSprite;
                    cell.GetComponent<SmallMapObgMenuView>().tagImg.gameObject.SetActive(true);
                }
                else
                {
                    cell.GetComponent<SmallMapObgMenuView>().tagImg.gameObject.SetActive(false);
                }
                // Every cell starts hidden and is revealed by updateData.
                cell.SetActive(false);
                // Dictionary.Add throws on a position that is already present, which is why
                // deleteData must clear the map first.
                maplists.Add(item[0].pos, cell);
            }
            if (!isOne)
            {
                var cell = PoolBeManager.Instance.spawnObj("Prefab/UI/map", "mapRoomObg", con.transform, Vector3.one, Vector3.zero).gameObject;
                Vector2 pos = item[0].pos - offpos;
                pos = new Vector2(pos.x * 150, pos.y * 100);
                cell.transform.localPosition = pos;
                cell.name = item[0].roomType.ToString();
                cell.GetComponent<SmallMapObgMenuView>().left1.SetActive(false);
                cell.GetComponent<SmallMapObgMenuView>().right1.SetActive(false);
                cell.GetComponent<SmallMapObgMenuView>().left2.SetActive(false);
                cell.GetComponent<SmallMapObgMenuView>().right2.SetActive(false);
                if (item[0].roomType != RoomEnum.normal)
                {
                    Sprite tagSprite = null;

                    for (int i = 0; i < imgList.Count; i++)
                    {
                        if (imgList[i].name == ((int)(item[0]).roomType).ToString())
                        {
                            tagSprite = imgList[i];
                        }
                    }
                    cell.GetComponent<SmallMapObgMenuView>().tagImg.sprite = tagSprite;
                    cell.GetComponent<SmallMapObgMenuView>().tagImg.gameObject.SetActive(true);
                }
                else
                {
                    cell.GetComponent<SmallMapObgMenuView>().tagImg.gameObject.SetActive(false);
                }
                cell.SetActive(false);
                maplists.Add(item[0].pos, cell);
                cell.GetComponent<SmallMapObgMenuView>().portal.SetActive(false);
                // A per-iteration copy of the position is captured so each cell's click handler
                // transfers to its own room.
                var roomPos = item[0].pos;
                // Multi-room cells stay unclickable until updateData marks them as visited.
                cell.GetComponent<SmallMapObgMenuView>().bg.GetComponent<Button>().interactable = false;
                cell.GetComponent<SmallMapObgMenuView>().bg.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (isPortal)
                        LevelManager.Instance.transferNextRoom(roomPos);
                });
            }
        }
        // The previous-room position is set to the start, so the first updateData treats the start
        // as both previous and current room.
        maplists[startPos].SetActive(true);
        playerpos = startPos;
        bigSmallMap.SetActive(false);
        minSmallMap.SetActive(true);
        mapPos = con.transform.localPosition;
        updateData(startPos);
    }
    /// <summary>
    /// 地图信息刷新
    /// </summary>
    public void updateData(Vector2 nowPlayerPos)
    {
        // A cell's mesh shows only when the cell has been visited and portal mode is off.
        foreach (var item in maplists.Values)
        {
            if (item.GetComponent<SmallMapObgMenuView>().mesh != null)
            {
                if (item.GetComponent<SmallMapObgMenuView>().bg.GetComponent<Button>().interactable)
                    item.GetComponent<SmallMapObgMenuView>().mesh.SetActive(!isPortal);
                else
                    item.GetComponent<SmallMapObgMenuView>().mesh.SetActive(false);

            }
        }
        // The room being left gets its normal background back, with the single or double variant
        // chosen by its room count.
        if (maplists.ContainsKey(playerpos))
        {
            if (LevelManager.Instance.map.roomList[playerpos].Count < 2)
            {
                maplists[playerpos].GetComponent<SmallMapObgMenuView>().bg.GetComponent<Image>().sprite = onedownimg;
            }
            else
            {
                maplists[playerpos].GetComponent<SmallMapObgMenuView>().bg.GetComponent<Image>().sprite = downimg;
            }
        }
        bool isOne = false;
        // The current room uses the blue variant that matches its size, and it becomes clickable
        // and shows its mesh.
        if (LevelManager.Instance.map.roomList[nowPlayerPos].Count < 2)
        {
            isOne = true;
        }
        maplists[nowPlayerPos].SetActive(true);
        if (isOne)
        {
            maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().bg.GetComponent<Image>().sprite = onedownimgbule;
        }
        else
        {
            maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().bg.GetComponent<Image>().sprite = downimgbule;
        }
        maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().bg.GetComponent<Button>().interactable = true;
        if (maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().mesh != null)
        {
            maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().mesh.SetActive(true);
        }
        // The container is put back at the saved position and that position is saved again, so
        // mapPos stays unchanged here.
        con.transform.localPosition = mapPos;
        playerpos = nowPlayerPos;
        mapPos = con.transform.localPosition;
        var roomData = LevelManager.Instance.map.roomList;

        // Door markers come from the group's first room for the first pair and from its second
        // room for the second pair; a door to a hidden room shows no marker.
        if (roomData[nowPlayerPos][0].left && !ishide(roomData[nowPlayerPos][0].left_room))
        {
            maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().left1.SetActive(true);
        }
        else
        {
            maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().left1.SetActive(false);
        }
        if (roomData[nowPlayerPos][0].right && !ishide(roomData[nowPlayerPos][0].right_room))
        {
            maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().right1.SetActive(true);
        }
        else
        {
            maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().right1.SetActive(false);
        }
        if (roomData[nowPlayerPos].Count > 1)
        {
            if (roomData[nowPlayerPos][1].left && !ishide(roomData[nowPlayerPos][1].left_room))
            {
                maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().left2.SetActive(true);
            }
            else
            {
                maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().left2.SetActive(false);
            }
            if (roomData[nowPlayerPos][1].right && !ishide(roomData[nowPlayerPos][1].right_room))
            {
                maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().right2.SetActive(true);
            }
            else
            {
                maplists[nowPlayerPos].GetComponent<SmallMapObgMenuView>().right2.SetActive(false);
            }
        }
        // Every door target must be a key of both roomList and maplists, otherwise a
        // KeyNotFoundException is thrown; neighbouring cells are revealed unless they are of the
        // hide type.
        for (int i = 0; i < roomData[nowPlayerPos].Count; i++)
        {
            if (roomData[nowPlayerPos][i].left && roomData[roomData[nowPlayerPos][i].left_room][0].roomType != RoomEnum.hide)
            {
                maplists[roomData[nowPlayerPos][i].left_room].SetActive(true);
            }
            if (roomData[nowPlayerPos][i].right && roomData[roomData[nowPlayerPos][i].right_room][0].roomType != RoomEnum.hide)
            {
                maplists[roomData[nowPlayerPos][i].right_room].SetActive(true);
            }
        }
    }
    /// <summary>
    /// 判断是否隐藏
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool ishide(Vector2 pos)
    {
        // Only the first room of the group at that position decides whether it counts as hidden.
        if (LevelManager.Instance.map.roomList[pos][0].roomType == RoomEnum.hide)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 传送点刷新
    /// </summary>
    public void updatePortal()
    {
        // Returns quietly when there is no LevelManager, for example when it is called outside a
        // level.
        if (LevelManager.Instance == null)
        {
            return;
        }
        foreach (var item in LevelManager.Instance.map.roomList.Values)
        {
            // Portal markers are only switched on here and are never switched off.
            if (item[0].isPortal)
            {
                maplists[item[0].pos].GetComponent<SmallMapObgMenuView>().portal.SetActive(item[0].isPortal);
            }
        }
    }
    /// <summary>
    /// 回复地图上一次的位置
    /// </summary>
    public void updateConPos()
    {
        // Used by quit to return the content to the position saved by init or the last updateData.
        con.transform.localPosition = mapPos;
    }
    /// <summary>
    /// 清除数据
    /// </summary>
    public void deleteData()
    {
        foreach (var item in maplists.Values)
        {
            // Each cell goes back to the pool, and the dictionary is cleared so the same positions
            // can be added again.
            PoolBeManager.Instance.unSpawn(item);
        }
        maplists.Clear();
    }
    /// <summary>
    /// 打开大地图
    /// </summary>
    public void open()
    {
        // In portal mode the current room is refreshed first, which hides the meshes so the portal
        // targets stand out.
        if (isPortal)
        {
            updateData(LevelManager.Instance.map.nowRoomPos);
        }
        updatePortal();
        bigSmallMap.SetActive(true);
        // The game is paused while the large map is open; quit unpauses it and leaves portal mode.
        GameManager._IsPauseSize = 0.0f;
    }
    /// <summary>
    /// 关闭大地图
    /// </summary>
    public void quit()
    {
        GameManager._IsPauseSize = 1.0f;
        isPortal = false;
        bigSmallMap.SetActive(false);
        updateConPos();
    }
}
