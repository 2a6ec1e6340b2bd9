/*
 * Caches UI windows by name in UIList and shows one at a time: getUI hides every cached window,
 * activates the requested one and calls its UIBase.inifData, optionally pausing through
 * GameManager._IsPauseSize, and quitUI reverses this. Instance is set in Start, so it is null
 * before that runs.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// UI管理
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager _instance;
    public static UIManager Instance
    {
        get
        {
            return _instance;
        }
    }
    private GameObject UInode;

    public Dictionary<string, GameObject> UIList = new Dictionary<string, GameObject>();

    public bool isUI;
    public void Start()
    {
        if (_instance == null)
        {
            _instance = GetComponent<UIManager>();
        }
        
    }
    //添加启用停用
    public void OnEnable()
    {
        Debug.Log("激活UIManager");
    }

    GameObject interludeObj;
    /// <summary>
    /// 获取打开UI窗口
    /// </summary>
    /// <param name="url">窗口名</param>
    /// <param name="ispause">是否暂停</param>
    /// <returns></returns>
    public GameObject getUI(string url, bool ispause = true)
    {
        if (SmallMapMenuView.Instance != null)
        {
            SmallMapMenuView.Instance.quit();
        }
        if (ispause)
        {
            print("启动UI暂停");
            GameManager._IsPauseSize = 0;
        }
        isUI = true;
        // Destroyed windows compare equal to null in Unity, so such stale entries skip this path
        // and are removed below.
        if (UIList.ContainsKey(url) && UIList[url] != null)
        {
            foreach (string key in UIList.Keys)
            {
                if (UIList[key] != null)
                    UIList[key].SetActive(false);
            }
            UIList[url].SetActive(true);
            UIList[url].GetComponent<UIBase>().inifData();
            return UIList[url];
        }
        if (UIList.ContainsKey(url) && UIList[url]==null)
        {
            UIList.Remove(url);
        }

        // Only playerdata can be created on demand, under UICanvas; any other name must already be
        // in UIList, or the lookup below throws KeyNotFoundException.
        if (url == "playerdata")
        {
            GameObject obj= PoolBeManager.Instance.spawnObj("Prefab/UI", "PlayerDataUI", GameObject.Find("UICanvas").transform, Vector3.one, Vector3.zero).gameObject;
            UIList.Add(url, obj);
        }
        
        UIList[url].GetComponent<UIBase>().inifData();
        return UIList[url];
    }


    public void quitUI(string url)
    {
        print("关闭UI暂停恢复");
        // The pause is lifted before the key check, so this happens even for an unknown or
        // destroyed window.
        GameManager._IsPauseSize = 1;
        if (!UIList.ContainsKey(url)) return;
        if (UIList[url]!=null)
        {
            UIList[url].GetComponent<UIBase>().quitUI();
            UIList[url].SetActive(false);
            isUI = false;
        }
    }
    /// <summary>
    /// 清空所有UI
    /// </summary>
    public void ClearUI()
    {
        foreach (GameObject ui in UIList.Values)
        {
            // Null entries only log in unSpawn, and the list is emptied afterwards so no destroyed
            // window stays cached.
            PoolBeManager.Instance.unSpawn(ui);
        }
        UIList.Clear();
        isUI = false;
    }
}
