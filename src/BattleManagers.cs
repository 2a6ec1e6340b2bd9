/*
 * Runs one battle as a scene-persistent singleton. It keeps every live role in a dictionary keyed
 * by a rising id, and keeps bullets, skill shooters and pets in their own collections, ticking
 * them each frame. initData builds the player and binds the HUD and camera. StartCombat then
 * either starts the clock-driven endless waves or spawns the room's first enemy node, and roleDie
 * moves on to the next node or opens the doors once no enemy remains. Player hp, blue hp, mp,
 * money, bombs and keys change only through clamping methods that refresh the HUD and report
 * whether the value moved.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class BattleManagers : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; before that runs, Instance returns null.
    /// </summary>
    private static BattleManagers _instance;
    public static BattleManagers Instance
    {
        get
        {
            return BattleManagers._instance;
        }
    }
    /// <summary>
    /// Roles keyed by globalID: the player always sits at key 1 after initData, and enemies take 2,
    /// 3 and so on as addRole raises the counter.
    /// </summary>
    public Dictionary<int, Role> _roles = new Dictionary<int, Role>();
    /// <summary>
    /// Keys come from Bulletid, which AddBullet raises for each bullet; clearData and ResetRoom
    /// empty this dictionary but leave the counter, so ids keep rising.
    /// </summary>
    public Dictionary<int, SkillBullet> _Bullet = new Dictionary<int, SkillBullet>();
    private int Bulletid = 0;

    public int globalID = 1;
    public SkillManager skill = new SkillManager();
    /// <summary>
    /// Each PlaySkill call appends one shooter here, and FixedUpdate ticks them in list order.
    /// </summary>
    private List<SkillShooter> _skillShooters = new List<SkillShooter>();
    public PlayerManager player;
    /// <summary>
    ///  玩家数据的面板
    /// </summary>
    private GameObject battleMenuView;
    /// <summary>
    /// Update and FixedUpdate do nothing until initData or updatePlayer sets this.
    /// </summary>
    public bool isinit = false;
    public Dictionary<int, PatMenuView> _PatList = new Dictionary<int, PatMenuView>();
    private int PatID = 0;
    /// <summary>
    /// Holds the blue hp, money, bombs and keys shown on the HUD, while the player's own hp and mp
    /// live in player._attribute.Config.
    /// </summary>
    public PlayerAttribute _playerAttribute;
    public GameObject PlayerObj
    {
        get
        {
           // Valid only once initData has created the player; before that, player is null and this
           // throws.
           return player._transform.gameObject;
        }
    }

    public void Awake()
    {
        _instance = base.transform.GetComponent<BattleManagers>();
        // Keeps the manager across scene loads, so its dictionaries persist until clearData
        // empties them.
        DontDestroyOnLoad(_instance.gameObject);
    }
    /// <summary>
    /// The order matters: battleMenuView must be assigned before Money, boom and key run, because
    /// each returns early while it is null.
    /// </summary>
    public void initData(PlayerAttribute attribute, EnemyConfig config, Vector2 playPos)
    {
        _playerAttribute = attribute.Clone();
        battleMenuView = BattleUIMenuView.Instance.gameObject;
        var playerattribute = RoleAttribute.GetAttribute(config, RoleSide.player);
        playerattribute.roleSide = RoleSide.player;
        player = new PlayerManager();
        player.inifRole(1, "player", playerattribute, playPos);
        // Resets the id counter so the player takes key 1; calling initData again without
        // clearData would make this Add throw, because the key already exists.
        globalID = 1;

        _roles.Add(globalID, player);
        // The Cinemachine camera is found by its GameObject name, so renaming it in the scene
        // breaks the follow.
        GameObject.Find("CM vcam1").GetComponent<Cinemachine.CinemachineVirtualCamera>().Follow = PlayerObj.transform;

        battleMenuView.GetComponent<BattleUIMenuView>().Hp(player._attribute.Config.hp, _playerAttribute.bluehp, player._attribute.Config.hpmax);
        battleMenuView.GetComponent<BattleUIMenuView>().Mp(player._attribute.Config.mp, player._attribute.Config.mpmax);
        // Passing zero changes nothing and only rewrites the HUD text from _playerAttribute.
        Money(0);
        boom(0);
        key(0);
        isinit = true;
        Debug.Log("战斗初始化结束");

        //玩家数据界面
        BattleUIMenuView.Instance.playerDataBut.GetComponent<Button>().onClick.RemoveAllListeners();
        BattleUIMenuView.Instance.playerDataBut.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            UIManager.Instance.getUI("playerdata", true);
        });
    }
    /// <summary>
    /// Rebinds the HUD, camera and data button to the existing player and moves it to the grid's
    /// start marker; unlike initData, it creates no player and leaves _roles alone.
    /// </summary>
    public void updatePlayer()
    {
        battleMenuView = BattleUIMenuView.Instance.gameObject;
        GameObject.Find("CM vcam1").GetComponent<Cinemachine.CinemachineVirtualCamera>().Follow = PlayerObj.transform;

        battleMenuView.GetComponent<BattleUIMenuView>().Hp(player._attribute.Config.hp, _playerAttribute.bluehp, player._attribute.Config.hpmax);
        battleMenuView.GetComponent<BattleUIMenuView>().Mp(player._attribute.Config.mp, player._attribute.Config.mpmax);
        Money(0);
        boom(0);
        key(0);
        //玩家数据界面
        BattleUIMenuView.Instance.playerDataBut.GetComponent<Button>().onClick.RemoveAllListeners();
        BattleUIMenuView.Instance.playerDataBut.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            UIManager.Instance.getUI("playerdata", true);
        });

        // playerPos sets the player 1.5 units below the start marker.
        playerPos(LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().start.transform.position);
        player.updateKey();
        isinit = true;
    }

    /// <summary>
    /// One scheduled endless-mode spawn: enemyid is the enemy config id, time is the second of the
    /// wave at which it appears, and isStart is set once it has spawned.
    /// </summary>
    public class Enemye
    {
        public bool isStart;
        public int enemyid;
        public float time;
    }
    private List<Enemye> Enemyes = new List<Enemye>();
    /// <summary>
    /// Gathers every arena at the given difficulty and picks one at random as the current wave. At
    /// least one must match: with none, Random.Range(0, 0) gives 0 and indexing the empty list
    /// throws.
    /// </summary>
    public void updateEnemyes(int difficulty)
    {
        Enemyes.Clear();
        List<List<Enemye>> _AreanList = new List<List<Enemye>>();
        foreach (var item in GameManager.Instance.config._AreanDic.Values)
        {
            if (item.difficulty == difficulty)
            {
                List<Enemye> enemyes = new List<Enemye>();
                for (int i = 0; i < item.Areanlist.Count; i++)
                {
                    Enemye enemye = new Enemye();
                    enemye.isStart = false;
                    // Each Areanlist entry is a JSON object read through its "time" and "enemyid"
                    // keys.
                    enemye.time = item.Areanlist[i]["time"].Value<float>();
                    enemye.enemyid = item.Areanlist[i]["enemyid"].Value<int>();
                    enemyes.Add(enemye);
                }
                _AreanList.Add(enemyes);
            }
        }
        // The integer overload excludes the upper bound, so each matching arena is equally likely.
        var index = UnityEngine.Random.Range(0, _AreanList.Count);
        Enemyes = _AreanList[index];
        Debug.Log("Enemyeslist"+ Enemyes.Count);
    }
    /// <summary>
    /// Ends every role that still has a transform, then clears roles and bullets, returns this
    /// object to the pool and sets the pause gate back to 1 so updates can run.
    /// </summary>
    public void clearData()
    {

        foreach (var item in _roles.Values)
        {
            if (item != null && item._transform != null)//消除主角
            {
                item.end();
            }
        }
        // The player is also ended directly, in addition to any end() it got in the loop above.
        Instance.player.end();
        _roles.Clear();
        _Bullet.Clear();
        PoolBeManager.Instance.unSpawn(gameObject);
        GameManager._IsPauseSize = 1;

    }
    /// <summary>
    /// Each pet gets the next PatID and is built from the role config chosen by id, then bound to
    /// the player.
    /// </summary>
    public void addPat(int roleid, int id)
    {
        PatID++;
        PatMenuView pat = new PatMenuView();
        RoleAttribute attribute = RoleAttribute.GetAttribute(GameManager.Instance.config.GetRoleConfig(id), RoleSide.pet);
        pat.Initialize(player, PatID, attribute);
        _PatList.Add(PatID, pat);
    }
    /// <summary>
    /// 地图上有生成点，怪物生成在生成点上面
    /// </summary>
    public void addRole(Vector2 pos, int roleid, Action action)
    {
        // The counter is raised before the id is matched, so an unknown roleid still uses up an id
        // while role stays null and nothing is added.
        Debug.Log("生成敌人" + roleid);
        globalID++;
        var attribute = RoleAttribute.GetAttribute(GameManager.Instance.config.GetEnemyConfig(roleid), RoleSide.enemy);
        Role role = null;
        // Ids 10001 to 10008 load the Enemy prefab path and 90001 to 90003 the Boss path; every
        // branch passes the same id, attribute and position.
        if (roleid == 10001)
        {
            role = new enemy_10001();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 10002)
        {
            role = new enemy_10002();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 10003)
        {
            role = new enemy_10003();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 10004)
        {
            role = new enemy_10004();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 10005)
        {
            role = new enemy_10005();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 10006)
        {
            role = new enemy_10006();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 10007)
        {
            role = new enemy_10007();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 10008)
        {
            role = new enemy_10008();
            role.inifRole(globalID, "Prefab/Role/Enemy", attribute, pos);
        }
        if (roleid == 90001)
        {
            role = new enemy_90001();
            role.inifRole(globalID, "Prefab/Role/Boss", attribute, pos);
        }
        if (roleid == 90002)
        {
            role = new enemy_90002();
            role.inifRole(globalID, "Prefab/Role/Boss", attribute, pos);
        }
        if (roleid == 90003)
        {
            role = new enemy_90003();
            role.inifRole(globalID, "Prefab/Role/Boss", attribute, pos);
        }

        // Copies the id now, because globalID may have moved on by the time the callback runs.
        int rid = globalID;
        // The role enters _roles only when this callback runs; until then GetRole(rid) returns
        // null and neither update loop ticks it.
        GameManager.Instance.openTimeCoroutine(0.01f, () =>
        {
            if (role != null)
            {
                _roles.Add(rid, role);
            }
        });

    }
    /// <summary>
    /// enemyPOS and enemyID are parallel lists: addEnemyObj appends to both, so the same index
    /// pairs a spawn point with its enemy id.
    /// </summary>
    private List<Transform> enemyPOS = new List<Transform>();
    private List<int> enemyID = new List<int>();
    public void addEnemyObj(Transform transform, int roleid)
    {
        enemyID.Add(roleid);
        enemyPOS.Add(transform);
    }
    /// <summary>
    /// Spawns one enemy for each registered pair, at that spawn transform's position.
    /// </summary>
    public void updateEnemy()
    {
        for (int i = 0; i < enemyID.Count; i++)
        {
            var roleid = enemyID[i];
            Debug.Log("生成敌人" + roleid);
            addRole(enemyPOS[i].transform.position, roleid, null);
        }
    }
    /// <summary>
    /// 通关后打开传送门
    /// </summary>
    public void OpenPortal()
    {
        SmallMapMenuView.Instance.isPortal = true;
        SmallMapMenuView.Instance.open();
    }
    /// <summary>
    /// Order of checks: nothing runs before init or while the player is dead or ended, input is
    /// read next, and the pause gate comes only after input.
    /// </summary>
    public void Update()
    {

        if (!isinit)
        {
            return;
        }
        if (Instance != null && Instance.player != null)
        {
            //玩家死亡时，停止输入和角色的更新
            if (Instance.player.PlayerState == PlayerState.die || Instance.player.PlayerState == PlayerState.end)
            {
                return;
            }
        }
        // GetKey stays true while Tab is held, so the map is opened again on every frame; on the
        // release frame GetKey is false and the else branch closes it.
        if (Input.GetKey(KeyCode.Tab))
        {
            if (!UIManager.Instance.isUI)
            {
                SmallMapMenuView.Instance.open();
            }
        }

        else if (Input.GetKeyUp(KeyCode.Tab))
        {
            SmallMapMenuView.Instance.quit();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIManager.Instance.UIList.ContainsKey("playerdata") && UIManager.Instance.UIList["playerdata"].gameObject.activeSelf)
            {
                UIManager.Instance.quitUI("playerdata");
            }
            else
            {
                UIManager.Instance.getUI("playerdata", true);
            }
        }

        // Sits after the input handling, so the map and data panel still respond while
        // _IsPauseSize is 0.
        if (GameManager._IsPauseSize == 0)
        {
            return;
        }
        // Roles in the end state stay in the dictionary but are no longer ticked.
        foreach (var item in _roles.Values)
        {
            if (item.PlayerState != PlayerState.end)
            {
                item.Update(GameManager._updateTimeNum);
            }
        }
    }
    /// <summary>
    /// Seconds of endless combat so far, shown on the HUD timer.
    /// </summary>
    private float endlessTime = 0;
    /// <summary>
    /// Counts completed 60-second endless waves; the arena tier is this divided by 3.
    /// </summary>
    private int difficulty = 0;
    private float dttime;
    public bool isAtk = false;
    public GameObject bossUI;
    /// <summary>
    /// Index of the next enemy node that activateEnemyNode will spawn in this room.
    /// </summary>
    private int enemyRounds = 0;
    /// <summary>
    /// Seconds into the current endless wave; StartCombat sets it to 0 when endless mode starts.
    /// </summary>
    private float roleTime = 10f;
    /// <summary>
    /// Ticks the bullets first, then drives endless spawning, then ticks the roles, the skill
    /// shooters and the pets.
    /// </summary>
    public void FixedUpdate()
    {
        if (!isinit)
        {
            return;
        }
        if (GameManager._IsPauseSize == 0)
        {
            return;
        }
        foreach (var item in _Bullet.Values)
        {
            item.Update(GameManager._fixedUpdateTimeNum);
        }
        if (GameManager.Instance.gamePattern == GamePattern.endless)
        {
            if (isAtk)
            {
                endlessTime += GameManager._fixedUpdateTimeNum;
                // After 900 seconds isAtk turns false, which stops both the clock and the
                // spawning; endlessTime keeps its last value.
                if (endlessTime > 900)
                {
                    isAtk = false;
                }
                BattleUIMenuView.Instance.time.text = GameTool.FormatTwoTime((int)endlessTime);
                roleTime += GameManager._fixedUpdateTimeNum;
                // Each wave lasts 60 seconds. Every Enemye spawns once, when roleTime first
                // reaches its time, and after that the timer restarts and a new arena is chosen.
                if (roleTime< 60)
                {
                    for (int i = 0; i < Enemyes.Count; i++)
                    {
                        if (!Enemyes[i].isStart)
                        {
                            if (Enemyes[i].time <= roleTime)
                            {
                                // Picks a uniform random point in a rectangle centred on the
                                // enemyTagSize object, with the BoxCollider2D's size as width and
                                // height. For example, centre (0,0) and size (10,6) give x in
                                // [-5,5] and y in [-3,3].
                                var center = LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().enemyTagSize.transform.position;
                                var area = LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().enemyTagSize.GetComponent<BoxCollider2D>();
                                var x = UnityEngine.Random.Range(center.x-area.size.x/2,center.x+ area.size.x / 2);
                                var y = UnityEngine.Random.Range(center.y - area.size.y / 2, center.y + area.size.y / 2);
                                Vector2 pos = new Vector2(x,y);
                                addRole(pos, Enemyes[i].enemyid, null);
                                Enemyes[i].isStart = true;
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    roleTime = 0;
                    // Integer division makes each tier last three waves: StartCombat loads tier 0,
                    // difficulty 1 and 2 stay at tier 0, and 3 to 5 give tier 1, so a tier runs
                    // 180 seconds.
                    difficulty++;
                    updateEnemyes(difficulty/3);
                }

            }

        }

        dttime += GameManager._fixedUpdateTimeNum;
        dttime = 0;
        
        foreach (var item in _roles.Values)
        {
            if (item.PlayerState != PlayerState.end)
            {
                item.FixedUpdates(GameManager._fixedUpdateTimeNum);
            }
        }
        for (int i = 0; i < _skillShooters.Count; i++)
        {
            _skillShooters[i].Update(GameManager._fixedUpdateTimeNum);
        }
        foreach (var p in _PatList.Values)
        {
            p.update(GameManager._fixedUpdateTimeNum);
        }
    }
    private List<Transform> toList = new List<Transform>();
    /// <summary>
    /// pos转换坐标，dir方向坐标，并进行攻击
    /// </summary>
    public void PlaySkill(int id, Vector2 pos, Vector2 dir, Action endAct = null, RoleSide side = RoleSide.player)
    {
        var spell = GameManager.Instance.config.GetSkillSpell(id);
        if (spell == null)
        {
            Debug.LogError("Can not find skill: " + id);
            return;
        }
        SkillShooter shooter = new SkillShooter();
        // Every shooter is set up with owner id 999, whichever side fires it.
        shooter.InitSkill(999, id);//玩家的子弹发射器
        _skillShooters.Add(shooter);
        // Only roleSide is set on this fresh attribute.
        RoleAttribute attribute = new RoleAttribute();
        attribute.roleSide = side;
        _skillShooters[_skillShooters.Count - 1].startSkill(pos, attribute, dir);
        // endAct may be null; the wrapper calls it only when present.
        _skillShooters[_skillShooters.Count - 1].skillEndAction = delegate ()
        {
            if (endAct != null)
            {
                endAct();
            }
        };
    }
    /// <summary>
    /// Gives the bullet the next id and names its transform and every sub-object with that number,
    /// so each of its objects carries its key in _Bullet.
    /// </summary>
    public void AddBullet(SkillBullet bullet)
    {
        Bulletid++;
        _Bullet.Add(Bulletid, bullet);
        bullet._transform.name = Bulletid.ToString();
        for (int i = 0; i < bullet._bulletList.Count; i++)
        {
            bullet._bulletList[i].name = Bulletid.ToString();
        }

        bullet.BulletID = Bulletid;
    }
    /// <summary>
    /// 获取角色
    /// </summary>
    public Role GetRole(int id)
    {
        // Returns null for unknown ids, including enemies whose deferred add from addRole has not
        // run yet.
        if (_roles.ContainsKey(id))
        {
            return _roles[id];
        }
        return null;
    }

    public void roleDie(int id)
    {
        // The room stays in combat while any enemy is not yet in the end state, and the endless
        // arena, whose waves come from the clock, stays in combat until its time is up.
        bool enemyLeft = false;
        // An enemy counts as remaining in any state other than end, including die.
        foreach (var item in _roles.Values)
        {
            if (item._attribute.roleSide == RoleSide.enemy && item.PlayerState != PlayerState.end)
            {
                enemyLeft = true;
            }
        }
        if (enemyLeft || GameManager.Instance.gamePattern == GamePattern.endless)
        {
            return;
        }
        //没有下一波敌人时，房间门开启
        if (!activateEnemyNode())
        {
            // Marking the room safe also makes every later activateEnemyNode call for it return
            // false.
            LevelManager.Instance.map.GridData[0].RoomStart = RoomStart.safe_room;
            isAtk = false;
            LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().openDoor();
            if (Instance.player.prop1023)
            {
                // mp subtracts its argument, so -10 restores 10 mp when prop1023 is set.
                Instance.mp(-10);
            }
        }
    }
    /// <summary>
    /// 重置房间的角色数据
    /// </summary>
    public void ResetRoom()
    {
        isAtk = false;
        // Ids are collected first, because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        List<int> enemyIds = new List<int>();
        foreach (var item in _roles)
        {
            if (item.Value._attribute.roleSide == RoleSide.enemy)
            {
                enemyIds.Add(item.Key);
                item.Value.end();
            }
        }
        for (int i = 0; i < enemyIds.Count; i++)
        {
            _roles.Remove(enemyIds[i]);
        }

        foreach (var item in _Bullet)
        {
            item.Value.bulletEnd(item.Value._transform);
        }
        _Bullet.Clear();
    }
    /// <summary>
    /// Does nothing while combat is active. Endless mode resets its counters, shows the timer,
    /// loads tier 0 and returns without closing doors. Otherwise it starts from node 0, and if no
    /// node can be activated it returns with the doors left as they are.
    /// </summary>
    public void StartCombat()
    {
        if (isAtk)
        {
            return;
        }
        Debug.Log("开始战斗"+ GameManager.Instance.gamePattern);
        if (GameManager.Instance.gamePattern == GamePattern.endless)
        {
            Debug.Log("开始无尽模式");
            endlessTime = 0;
            roleTime = 0;
            difficulty = 0;
            BattleUIMenuView.Instance.time.gameObject.SetActive(true);
            updateEnemyes(0);
            isAtk = true;
            return;
        }
        else
        {
            enemyRounds = 0;
            if (!activateEnemyNode())
            {
                return;
            }
        }
        
        BattleUIMenuView.Instance.time.gameObject.SetActive(false);

            //门口关闭
            if (LevelManager.Instance)
            {
                LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().CloseDoor();
            }

    }
    /// <summary>
    /// 激活怪物节点
    /// </summary>
    public bool activateEnemyNode()
    {
        if (LevelManager.Instance.map.GridData == null)
            return false;
        if (LevelManager.Instance.map.GridData[0].RoomStart == RoomStart.safe_room)
            return false;
        if (LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().enemyNodeList.Count <= enemyRounds)
            return false;
        Debug.Log("激活怪物节点");
        // The lists are cleared before the inifEnemy calls, so updateEnemy spawns only the pairs
        // added through addEnemyObj after this point; clearing them again afterwards keeps those
        // pairs from spawning twice.
        enemyPOS.Clear();
        enemyID.Clear();
        // The true argument also reaches TagManagers on inactive children.
        var items = LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().enemyNodeList[enemyRounds].transform.GetComponentsInChildren<TagManager>(true);
        foreach (var item in items)
        {
            item.inifEnemy();
        }
        updateEnemy();
        enemyPOS.Clear();
        enemyID.Clear();
        enemyRounds++;
        isAtk = true;
        return true;
    }
    /// <summary>
    /// 扣血
    /// </summary>
    public int hp(int hp)
    {
        var oldHp = player._attribute.Config.hp;
        // The -= inside the argument assigns first, but the clamped result then overwrites it, so
        // the net effect is Clamp(hp - damage, 0, hpmax).
        player._attribute.Config.hp = Mathf.Clamp(player._attribute.Config.hp -= hp, 0, player._attribute.Config.hpmax);
        updateHP();
        // The prop hooks run on every call, even when hp did not change.
        if (player.prop1027)
        {
            player.prop1027s();
        }
        if (player.prop1028)
        {
            player.prop1028s();
        }
        player.update_isAlive();
        battleMenuView.GetComponent<BattleUIMenuView>().Hp(player._attribute.Config.hp, _playerAttribute.bluehp, player._attribute.Config.hpmax);
        if (oldHp == player._attribute.Config.hp)
        {
            return 0;
        }
        return player._attribute.Config.hp;//把在上限范围的HP返回去
    }

    /// <summary>
    /// Takes damage off blue hp, with the same sign and return convention as hp. It returns 0
    /// without acting while the HUD is missing, and updateHP caps blue hp to the space hpmax leaves
    /// below 200.
    /// </summary>
    public int BlueHP(int hp)
    {
        if (battleMenuView == null)
        {
            return 0;
        }
        var oldBlueHp = _playerAttribute.bluehp;
        _playerAttribute.bluehp -= hp;
        updateHP();
        if (_playerAttribute.bluehp < 0)
        {
            _playerAttribute.bluehp = 0;
        }
        player.update_isAlive();
        battleMenuView.GetComponent<BattleUIMenuView>().Hp(player._attribute.Config.hp, _playerAttribute.bluehp, player._attribute.Config.hpmax);
        if (oldBlueHp == _playerAttribute.bluehp)
        {
            return 0;
        }
        return _playerAttribute.bluehp;//把在上限范围的HP返回去
    }
    public void updateHP()
    {
        // With hpmax at 200 or more there is no room left for blue hp, so hpmax is capped at 200
        // and blue hp is zeroed.
        if (player._attribute.Config.hpmax >= 200)
        {
            player._attribute.Config.hpmax = 200;
            player._attribute.Config.hp = Mathf.Clamp(player._attribute.Config.hp , 0, player._attribute.Config.hpmax);
            _playerAttribute.bluehp = 0;
        }
        else
        {
            // Blue hp fills whatever hpmax leaves below 200. For example, hpmax 120 gives blueTens =
            // 20 - 12 = 8, so bluehp is capped at 80. Integer division drops partial tens: hpmax 125
            // also allows 80.
            int blueTens = 20 - player._attribute.Config.hpmax / 10;
            _playerAttribute.bluehp = Mathf.Clamp(_playerAttribute.bluehp, 0, blueTens * 10);
        }
    }
    /// <summary>
    /// 扣MP
    /// </summary>
    public int mp(int mp)
    {
        if (battleMenuView == null)
        {
            return 0;
        }
        var oldMp = player._attribute.Config.mp;
        player._attribute.Config.mp = Mathf.Clamp(player._attribute.Config.mp -= mp, 0, player._attribute.Config.mpmax);
        battleMenuView.GetComponent<BattleUIMenuView>().Mp(player._attribute.Config.mp, player._attribute.Config.mpmax);
        if (oldMp == player._attribute.Config.mp)
        {
            return 0;
        }
        return player._attribute.Config.mp;//把在上限范围的MP返回去
    }

    /// <summary>
    /// Unlike hp and mp, a positive argument adds here. The result is clamped to [0, 999] and the
    /// method returns whether it changed. For example, money 5 with Money(-10) drops to 0 and still
    /// returns true, so a caller must check the balance before a purchase.
    /// </summary>
    public bool Money(int num)
    {
        if (battleMenuView == null)
        {
            return false;
        }
        var oldMoney = _playerAttribute.money;
        _playerAttribute.money = Mathf.Clamp(_playerAttribute.money += num, 0, 999);
        battleMenuView.GetComponent<BattleUIMenuView>().money.text = _playerAttribute.money.ToString();
        if (_playerAttribute.money == oldMoney)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Same as Money, but clamped to [0, 99].
    /// </summary>
    public bool boom(int num)
    {
        if (battleMenuView == null)
        {
            return false;
        }
        var oldBoom = _playerAttribute.boom;
        _playerAttribute.boom = Mathf.Clamp(_playerAttribute.boom += num, 0, 99);
        battleMenuView.GetComponent<BattleUIMenuView>().boom.text = _playerAttribute.boom.ToString();
        if (_playerAttribute.boom == oldBoom)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Same as Money, but clamped to [0, 99].
    /// </summary>
    public bool key(int num)
    {
        if (battleMenuView == null)
        {
            return false;
        }
        var oldKey = _playerAttribute.key;
        _playerAttribute.key = Mathf.Clamp(_playerAttribute.key += num, 0, 99);
        battleMenuView.GetComponent<BattleUIMenuView>().key.text = _playerAttribute.key.ToString();
        if (_playerAttribute.key == oldKey)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 眼泪加速
    /// </summary>
    public void PlayerBullet_speedUP(float num)
    {
        // Each step adds 4, clamped to [4, 40]; for example, 12 with num 1 becomes 16.
        player._attribute.Config.bullet_speed += num * 4;
        player._attribute.Config.bullet_speed = Mathf.Clamp(player._attribute.Config.bullet_speed, 4, 40);
    }
    public void PlayerCDUP(int num)
    {
        // Each step cuts 0.05 off the cooldown, clamped to [0.1, 0.55]; for example, 0.5 with num
        // 2 becomes 0.4.
        player._attribute.Config.cd -= num * 0.05f;
        player._attribute.Config.cd = Mathf.Clamp(player._attribute.Config.cd, 0.1f, 0.55f);
    }
    /// <summary>
    /// 移动速速
    /// </summary>
    public void PlayerSpeedUP(int num)
    {
        player._attribute.Config.speed += num;
        player._attribute.Config.speed = Mathf.Clamp(player._attribute.Config.speed, 1, 10);
    }
    /// <summary>
    ///攻击距离
    /// </summary>
    public void PlayerAtk_distanceUP(int num)
    {
        // Each step adds 2, clamped to [2, 100].
        player._attribute.Config.atk_distance += num * 2;
        player._attribute.Config.atk_distance = Mathf.Clamp(player._attribute.Config.atk_distance, 2, 100);
    }
    /// <summary>
    /// 血量
    /// </summary>
    public void PlayerHPUP(int num)
    {
        // Each step adds 10 to hpmax, capped at 200, and a gain heals the same amount. For a loss,
        // hp(0) re-clamps hp to the new maximum: hpmax 100 and hp 100 with num -2 leave both at
        // 80.
        player._attribute.Config.hpmax += num * 10;
        player._attribute.Config.hpmax = Mathf.Clamp(player._attribute.Config.hpmax, 0, 200);
        if (num > 0)
        {
            hp(-num * 10);
        }
        else
        {
            hp(0);
        }
    }
    /// <summary>
    /// 血量
    /// </summary>
    public void DownRoomShopProp(int num)
    {
        // num comes off hpmax first, and any part that hpmax cannot cover is charged to blue hp at
        // three times. For example, hpmax 20, blue 100 and num 30 leave hpmax 0 and blue 70, and
        // hp(0) then re-clamps hp and refreshes the HUD.
        int n = num;
        Debug.Log(player._attribute.Config.hpmax+"--"+ num+ _playerAttribute.bluehp);
        if (player._attribute.Config.hpmax >= n)
        {
            player._attribute.Config.hpmax -= n;
            n = 0;
            
        }
        else
        {
            n -= player._attribute.Config.hpmax;
            player._attribute.Config.hpmax = 0;
        }
        if (n > 0)
        {
            _playerAttribute.bluehp -= n *3;
            if (_playerAttribute.bluehp<0)
            {
                _playerAttribute.bluehp = 0;
            }
        }
        Debug.Log(player._attribute.Config.hpmax + "--" + num + _playerAttribute.bluehp);
        hp(0);

    }
    /// <summary>
    /// 最大蓝
    /// </summary>
    public void PlayerMPUP(int num)
    {
        // Each step adds 10 to mpmax, capped at 100; a gain restores the same mp, and a loss
        // re-clamps mp through mp(0).
        player._attribute.Config.mpmax += num * 10;
        player._attribute.Config.mpmax = Mathf.Clamp(player._attribute.Config.mpmax, 0, 100);
        if (num > 0)
        {
            mp(-num * 10);
        }
        else
        {
            mp(0);
        }
    }
    /// <summary>
    /// 攻击力
    /// </summary>
    public void PlayerAtkUP(int num)
    {
        // Each step adds 10, clamped to [10, 100].
        player._attribute.Config.atk += num * 10;
        player._attribute.Config.atk = Mathf.Clamp(player._attribute.Config.atk, 10, 100);
    }

    public void PlayerLuckUP(int num)
    {
        // Each step adds 10, clamped to [0, 100].
        player._attribute.Config.luck += num * 10;
        player._attribute.Config.luck = Mathf.Clamp(player._attribute.Config.luck, 0, 100);
    }
    public void playerPos(Vector2 pos)
    {
        // The player is placed 1.5 units below the given point.
        PlayerObj.transform.position = pos + new Vector2(0, -1.5f);
    }
}
