/*
 * End-of-game thanks panel spawned once from the pool under UICanvas; its button clears battle and
 * prop data and loads the main scene, unlike the victory panel, which goes to home.
 */
using UnityEngine;

public class ThanksPlayGameMenuView : MonoBehaviour
{
    private static ThanksPlayGameMenuView _instance;
    public static ThanksPlayGameMenuView Instance
    {
        get
        {
            if (_instance == null)
                _instance = PoolBeManager.Instance.spawnObj("Prefab/UI", "Thanks", GameObject.Find("UICanvas").transform, Vector3.one, Vector3.zero).gameObject.GetComponent<ThanksPlayGameMenuView>();
            return _instance;
        }
    }
    public void ButDown()
    {
        BattleManagers.Instance.clearData();
        PropManager.Instance.clearData();
        GameTool.loadScene("main");
    }
}
