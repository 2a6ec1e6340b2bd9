/*
 * Runs the title screen: Start wires six buttons, applies the saved volume levels to MusicManager
 * and fades in through BlackMenuView. Starting a game fades out and loads the home scene once
 * GameManager reports its data ready.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏外开始界面
/// </summary>
public class GameStart : MonoBehaviour
{
    [SerializeField]
    private Button gameStart;
    [SerializeField]
    private Button make;
    [SerializeField]
    private Button versions;
    [SerializeField]
    private Button GameQuit;
    [SerializeField]
    private Button GameSet;         //游戏设置按钮
    [SerializeField]
    private Button ContinueGame;    //继续游戏
    private bool isgohome;
    void Start()
    {
        gameStart.onClick.AddListener(gameStartDown);
        GameQuit.onClick.AddListener(gameQuit);
        make.onClick.AddListener(makeDown);
        versions.onClick.AddListener(versionsDown);
        GameSet.onClick.AddListener(GameSetDown);
        // ContinueGame is wired to GameSetDown, so it opens the same settings panel as GameSet.
        ContinueGame.onClick.AddListener(GameSetDown);

        // An empty name stops the background track and clears its remembered name.
        MusicManager.Instance.playBgLoop("");
        Debug.Log("初始化音乐");
        //传出JToken类型必须转Int类型才能赋值
        MusicManager.Instance.SetMasterVolume(PlayerSaveManager.Instance.GameData["main_music"].Value<int>());
        MusicManager.Instance.SetMusicVolume(PlayerSaveManager.Instance.GameData["bg_music"].Value<int>());
        MusicManager.Instance.SetSoundEffectVolume(PlayerSaveManager.Instance.GameData["sound"].Value<int>());

        if (GameManager.Instance.gameinif)
        {
            // The flag is cleared first, so the versions panel opens automatically once per
            // setting.
            GameManager.Instance.gameinif = false;
            VersionsUIMenuView.Instance.gameObject.SetActive(true);
        }
        BlackMenuView.Instance.playBlackend(() =>
        {

        });
        Debug.Log(Application.version);
    }

    //开始游戏
    void gameStartDown()
    {
        // isgohome stays true after the first accepted press, so presses during the fade cannot
        // start a second scene load.
        if (isgohome)
        {
            return;
        }
        // While inifData is false the press is ignored and isgohome stays false, so a later press
        // can still go through.
        if (GameManager.Instance.inifData)
        {
            isgohome = true;
            BlackMenuView.Instance.playBlackstart(() =>
            {
                GameTool.loadScene("home");
            });
        }
    }

    //退出游戏
    void gameQuit()
    {
        Application.Quit();
    }
    /// <summary>
    /// 打开制作名单
    /// </summary>
    public void makeDown()
    {
        MakeListMenuView.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    ///版本
    /// </summary>
    public void versionsDown()
    {
        VersionsUIMenuView.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// 游戏设置
    /// </summary>
    public void GameSetDown()
    {
        GameSetingUIMenuView.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void ContinueGameDown()
    {
        GameSetingUIMenuView.Instance.gameObject.SetActive(true);
    }
}
