/*
 * Persistent singleton that starts the game. In Awake it keeps one instance across scenes, caps
 * the frame rate at 60, attaches a GameConfig, starts loading the tables and loads the save
 * through PlayerSaveManager. inifData turns true only when GameConfig reports every table loaded,
 * so code reading configs must wait on it. Each frame it publishes delta times scaled by a shared
 * pause factor in static fields. It also offers money and crystal helpers over the save data, a
 * language lookup and coroutine timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using NaughtyAttributes;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public bool isSave;

    //生成存档
    private static GameManager _instance = null;
    public bool isStart = true;

    public GameConfig config;
    [SerializeField] public LayerMask landlayer;
    public language language;
    public static JObject languageArray;

    /// <summary>
    /// Finds the scene's GameManager on first access and marks it persistent; it needs one present
    /// in the loaded scene.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
                _instance.gameObject.name = "GameManager";
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }


    public bool gameinif = false;
    //初始化成功
    public bool inifData = false; //数据加载成功

    //应用程序画面帧率
    public static float _fixedUpdateTimeNum; //其实就是fixedDeltaTime
    public static float _updateTimeNum; //其实就是Time.deltaTime
    /// <summary>
    /// Pause factor clamped to 0..1 that scales the published delta times: setting 2 stores 1, -0.5
    /// stores 0, and 0 freezes both.
    /// </summary>
    public static float _IsPauseSize
    {
        get
        {
            return isPauseSize;
        }
        set
        {
            value = Mathf.Clamp(value, 0, 1);
            isPauseSize = value;
        }
    } //暂停
    private static float isPauseSize = 1f;
    [SerializeField]
    [Header("是否打开log")]
    public bool isLog = true; //打开log窗口
    public string PropObjURL = "Prefab/Prop";
    public string BulletEmitterURL = "Prefab/Bullet/emitter";
    public string Name = "123";
    public operationPlatform operationP = operationPlatform.isLocal;
    public int playerid = 1;
    public int difficultynum = 1;
    /// <summary>
    /// Read from the save JObject on each access; no copy is cached.
    /// </summary>
    public int money { get { return PlayerSaveManager.Instance.GameData["money"].Value<int>(); } }
    public int crystal { get { return PlayerSaveManager.Instance.GameData["crystal"].Value<int>(); } }

    /// <summary>
    /// Adds num and clamps to 0..999 before writing back: 990 plus 20 stores 999, and 5 minus 10
    /// stores 0.
    /// </summary>
    public void playerMoney(int num)
    {
        int data = money;
        data = Mathf.Clamp(data + num, 0, 999);
        PlayerSaveManager.Instance.GameData["money"] = data;
    }

    /// <summary>
    /// Same as playerMoney, with a ceiling of 9999.
    /// </summary>
    public void playerCrystal(int num)
    {
        int data = crystal;
        data = Mathf.Clamp(data+num, 0, 9999);
        PlayerSaveManager.Instance.GameData["crystal"] = data;
    }
    
    public int wegameid = 0;
    public GamePattern gamePattern;

    [SerializeField] [Label("随机数种子")] int seed = 999;

    #region 标准读取配表json

    /// <summary>
    /// A later duplicate destroys its own object and returns before touching config or the save.
    /// </summary>
    public void Awake()
    {
        //单例模式运用
        if (_instance == null)
        {
            _instance = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
            _instance.gameObject.name = "GameManager";
            DontDestroyOnLoad(_instance.gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Debug.Log(Application.persistentDataPath+"/Save.save");
        Application.targetFrameRate = 60;
        //在切换场景的时候不销毁自身
        DontDestroyOnLoad(_instance.gameObject);
        // The table load is asynchronous, so inifData is still false when Awake returns;
        // loadGameData below runs at once without waiting for it.
        config = gameObject.AddComponent<GameConfig>();
        Debug.Log("这里是安卓设备^_^");
        config.LoadConfigs(() =>
        {
            inifData = true;
            Debug.Log("生成敌人" + config._RoleConfigs.Count);
            Debug.Log("生成敌人" + config._EnemyConfigs.Count);
            Debug.Log("生成敌人" + config._skillSpellConfigs.Count);
            Debug.Log("生成敌人" + config._PropsConfigs.Count);
            Debug.Log("生成敌人" + config.sceneDic.Count);
        });

        PlayerSaveManager.Instance.loadGameData();
        // Overwrites the serialized seed with 0..998, because the int Range excludes its upper
        // bound.
        seed = UnityEngine.Random.Range(0, 999); //随机数种子
    }
    #endregion

    public void quitGame()
    {
        Application.Quit();
    }

    public void Start()
    {
    }

    private void FixedUpdate()
    {
        // At a pause factor of 0.5, a 0.02 fixed step publishes 0.01.
        _fixedUpdateTimeNum = Time.fixedDeltaTime * _IsPauseSize;
    }

    private void Update()
    {
        _updateTimeNum = Time.deltaTime * _IsPauseSize;
    }

    /**
     * 删档
     */
    public void RemoveArchive()
    {
        // Deletes the save through FileCtrl, then quits.
        FileCtrl.instance.Delete();
        Application.Quit();
    }

    #region 枚举语言配置

    /// <summary>
    /// A missing key returns an empty string, but languageArray must already be set before any
    /// call.
    /// </summary>
    public static string texts(string id)
    {
        if (languageArray[id] == null)
        {
            return "";
        }

        return languageArray[id].ToString();
    }

    #endregion

    #region 输出Log

    public static void Log(object text)
    {
        // Goes through Instance, so it can trigger the lazy lookup.
        if (Instance.isLog)
        {
            print(text);
        }
    }

    #endregion

    #region 计时器

    //时间是执行完后计时
    public void openTimeCoroutine(float time, Action action)
    {
        // Runs action once after time seconds; WaitForSeconds follows Time.timeScale, not the
        // pause factor.
        StartCoroutine(openTimeCoroutines(time, () =>
        {
            action.Invoke();
            return;
        }));
    }

    public IEnumerator openTimeCoroutines(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        action.Invoke();
    }

    /// <summary>
    /// Calls update every frame for about time seconds, then action if given. With time 0.04 at 60
    /// fps, the remaining time goes 0.023, 0.007, -0.010, so update runs three times before the end
    /// callback.
    /// </summary>
    public void openTimeCoroutine2(float time, Action update, Action action)
    {
        StartCoroutine(openTimeCoroutines2(time, () =>
        {
            update.Invoke();
            return;
        }, () =>
        {
            if (action != null)
            {
                action.Invoke();
            }

            StopCoroutine("openTimeCoroutines2");
            return;
        }));
    }

    /// <summary>
    /// Subtracts raw Time.deltaTime before each call and starts a fresh coroutine for the remainder
    /// instead of looping.
    /// </summary>
    IEnumerator openTimeCoroutines2(float time, Action action, Action end)
    {
        time -= Time.deltaTime;
        action.Invoke();
        yield return 0;
        if (time <= 0)
        {
            end.Invoke();
        }
        else
        {
            StartCoroutine(openTimeCoroutines2(time, action, end));
        }
    }

    #endregion
}
