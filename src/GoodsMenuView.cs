/*
 * Runs an openable box. openBox checks and pays the cost for the box's type, then plays the
 * matching Animator state. aniEnd runs the callback that Start builds for every type except none,
 * and that callback calls updateBoxGoods. updateBoxGoods turns the box into static furniture and
 * spawns its contents. Start must run before openBox, updateBoom and aniEnd, because it sets up
 * _animator and the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoodsMenuView : MonoBehaviour
{
    /// <summary>
    /// 箱子中心需要播放动效的对象
    /// </summary>
    [SerializeField]
    public GoodBoxEnem _goodBoxEnem;

    /// <summary>
    /// 物品数量
    /// </summary>
    [SerializeField]
    private int _goodsNum = 3;
    /// <summary>
    /// 最少物品数量
    /// </summary>
    [SerializeField]
    private int _minGoodsNum = 1;

    /// <summary>
    /// 箱子的动画控制器
    /// </summary>
    private Animator _animator;

    /// <summary>
    /// This callback is set only in Start and stays null for GoodBoxEnem.none, so aniEnd then does
    /// nothing.
    /// </summary>
    private Action _aniEndAction;

    
    private void Start()
    {
        if (_goodBoxEnem != GoodBoxEnem.none)
        {


            _aniEndAction = () =>
            {
                updateBoxGoods();
            };
        }       
        _animator =GetComponent<Animator>();
    }
    /// <summary>
    /// 开启宝箱
    /// </summary>
    public void openBox()
    {
        print("开启宝箱");
        switch (_goodBoxEnem)
        {
            case GoodBoxEnem.pt:
                _animator.Play("box_pt");

                break;
            case GoodBoxEnem.key:
                // One key is spent only when the player holds at least one. Otherwise a message is
                // shown and no animation plays.
                if (BattleManagers.Instance._playerAttribute.key>0)
                {
                    BattleManagers.Instance.key(-1);
                    _animator.Play("box_key");
                }
                else
                {

                    BattleManagers.Instance.player.InformationData("缺少磁卡");
                }

                break;
            case GoodBoxEnem.hp:
                // The hp cost is paid with Wound(10, 1, Vector2.zero), and it is allowed only when
                // hp is at least 10. For example, hp 10 passes and hp 9 does not.
                if (BattleManagers.Instance.player._attribute.Config.hp >= 10)
                {
                    BattleManagers.Instance.player.Wound(10, 1, Vector2.zero);
                    _animator.Play("box_hp");
                }
                else
                {
                    BattleManagers.Instance.player.InformationData("缺少红心");

                }
                break;
            case GoodBoxEnem.mp:          
                // Opening needs mp of at least 10 before mp(10) is called and box_mp plays.
                if (BattleManagers.Instance.player._attribute.Config.mp >= 10)
                {
                    BattleManagers.Instance.mp(10);
                    _animator.Play("box_mp");
                }
                else
                {
                    BattleManagers.Instance.player.InformationData("缺少能量");

                }

                break;
            case GoodBoxEnem.money:
                if (BattleManagers.Instance._playerAttribute.money > 0)
                {
                    // The coin is spent before the roll. Random.Range(0, 100) gives 0 to 99, so a
                    // luck of 30 opens the box on 31 of 100 values; on a failed roll the coin is
                    // gone and no animation plays.
                    BattleManagers.Instance.Money(-1);
                    if (UnityEngine.Random.Range(0, 100) <= BattleManagers.Instance.player._attribute.Config.luck)
                    {
                        _animator.Play("box_money");
                    }

                }
                else
                {
                    BattleManagers.Instance.player.InformationData("缺少金币");
                }

                break;
            // Nothing happens here for boom; its animation comes from updateBoom.
            case GoodBoxEnem.boom:

                break;


            default:break;
        }
        
    }
    /// <summary>
    /// 炸开箱子动效
    /// </summary>
    public void updateBoom()
    {
        _animator.Play("box_boom");
    }

    /// <summary>
    /// 刷新箱子里的道具
    /// </summary>
    public void updateBoxGoods()
    {
        // The box moves to the Furniture layer, gets a static body and loses its collider before
        // anything spawns. It therefore needs both a Rigidbody2D and a CircleCollider2D.
        gameObject.layer = LayerMask.NameToLayer("Furniture");
        gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        gameObject.GetComponent<CircleCollider2D>().enabled = false;


        if (_goodBoxEnem != GoodBoxEnem.none)
        {
            /// 在箱子上直接刷新一次道具

            int roll = UnityEngine.Random.Range(0, 100);

            #region 黑市箱子开启

            roll = UnityEngine.Random.Range(0,100);
            // A roll of 0 or 1 out of 0 to 99 is a 2% chance of one single prop. That prop comes
            // from the pool for the room type of GridData[0] when a LevelManager exists, and from
            // RoomEnum.normal otherwise.
            if (roll <= 1)
            {
                PropConfig prop = new PropConfig();
                if (LevelManager.Instance != null)
                {
                    prop = PropManager.Instance.randomProps(1, LevelManager.Instance.map.GridData[0].roomType)[0];
                }
                else
                {
                    prop = PropManager.Instance.randomProps(1, RoomEnum.normal)[0];
                }
                

                // A spawned prop ends the method and skips the normal drops. A null prop falls
                // through to them.
                if (prop != null)
                {
                    PropManager.Instance.createProps(prop, transform.position);
                    return;
                }
            }
            #endregion
            // The pool joins up to three goods and up to three boxes before it is shuffled.
            List<PropConfig> goods = PropManager.Instance.randomGoods(3, true);

            List<PropConfig> boxes = PropManager.Instance.randomBoxs(3);
            List<PropConfig> drops = new List<PropConfig>();
            for (int i = 0; i < goods.Count; i++)
            {
                drops.Add(goods[i]);
            }
            for (int i = 0; i < boxes.Count; i++)
            {
                drops.Add(boxes[i]);
            }

            // Shuffled so the first roll entries form a random pick.
            goods = GameTool.GetRandomList(drops);                                       
            ///箱子里随机刷新若干道具
             roll = UnityEngine.Random.Range(_minGoodsNum, _goodsNum + 1);
            // The upper bound is exclusive, so the count runs from _minGoodsNum to _goodsNum
            // inclusive (1 to 3 by default). The shuffled list must hold at least that many
            // entries.
            for (int i = 0; i < roll; i++)
            {
                PropManager.Instance.createGoods(goods[i], transform.position);
            }

        }
    }

    /// <summary>
    /// 开启动画结束
    /// </summary>
    public void aniEnd()
    {
         _aniEndAction?.Invoke();
    }

   
}
