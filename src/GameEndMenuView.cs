/*
 * End-of-game panel: the Instance getter spawns the GameEnd prefab under the object named UICanvas
 * on first use, and ButDown leaves the run for the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameEndMenuView : MonoBehaviour
{
    //单例每次都要判断
    private static GameEndMenuView _instance;
    public static GameEndMenuView Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = PoolBeManager.Instance.spawnObj("Prefab/UI", "GameEnd", GameObject.Find("UICanvas").transform, Vector3.one, Vector3.zero).gameObject.GetComponent<GameEndMenuView>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Battle and prop data are cleared before the home scene loads, so the next run starts without
    /// this run's state.
    /// </summary>
    public void ButDown()
    {
        BattleManagers.Instance.clearData();//清空掉战斗数据
        PropManager.Instance.clearData();
        GameTool.loadScene("home");
    }
}
