/*
 * Victory panel, spawned once from the pool under UICanvas; its button clears battle and prop
 * state and then loads the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameWinMenuView : MonoBehaviour
{
    private static GameWinMenuView _instance;
    public static GameWinMenuView Instance
    {
        get
        {
            if (_instance == null)
                _instance = PoolBeManager.Instance.spawnObj("Prefab/UI", "GameWin", GameObject.Find("UICanvas").transform, Vector3.one, Vector3.zero).gameObject.GetComponent<GameWinMenuView>();
            return _instance;
        }
    }
    public void ButDown()
    {
        // Both managers are cleared before the scene load so the next run starts without the
        // finished battle's data.
        BattleManagers.Instance.clearData();
        PropManager.Instance.clearData();
        GameTool.loadScene("home");
    }
}
