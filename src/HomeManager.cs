/*
 * Sets up the home scene in Start by confining the Cinemachine camera to the home polygon,
 * initializing BattleManagers with the player's attributes, role config and grid start position,
 * unpausing and starting music. StartGame later fades out, resets the battle room and loads the
 * game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
/// <summary>
/// 家园管理
/// </summary>
public class HomeManager : MonoBehaviour
{
    private static HomeManager _instance;
    public static HomeManager Instance
    {
        get
        {
            return _instance;
        }
    }
    [SerializeField]
    private GameObject Home;
    [SerializeField]
    private GameObject collider2d;
    [SerializeField]
    private GameObject isani;
    public List<GameObject> PlayerObj = new List<GameObject>();

    void Start()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(HomeManager)) as HomeManager;
        }
        Debug.Log("设置战斗");
        GameObject.Find("CM vcam1").GetComponent<CinemachineConfiner>().m_BoundingShape2D = collider2d.GetComponent<PolygonCollider2D>();
        // InvalidatePathCache makes the confiner rebuild its cached bounds from the new shape.
        GameObject.Find("CM vcam1").GetComponent<CinemachineConfiner>().InvalidatePathCache();//清掉缓存
        EnemyConfig roleConfig = GameManager.Instance.config.GetRoleConfig(GameManager.Instance.playerid);
        BattleManagers.Instance.initData(PlayerAttribute.GetAttribute(GameManager.Instance), roleConfig, (Vector2)Home.GetComponent<GridMenuView>().start.transform.position);
        // 1 is the value UIManager.quitUI also sets when a window closes, while getUI sets 0 to
        // pause.
        GameManager._IsPauseSize = 1;
        MusicManager.Instance.playBgLoop("Nyaameow - 今夜我不考虑未来");
        BlackMenuView.Instance.playBlackend(() =>
        {

        });
    }

    public void StartGame()
    {
        BlackMenuView.Instance.playBlackstart(() =>
        {
            BattleManagers.Instance.ResetRoom();
            BattleManagers.Instance.isinit = false;
            GameTool.loadScene("game");
        });
    }
}
