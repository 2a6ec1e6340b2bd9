/*
 * Builds prop catalogues from the game's prop configs and then serves them to the rest of the
 * game. Awake clones every config once, gives each a folder prefix on its url, and sorts it into
 * lists for pickup goods, boxes and cartridges, and a dictionary for equipment, while
 * AllPropDicData keeps every clone by id. The random* methods draw from those lists, and the
 * create* methods spawn pooled objects for the results. addGoods and addProp apply a pickup to the
 * player through BattleManagers. Equipment pickups show matching Spine skeleton slots through
 * spineAniDeploy. Cartridges go through getOneProp and playOneProp, using the id mapping built in
 * Awake.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

/// <summary>
/// Singleton MonoBehaviour that survives scene loads; every lookup method assumes Awake has already
/// filled the catalogues.
/// </summary>
public class PropManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run and reset to null by clearData, so a later instance can take
    /// over.
    /// </summary>
    private static PropManager _instance;

    public static PropManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Equipment props keyed by id: every config whose PropType is not 9, 10 or 11, except id 1041.
    /// </summary>
    public Dictionary<int, PropConfig> AllPropDic = new Dictionary<int, PropConfig>();
    /// <summary>
    /// Every cloned config keyed by id, including 1041 and the goods, box and cartridge entries, so
    /// any id can be resolved here.
    /// </summary>
    public Dictionary<int, PropConfig> AllPropDicData = new Dictionary<int, PropConfig>();

    /// <summary>
    /// Pickup goods (PropType 9) used by randomGoods; 10011 is left out of this list but stays in
    /// AllPropDicData.
    /// </summary>
    public List<PropConfig> AllGoodsList = new List<PropConfig>();

    public List<PropConfig> AllBoxList = new List<PropConfig>();

    /// <summary>
    /// Cartridges (PropType 11), kept in config order; AllRandomwork_drumDic is built by index
    /// against this order.
    /// </summary>
    public List<PropConfig> Allwork_drumList = new List<PropConfig>();
    /// <summary>
    /// Maps each cartridge id to the cartridge whose effect actually runs when it is played.
    /// </summary>
    public Dictionary<int, int> AllRandomwork_drumDic = new Dictionary<int, int>();

    /// <summary>
    /// Equipment the player does not hold yet; addProp removes entries, so randomProps stops
    /// offering owned items.
    /// </summary>
    public List<PropConfig> PlayerNoPropList = new List<PropConfig>();

    /// <summary>
    /// Slots currently shown for each equipment part; each Deploy method hides the old slots before
    /// showing new ones, so only one item per part is visible.
    /// </summary>
    private List<Slot> bobylist = new List<Slot>();
    private List<Slot> hatlist = new List<Slot>();
    private List<Slot> hair_ornamentlist = new List<Slot>();
    private List<Slot> glasseslist = new List<Slot>();
    private List<Slot> dresslist = new List<Slot>();
    private List<Slot> gloveslist = new List<Slot>();
    private List<Slot> sockslist = new List<Slot>();
    private List<Slot> shoelist = new List<Slot>();
    private List<Slot> coatlist = new List<Slot>();
    private List<Slot> winglist = new List<Slot>();
    private List<Slot> faillist = new List<Slot>();

    /// <summary>
    /// A second instance destroys itself and returns before touching any list, so the catalogues
    /// are built exactly once.
    /// </summary>
    public void Awake()
    {
        if (_instance != null)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        _instance = GetComponent<PropManager>();
        Object.DontDestroyOnLoad(_instance.gameObject);

        // Dictionary.Add throws on a repeated key, so prop ids must be unique across all configs.
        foreach (var config in GameManager.Instance.config._PropsConfigs.Values)
        {
            // Working on a clone keeps the url prefixes below from changing the shared config
            // objects in GameManager.
            var clone = (PropConfig) config.Clone();

            // The url prefix picks the resource subfolder that the create* methods spawn from.
            if (config.PropType == 9)
            {
                clone.url = "goods/" + clone.url;
                if (clone.id != 10011)
                {
                    AllGoodsList.Add(clone);
                }
                
            }
            else if (config.PropType == 10)
            {
                clone.url = "box/" + clone.url;

                AllBoxList.Add(clone);
            }
            else if (config.PropType == 11)
            {
                clone.url = "zhentong/" + clone.url;
                Allwork_drumList.Add(clone);
            }
            else if (config.id != 1041)
            {
                // An id 1041 config that falls into this branch is kept only in AllPropDicData;
                // randomProps uses it as the filler when candidates run out.
                AllPropDic.Add(clone.id, clone);
                PlayerNoPropList.Add(clone);
            }
            
            // The same clone object is stored here and in the lists above, so flags set later
            // through this dictionary (such as isplay) are seen everywhere.
            AllPropDicData.Add(clone.id, clone);
        }

        // Pairs each cartridge by position with the entry at the same index of the list
        // GameTool.GetRandomList returns. For example, if the list holds [A, B, C] and the
        // returned list is [C, A, B], then A maps to C, B to A and C to B.
        var shuffledList = GameTool.GetRandomList(Allwork_drumList);
        for (int i = 0; i < shuffledList.Count; i++)
        {
            AllRandomwork_drumDic.Add(Allwork_drumList[i].id, shuffledList[i].id);
        }
    }

    /// <summary>
    /// Returns num random pickups, with repeats allowed; when ismoney is false, the coin ids
    /// 10008–10010 are redrawn instead of returned.
    /// </summary>
    public List<PropConfig> randomGoods(int num, bool ismoney = true)
    {
        var PropConfigs = new List<PropConfig>();
        for (int i = 0; i < num; i++)
        {
            // The integer Random.Range excludes its upper bound, so index runs from 0 to Count.
            // The extra top value picks a cartridge instead: with 4 goods, a draw of 4 (1 chance
            // in 5) takes from Allwork_drumList.
            var index = Random.Range(0, AllGoodsList.Count + 1);
            if (index == AllGoodsList.Count)
            {
                index = Random.Range(0, Allwork_drumList.Count);
                PropConfigs.Add(Allwork_drumList[index]);
            }
            else
            {
                // i-- with continue repeats this slot, so the result still holds exactly num
                // entries.
                if (AllGoodsList[index].id == 10011)
                {
                    i--;
                    continue;
                }

                if (!ismoney)
                {
                    if (AllGoodsList[index].id == 10008 || AllGoodsList[index].id == 10009 || AllGoodsList[index].id == 10010)
                    {
                        i--;
                        continue;
                    }
                }

                PropConfigs.Add(AllGoodsList[index]);
            }
        }

        return PropConfigs;
    }

    /// <summary>
    /// Uniform random draw with repeats allowed from the box list; num of 0 gives an empty list.
    /// </summary>
    public List<PropConfig> randomBoxs(int num)
    {
        var PropConfigs = new List<PropConfig>();
        for (int i = 0; i < num; i++)
        {
            var index = Random.Range(0, AllBoxList.Count);
            PropConfigs.Add(AllBoxList[index]);
        }

        return PropConfigs;
    }

    /// <summary>
    /// Picks up to num distinct unowned props suited to the room type and pads the rest with the id
    /// 1041 config. For example, with num 3 and one candidate, the result is [candidate, 1041,
    /// 1041].
    /// </summary>
    public List<PropConfig> randomProps(int num, RoomEnum type)
    {
        var PropConfigs = new List<PropConfig>();

        var candidates = new List<PropConfig>();
        for (int i = 0; i < PlayerNoPropList.Count; i++)
        {
            // Shop rooms offer PropType 5 or 0, up rooms 7, down rooms 8, and any other room type
            // offers everything except 4, 5, 7 and 8.
            if (type == RoomEnum.shop)
            {
                if (PlayerNoPropList[i].PropType == 5 || PlayerNoPropList[i].PropType == 0)
                {
                    candidates.Add(PlayerNoPropList[i]);
                }
            }
            else if (type == RoomEnum.up)
            {
                if (PlayerNoPropList[i].PropType == 7)
                {
                    candidates.Add(PlayerNoPropList[i]);
                }
            }
            else if (type == RoomEnum.down)
            {
                if (PlayerNoPropList[i].PropType == 8)
                {
                    candidates.Add(PlayerNoPropList[i]);
                }
            }
            else
            {
                if (PlayerNoPropList[i].PropType != 4 && PlayerNoPropList[i].PropType != 8 &&
                    PlayerNoPropList[i].PropType != 7 && PlayerNoPropList[i].PropType != 5)
                {
                    candidates.Add(PlayerNoPropList[i]);
                }
            }
        }

        // Shuffling once and then taking the first num entries gives distinct items without redraw
        // loops.
        candidates = GameTool.GetRandomList(candidates);

        for (int i = 0; i < num; i++)
        {
            if (candidates.Count > i)
            {
                PropConfigs.Add(candidates[i]);
            }
            else
            {
                // This lookup requires an id 1041 config to exist, or the indexer throws once the
                // candidates are exhausted.
                PropConfigs.Add(AllPropDicData[1041]);
            }
        }

        Debug.Log($"PropConfigs.Count{PropConfigs.Count}");
        return PropConfigs;
    }

    public bool addGoods(PropConfig config)
    {
        return addGoods(config.id);
    }

    /// <summary>
    /// Returns whether the pickup was taken; callers can use false to leave the item in the world.
    /// Ids not handled below also return false.
    /// </summary>
    public bool addGoods(int id)
    {
        var isGoPick = false;
        //卡带
        if (id > 10200 && id < 10300)
        {
            // Ids 10201 to 10299, bounds excluded, are cartridges and follow the single-slot
            // cartridge path.
            return getOneProp(id);
        }

        // Each case asks BattleManagers to apply the pickup, and the sound plays only when that
        // call reports success. For hp, BlueHP and mp, a non-zero return counts as success.
        switch (id)
        {
            case 10001:
                isGoPick = BattleManagers.Instance.key(1);
                if (isGoPick)
                {
                    MusicManager.Instance.playAudio("捡到磁卡");
                }

                //钥匙
                break;
            case 10002:
                //炸弹
                isGoPick = BattleManagers.Instance.boom(1);
                if (isGoPick)
                {
                    MusicManager.Instance.playAudio("捡到炸弹");
                }

                break;
            case 10003:
                //红心
                if (BattleManagers.Instance.hp(-5) != 0)
                {
                    isGoPick = true;
                    MusicManager.Instance.playAudio("捡到心");
                }

                break;
            case 10004:
                //蓝心
                if (BattleManagers.Instance.BlueHP(-5) != 0)
                {
                    isGoPick = true;
                    MusicManager.Instance.playAudio("捡到心");
                }

                break;
            case 10005:
                //2个红心
                if (BattleManagers.Instance.hp(-10) != 0)
                {
                    isGoPick = true;
                    MusicManager.Instance.playAudio("捡到心");
                }

                break;
            case 10006:

                if (BattleManagers.Instance.BlueHP(-10) != 0)
                {
                    isGoPick = true;
                    MusicManager.Instance.playAudio("捡到心");
                }

                break;
            case 10007:
                //蓝瓶
                if (BattleManagers.Instance.mp(-10) != 0)
                {
                    isGoPick = true;
                    MusicManager.Instance.playAudio("捡到能量");
                }

                break;
            case 10008:
                //金币
                isGoPick = BattleManagers.Instance.Money(1);
                if (isGoPick)
                {
                    MusicManager.Instance.playAudio("捡到金币");
                }

                break;
            case 10009:
                //金币5个
                isGoPick = BattleManagers.Instance.Money(5);
                if (isGoPick)
                {
                    MusicManager.Instance.playAudio("捡到金币");
                }

                break;
            case 10010:
                //金币
                isGoPick = BattleManagers.Instance.Money(10);
                if (isGoPick)
                {
                    MusicManager.Instance.playAudio("捡到金币");
                }

                break;
            case 10011:
                isGoPick = true;
                // Crystal pickups are always taken, so the sound always plays.
                GameManager.Instance.playerCrystal(1);
                if (isGoPick)
                {
                    MusicManager.Instance.playAudio("捡到金币");
                }

                break;
        }

        return isGoPick;
    }

    /// <summary>
    /// Spawns a dropped pickup under the game map's goods node, or under the scene object named
    /// "bullet" outside the "game" scene.
    /// </summary>
    public void createGoods(PropConfig goodsConfig, Vector3 pos)
    {
        var parent = GameObject.Find("bullet").transform;
        if (SceneManager.GetActiveScene().name == "game")
        {
            parent = LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().goodsNode;
        }

        var goodsObj = PoolBeManager.Instance.spawnObj(GameManager.Instance.PropObjURL, goodsConfig.url, parent,
            Vector3.one, Vector3.zero);
        goodsObj.transform.position = pos;
        // The push vector (x in [-1, 1], 1) times 5 gives an upward speed of 5 and a sideways
        // speed of up to 5 either way.
        var push = new Vector2(Random.Range(-1f, 1f), 1);
        goodsObj.GetComponent<Rigidbody2D>().velocity = (push * 5);

        // For 0.5 s the item sits on PlayerNOCollide, so the player cannot grab it the moment it
        // pops out; afterwards it moves to Traversable if it has a GoodsMenuView, or to Goods
        // otherwise.
        goodsObj.gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
        if (goodsObj.gameObject.GetComponent<GoodsMenuView>() != null)
        {
            GameManager.Instance.openTimeCoroutine(0.5f, () =>
            {
                goodsObj.gameObject.layer = LayerMask.NameToLayer("Traversable");
            });
            return;
        }

        GameManager.Instance.openTimeCoroutine(0.5f, () =>
        {
            goodsObj.gameObject.layer = LayerMask.NameToLayer("Goods");
        });
    }

    /// <summary>
    /// Same parent choice and spawn as createGoods, but without a push and without changing the
    /// layer, so the item stays where it is placed.
    /// </summary>
    public void createGoods2(PropConfig goodsConfig, Vector3 pos)
    {
        var parent = GameObject.Find("bullet").transform;
        if (SceneManager.GetActiveScene().name == "game")
        {
            parent = LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().goodsNode;
        }

        var goodsObj = PoolBeManager.Instance.spawnObj(GameManager.Instance.PropObjURL, goodsConfig.url, parent,
            Vector3.one, Vector3.zero);
        goodsObj.transform.position = pos;
    }

    /// <summary>
    /// Spawns a box at pos with the same parent rule as createGoods, with no physics push and no
    /// layer change.
    /// </summary>
    public void createBox(PropConfig goodsConfig, Vector3 pos)
    {
        var parent = GameObject.Find("bullet").transform;
        if (SceneManager.GetActiveScene().name == "game")
        {
            parent = LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().goodsNode;
        }

        var goodsObj = PoolBeManager.Instance.spawnObj(GameManager.Instance.PropObjURL, goodsConfig.url, parent,
            Vector3.one, Vector3.zero);
        goodsObj.transform.position = pos;
    }

    /// <summary>
    /// Spawns an equipment prop with a softer, steeper toss than goods, then makes it collectable
    /// after 0.5 s.
    /// </summary>
    public void createProps(PropConfig goodsConfig, Vector3 pos)
    {
        var parent = GameObject.Find("bullet").transform;
        if (SceneManager.GetActiveScene().name == "game")
        {
            parent = LevelManager.Instance.map.Grid.GetComponent<GridMenuView>().goodsNode;
        }

        var PropObj = PoolBeManager.Instance.spawnObj(GameManager.Instance.PropObjURL, goodsConfig.url, parent,
            Vector3.one, Vector3.zero);
        PropObj.transform.position = pos;

        // (x in [-1, 1], 2) times 2 gives an upward speed of 4 and a sideways speed of up to 2.
        var push = new Vector2(Random.Range(-1f, 1f), 2);
        PropObj.GetComponent<Rigidbody2D>().velocity = (push * 2);

        PropObj.gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");

        GameManager.Instance.openTimeCoroutine(0.5f, () =>
        {
            PropObj.gameObject.layer = LayerMask.NameToLayer("Goods");
        });
    }

    /// <summary>
    /// Gives the player an equipment prop, shows it on the skeleton and triggers its skill. It
    /// returns false without side effects when the player has ended or died, already owns the prop,
    /// or the id is not equipment.
    /// </summary>
    public bool addProp(int propID, bool ismusic = true)
    {
        if (BattleManagers.Instance.player.PlayerState == PlayerState.end ||
            BattleManagers.Instance.player.PlayerState == PlayerState.die)
        {
            return false;
        }

        // Id 1041 skips the ownership and catalogue checks, so it can be applied any number of
        // times; it is not in AllPropDic, so it is never recorded in PropList.
        if (propID != 1041)
        {
            if (BattleManagers.Instance._playerAttribute.PropList.ContainsKey(propID))
            {
                Debug.Log($"已经有这个道具了{propID}");
                //alreadyExists
                return false;
            }

            if (!AllPropDic.ContainsKey(propID))
            {
                Debug.Log($"没找到这个道具{propID}");
                //NotFound
                return false;
            }
        }

        if (AllPropDic.ContainsKey(propID))
        {
            if (!BattleManagers.Instance._playerAttribute.PropList.ContainsKey(propID))
            {
                BattleManagers.Instance._playerAttribute.PropList.Add(propID, AllPropDic[propID]);
            }

            // Removing the prop here is what keeps randomProps from offering an owned item again.
            if (PlayerNoPropList.Contains(AllPropDic[propID]))
            {
                PlayerNoPropList.Remove(AllPropDic[propID]);
            }
        }

        // AllPropDicData is used because it also holds 1041; an id missing from it makes the
        // indexer throw.
        spineAniDeploy(AllPropDicData[propID]);
        BattleManagers.Instance.skill.makeSkill(propID);

        // ismusic false suppresses both the 3 s bulletin and the pickup sound, but not the visual
        // change or the skill.
        if (ismusic)
        {
            BulletinMenuView.Instance.inifData(AllPropDicData[propID], 3);
            GameManager.Instance.openTimeCoroutine(3, () =>
            {
                if (BulletinMenuView.Instance != null)
                {
                    BulletinMenuView.Instance.inifDataEnd();
                }
            });

            MusicManager.Instance.playAudio("捡到装备");
        }

        return true;
    }

    /// <summary>
    /// Sends the prop to the Deploy method for its body part (PartType 1–11); PartType 0, a null
    /// config, or any value outside 1–11 changes nothing.
    /// </summary>
    public void spineAniDeploy(PropConfig config)
    {
        if (config == null || config.PartType == 0)
        {
            Debug.Log("没有数据");
            return;
        }

        switch (config.PartType)
        {
            case 1:
                //身体
                bobyDeploy(config.id);
                break;
            case 2:
                //帽子
                hatDeploy(config.id);
                break;
            case 3:
                //头饰
                hair_ornamentDeploy(config.id);
                break;
            case 4:
                //眼镜
                glassesDeploy(config.id);
                break;
            case 5:
                //裙子
                dressDeploy(config.id);
                break;
            case 6:
                //手套
                glovesDeploy(config.id);
                break;
            case 7:
                //袜子
                socksDeploy(config.id);
                break;
            case 8:
                //鞋子
                shoeDeploy(config.id);
                break;
            case 9:
                //上衣
                coatDeploy(config.id);
                break;
            case 10:
                //翅膀
                wingDeploy(config.id);
                break;
            case 11:
                //尾巴
                failDeploy(config.id);
                break;
        }
    }

    /// <summary>
    /// Each Deploy method follows the same three steps: clear the colour of the part's previous
    /// slots, look up slots named "{id}_suffix" on the player's skeleton, and set the found ones to
    /// white. For id 2005 this looks for "2005_clothes", "2005_collar" and the two sleeves.
    /// </summary>
    public void bobyDeploy(int id)
    {
        Debug.Log("改变身体部件");
        for (int i = 0; i < bobylist.Count; i++)
        {
            bobylist[i].SetColor(Color.clear);
        }

        // Clearing the list after hiding means the slots of the old item stay invisible and are no
        // longer tracked.
        bobylist.Clear();
        // Slots missing from the skeleton come back null and are skipped, so an item may show
        // fewer pieces, or none, without error.
        var clothes = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_clothes");
        var collar = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_collar");
        var leftSleeve = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_sleeve_left");
        var rightSleeve = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_sleeve_right");
        if (clothes != null)
        {
            bobylist.Add(clothes);
        }

        if (collar != null)
        {
            bobylist.Add(collar);
        }

        if (leftSleeve != null)
        {
            bobylist.Add(leftSleeve);
        }

        if (rightSleeve != null)
        {
            bobylist.Add(rightSleeve);
        }

        for (int i = 0; i < bobylist.Count; i++)
        {
            if (bobylist[i] != null)
            {
                bobylist[i].SetColor(Color.white);
            }
        }
    }

    /// <summary>
    /// One slot, "{id}_hat"; the pattern is the same as bobyDeploy.
    /// </summary>
    public void hatDeploy(int id)
    {
        Debug.Log("改变帽子部件");
        for (int i = 0; i < hatlist.Count; i++)
        {
            hatlist[i].SetColor(Color.clear);
        }

        hatlist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_hat");
        if (slot != null)
        {
            hatlist.Add(slot);
        }

        for (int i = 0; i < hatlist.Count; i++)
        {
            if (hatlist[i] != null)
            {
                hatlist[i].SetColor(Color.white);
            }
        }
    }

    public void hair_ornamentDeploy(int id)
    {
        Debug.Log("改变头饰部件");
        for (int i = 0; i < hair_ornamentlist.Count; i++)
        {
            hair_ornamentlist[i].SetColor(Color.clear);
        }

        hair_ornamentlist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_hair_ornament");
        if (slot != null)
        {
            hair_ornamentlist.Add(slot);
        }

        for (int i = 0; i < hair_ornamentlist.Count; i++)
        {
            if (hair_ornamentlist[i] != null)
            {
                hair_ornamentlist[i].SetColor(Color.white);
            }
        }
    }

    public void glassesDeploy(int id)
    {
        Debug.Log("改变眼镜部件");
        for (int i = 0; i < glasseslist.Count; i++)
        {
            glasseslist[i].SetColor(Color.clear);
        }

        glasseslist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_glasses");
        if (slot != null)
        {
            glasseslist.Add(slot);
        }

        for (int i = 0; i < glasseslist.Count; i++)
        {
            if (glasseslist[i] != null)
            {
                glasseslist[i].SetColor(Color.white);
            }
        }
    }

    public void dressDeploy(int id)
    {
        Debug.Log("改变裙子部件");
        for (int i = 0; i < dresslist.Count; i++)
        {
            dresslist[i].SetColor(Color.clear);
        }

        dresslist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_dress");
        if (slot != null)
        {
            dresslist.Add(slot);
        }

        for (int i = 0; i < dresslist.Count; i++)
        {
            if (dresslist[i] != null)
            {
                dresslist[i].SetColor(Color.white);
            }
        }
    }

    /// <summary>
    /// Gloves show up to three slots: left glove, right glove and a hand ornament.
    /// </summary>
    public void glovesDeploy(int id)
    {
        Debug.Log("改变手套部件");
        for (int i = 0; i < gloveslist.Count; i++)
        {
            gloveslist[i].SetColor(Color.clear);
        }

        gloveslist.Clear();
        var leftGlove = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_gloves_left");
        var rightGlove = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_gloves_right");
        var handOrnament = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_hand_ornament");
        if (leftGlove != null)
        {
            gloveslist.Add(leftGlove);
        }

        if (rightGlove != null)
        {
            gloveslist.Add(rightGlove);
        }

        if (handOrnament != null)
        {
            gloveslist.Add(handOrnament);
        }

        for (int i = 0; i < gloveslist.Count; i++)
        {
            if (gloveslist[i] != null)
            {
                gloveslist[i].SetColor(Color.white);
            }
        }
    }

    public void socksDeploy(int id)
    {
        Debug.Log("改变袜子部件");
        for (int i = 0; i < sockslist.Count; i++)
        {
            sockslist[i].SetColor(Color.clear);
        }

        sockslist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_socks");
        if (slot != null)
        {
            sockslist.Add(slot);
        }

        for (int i = 0; i < sockslist.Count; i++)
        {
            if (sockslist[i] != null)
            {
                sockslist[i].SetColor(Color.white);
            }
        }
    }

    public void shoeDeploy(int id)
    {
        Debug.Log("改变鞋子部件");
        for (int i = 0; i < shoelist.Count; i++)
        {
            shoelist[i].SetColor(Color.clear);
        }

        shoelist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_shoe");
        if (slot != null)
        {
            shoelist.Add(slot);
        }

        for (int i = 0; i < shoelist.Count; i++)
        {
            if (shoelist[i] != null)
            {
                shoelist[i].SetColor(Color.white);
            }
        }
    }

    /// <summary>
    /// Coat uses three slots: "{id}_coat", "{id}_coat_brak" and "{id}_coat_collar".
    /// </summary>
    public void coatDeploy(int id)
    {
        Debug.Log("改变身体部件");
        for (int i = 0; i < coatlist.Count; i++)
        {
            coatlist[i].SetColor(Color.clear);
        }

        coatlist.Clear();
        var coat = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_coat");
        var coatBrak = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_coat_brak");
        var collar = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_coat_collar");
        if (coat != null)
        {
            coatlist.Add(coat);
        }

        if (coatBrak != null)
        {
            coatlist.Add(coatBrak);
        }

        if (collar != null)
        {
            coatlist.Add(collar);
        }

        for (int i = 0; i < coatlist.Count; i++)
        {
            if (coatlist[i] != null)
            {
                coatlist[i].SetColor(Color.white);
            }
        }
    }

    public void wingDeploy(int id)
    {
        Debug.Log("改变翅膀部件");
        for (int i = 0; i < winglist.Count; i++)
        {
            winglist[i].SetColor(Color.clear);
        }

        winglist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_wing");
        if (slot != null)
        {
            winglist.Add(slot);
        }

        for (int i = 0; i < winglist.Count; i++)
        {
            if (winglist[i] != null)
            {
                winglist[i].SetColor(Color.white);
            }
        }
    }

    public void failDeploy(int id)
    {
        Debug.Log("改变尾巴部件");
        for (int i = 0; i < faillist.Count; i++)
        {
            faillist[i].SetColor(Color.clear);
        }

        faillist.Clear();
        var slot = BattleManagers.Instance.player._skeletonAnimation.Skeleton.FindSlot($"{id}_fail");
        if (slot != null)
        {
            faillist.Add(slot);
        }

        for (int i = 0; i < faillist.Count; i++)
        {
            if (faillist[i] != null)
            {
                faillist[i].SetColor(Color.white);
            }
        }
    }

    /// <summary>
    /// Hides every equipment slot tracked for all eleven parts and empties the lists; the
    /// underlying skeleton slots are only made clear, not removed.
    /// </summary>
    public void clearProp()
    {
        for (int i = 0; i < faillist.Count; i++)
        {
            faillist[i].SetColor(Color.clear);
        }

        faillist.Clear();

        for (int i = 0; i < winglist.Count; i++)
        {
            winglist[i].SetColor(Color.clear);
        }

        winglist.Clear();

        for (int i = 0; i < coatlist.Count; i++)
        {
            coatlist[i].SetColor(Color.clear);
        }

        coatlist.Clear();

        for (int i = 0; i < shoelist.Count; i++)
        {
            shoelist[i].SetColor(Color.clear);
        }

        shoelist.Clear();

        for (int i = 0; i < sockslist.Count; i++)
        {
            sockslist[i].SetColor(Color.clear);
        }

        sockslist.Clear();

        for (int i = 0; i < gloveslist.Count; i++)
        {
            gloveslist[i].SetColor(Color.clear);
        }

        gloveslist.Clear();

        for (int i = 0; i < glasseslist.Count; i++)
        {
            glasseslist[i].SetColor(Color.clear);
        }

        glasseslist.Clear();

        for (int i = 0; i < hair_ornamentlist.Count; i++)
        {
            hair_ornamentlist[i].SetColor(Color.clear);
        }

        hair_ornamentlist.Clear();

        for (int i = 0; i < bobylist.Count; i++)
        {
            bobylist[i].SetColor(Color.clear);
        }

        bobylist.Clear();

        for (int i = 0; i < dresslist.Count; i++)
        {
            dresslist[i].SetColor(Color.clear);
        }

        dresslist.Clear();

        for (int i = 0; i < hatlist.Count; i++)
        {
            hatlist[i].SetColor(Color.clear);
        }

        hatlist.Clear();
    }

    /// <summary>
    /// Uses up the held cartridge: it needs a PropType 11 id that is currently in the player's
    /// OneProplist, and returns silently otherwise.
    /// </summary>
    public void playOneProp(int id, bool ismusic = true)
    {
        if (!AllPropDicData.ContainsKey(id) || AllPropDicData[id].PropType != 11)
        {
            //没这个道具 或者还没解锁
            return;
        }

        if (!BattleManagers.Instance._playerAttribute.OneProplist.Contains(id))
        {
            //没这个道具
            return;
        }

        // The cartridge picked up is not the one that fires: each id is mapped in Awake to another
        // cartridge id, and mappedId is the one whose effect runs and is shown.
        var mappedId = AllRandomwork_drumDic[id];
        // A happy sound plays if the player has prop1040 or the mapped cartridge is flagged isyes,
        // and a sad sound otherwise.
        if (AllPropDicData[mappedId].PropType == 11)
        {
            if (BattleManagers.Instance.player.prop1040 || AllPropDicData[mappedId].isyes)
            {
                MusicManager.Instance.playAudio("开心");
            }
            else
            {
                MusicManager.Instance.playAudio("难过");
            }
        }

        // The bulletin shows the picked cartridge's image but the mapped cartridge's name and
        // effect.
        BulletinMenuView.Instance.inifData(GameManager.Instance.PropObjURL + "/" + AllPropDicData[id].url,
            AllPropDicData[mappedId].name, AllPropDicData[mappedId].effect);
        GameManager.Instance.openTimeCoroutine(3, () => { if (BulletinMenuView.Instance != null) BulletinMenuView.Instance.inifDataEnd(); });

        BattleManagers.Instance._playerAttribute.OneProplist.Remove(id);
        // Marking the mapped cartridge as played lets getOneProp show its effect text the next
        // time any cartridge mapping to it is picked up.
        AllPropDicData[mappedId].isplay = true;
        BattleManagers.Instance.skill.makeOneProp(mappedId, AllPropDicData[mappedId].PropType);
        // After use the slot label goes back to "???".
        BattleUIMenuView.Instance.updateOneProp("???");
    }

    /// <summary>
    /// Cartridge pickup: the player holds at most one, so any held cartridge is dropped as goods at
    /// the player's position and replaced by id. Returns false only for an id that is not a
    /// PropType 11 config.
    /// </summary>
    public bool getOneProp(int id)
    {
        if (!AllPropDicData.ContainsKey(id) || AllPropDicData[id].PropType != 11)
        {
            //没这个道具 或者还没解锁
            return false;
        }

        if (BattleManagers.Instance._playerAttribute.OneProplist.Count > 0)
        {
            for (int i = 0; i < BattleManagers.Instance._playerAttribute.OneProplist.Count; i++)
            {
                createGoods(AllPropDicData[BattleManagers.Instance._playerAttribute.OneProplist[i]],
                    BattleManagers.Instance.player.position);

                BattleManagers.Instance._playerAttribute.OneProplist.RemoveAt(i);
            }
        }

        var mappedId = AllRandomwork_drumDic[id];
        // Clearing before adding leaves id as the only entry, whatever the drop loop above left
        // behind.
        BattleManagers.Instance._playerAttribute.OneProplist.Clear();
        BattleManagers.Instance._playerAttribute.OneProplist.Add(id);
        // The label shows the mapped effect only once that cartridge has been played. For example,
        // picking A mapped to B shows B's effect if B was played before, and "???" otherwise.
        if (AllPropDicData[mappedId].isplay)
        {
            BattleUIMenuView.Instance.updateOneProp(AllPropDicData[mappedId].effect);
        }
        else
        {
            BattleUIMenuView.Instance.updateOneProp("???");
        }

        return true;
    }

    /// <summary>
    /// Returns this object to the pool and clears the singleton, so the next PropManager to run
    /// Awake rebuilds the catalogues.
    /// </summary>
    public void clearData()
    {
        PoolBeManager.Instance.unSpawn(gameObject);
        _instance = null;
    }
}
