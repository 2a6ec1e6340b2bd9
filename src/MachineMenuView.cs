/*
 * Drives the level's usable machines; machineEnum chooses bank, hp, luck or niudanji behaviour.
 * useMachine charges coins or health and starts the animator. It leaves the outcome to delegates
 * stored on AnimatorEnd (Act and aniAction), so results arrive only when that component invokes
 * them, and most paths end in playM or in a nested explosion callback. isanimator blocks a new use
 * while one is running, and isyes marks a machine that can still be used. boomMachine hands out a
 * final drop and disables the machine; boom plays the explosion animation, then disables the
 * machine and casts skill 10015.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MachineMenuView : MonoBehaviour
{
    /// <summary>
    /// Chooses which branch of useMachine, playM and boomMachine runs.
    /// </summary>
    [SerializeField]
    private MachineEnum machineEnum;
    public MachineEnum MachineEnum { get => machineEnum;  }
    [SerializeField]
    private GameObject boomEffe;
    /// <summary>
    /// Reel sprites, looked up by the luck roll and by updateimg; useMachine reads indexes 1 to 7,
    /// so the list needs at least eight entries.
    /// </summary>
    [SerializeField]
    private List<Sprite> objs = new List<Sprite>();
    /// <summary>
    /// Reel renderers; icons2 mirrors them index for index, so both lists need the same length, and
    /// at least three entries for updateimg.
    /// </summary>
    [SerializeField]
    private List<SpriteRenderer> icons=new List<SpriteRenderer>();
    [SerializeField]
    private List<SpriteRenderer> icons2 = new List<SpriteRenderer>();
    /// <summary>
    /// True while the machine can still be used; exploding or breaking clears it, which blocks the
    /// hp, luck and niudanji branches.
    /// </summary>
    public bool isyes = true;
    /// <summary>
    /// True while a use is in progress, and playM or a result callback clears it; boom leaves it
    /// set, so an exploded machine ignores further use.
    /// </summary>
    private bool isanimator;
    public void useMachine()
    {
        Debug.Log("启动机器");
        // A second tap during an unfinished use does nothing and charges nothing.
        if (isanimator == true)
        {
            return;
        }
        // The bank is gated by the level-wide isYesBank flag rather than by isyes. It plays no
        // animation here and settles at once through playM.
        if (machineEnum == MachineEnum.bank&&LevelManager.Instance.isYesBank==true)
        {

            if (BattleManagers.Instance._playerAttribute.money >=1)
            {
                BattleManagers.Instance.Money(-1);
                playM();
            }
            else
            {
                BattleManagers.Instance.player.InformationData("缺少金币");
            }
        }
        // The hp machine charges the player through Wound rather than coins, and settles in playM
        // once the animation callback runs.
        if (machineEnum == MachineEnum.hp&&isyes == true)
        {
            GetComponent<Animator>().SetTrigger("isplay");
            isanimator = true;
            BattleManagers.Instance.player.Wound(5, 1, Vector2.zero);
            GetComponent<AnimatorEnd>().aniAction = () =>
            {
                playM();
            };
        }
        // The luck machine costs 1 coin, shows random reel faces, and decides the prize inside the
        // Act callback.
        if (machineEnum == MachineEnum.luck && isyes == true)
        {

            if (BattleManagers.Instance._playerAttribute.money >= 1)
            {
                BattleManagers.Instance.Money(-1);
                GetComponent<Animator>().SetTrigger("isplay");
                isanimator = true;
                for (int i = 0; i < icons.Count; i++)
                {
                    // Range(1, 8) returns 1 to 7, so the reel roll never picks objs[0]; each reel
                    // shows the same sprite in both renderer lists.
                    int spriteIndex = Random.Range(1, 8);
                    icons[i].sprite = objs[spriteIndex];
                    icons2[i].sprite = objs[spriteIndex];
                }
               // These two checks keep the first two reels from matching. If both rolled 1, the
               // first check sets reel 0 to objs[1], which still matches, and the second check
               // sets objs[2]. Any other match is broken by the first check.
               if( icons[0].sprite == icons[1].sprite)
                {
                    icons[0].sprite = objs[1];
                    icons2[0].sprite = objs[1];
                }
                if (icons[0].sprite == icons[1].sprite)
                {
                    icons[0].sprite = objs[2];
                    icons2[0].sprite = objs[2];
                }
                // Act decides the outcome and installs the aniAction that delivers it, then clears
                // itself so it runs once per spin. With luck 40, rolls 0..39 win, which is 40%. A
                // win gives a prop 1 time in 20; otherwise it gives coins 1 time in 10, goods 7
                // times in 10, or an explosion 2 times in 10.
                GetComponent<AnimatorEnd>().Act = () =>
                {
                    Debug.Log(BattleManagers.Instance.player._attribute.Config.luck);
                    int roll = UnityEngine.Random.Range(0, 100);
                    if (roll < BattleManagers.Instance.player._attribute.Config.luck)
                    {
                        roll = UnityEngine.Random.Range(0, 20);
                        if (roll == 0)//道具
                        {
                            updateimg("prop");
                            // The prop prize spawns prop 1024 or 1042 with even odds, then starts
                            // the same explosion sequence as boom.
                            GetComponent<AnimatorEnd>().aniAction = () =>
                            {
                                if (UnityEngine.Random.Range(0, 2) == 0)
                                {
                                    PropManager.Instance.createProps(PropManager.Instance.AllPropDicData[1024], transform.position);
                                }
                                else
                                {
                                    PropManager.Instance.createProps(PropManager.Instance.AllPropDicData[1042], transform.position);
                                }
                                isyes = false;
                                isanimator = true;
                                GetComponent<Animator>().SetTrigger("isboom");
                                gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
                                GetComponent<AnimatorEnd>().aniAction = () =>
                                {
                                        gameObject.SetActive(false);
                                        BattleManagers.Instance.PlaySkill(10015, transform.position + new Vector3(0, 1), Vector2.zero,
                                  null, RoleSide.player);
                                };
                            };
                        }
                        else
                        {
                            roll = UnityEngine.Random.Range(0, 10);
                            // Only a roll of 9 passes > 8; rolls 2 to 8 fall to the goods branch
                            // and rolls 0 and 1 fall to the explosion.
                            if (roll > 8)//金币
                            {
                                updateimg("money");
                                GetComponent<AnimatorEnd>().aniAction = () =>
                                {
                                    isanimator = false;
                                    for (int i = 0; i < 2; i++)
                                    {
                                        //播放金币掉落
                                        PropManager.Instance.createGoods(PropManager.Instance.AllPropDicData[10008], transform.position);

                                    }
                                };
                            }
                            else if(roll >1)//物品
                            {
                                // The goods prize is rolled before the reels update so they can
                                // show its url. playM has no luck branch, so calling it here only
                                // clears isanimator.
                                PropConfig goods= PropManager.Instance.randomGoods(1, true)[0];
                                updateimg(goods.url);
                                GetComponent<AnimatorEnd>().aniAction = () =>
                                {
                                    isanimator = false;
                                    PropManager.Instance.createGoods(goods, transform.position);
                                  
                                    playM();
                                };
                            }
                            else//爆炸
                            {
                                Debug.Log("爆炸");
                                // In this explosion path the final callback casts the skill but
                                // does not deactivate the machine, unlike boom.
                                updateimg("end");
                                GetComponent<AnimatorEnd>().aniAction = () =>
                                {
                                    Debug.Log("爆炸1");
                                    isyes = false;
                                    isanimator = true;
                                    GetComponent<Animator>().SetTrigger("isboom");
                                    gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
                                    GetComponent<AnimatorEnd>().aniAction = () =>
                                    {
                                        Debug.Log("爆炸2");
                                        BattleManagers.Instance.PlaySkill(10015,transform.position+new Vector3(0,1), Vector2.zero,
                                        null, RoleSide.player);
                                    };
                                };
                            }
                        }
                    }
                    else
                    {
                        // On a loss the spin only ends, and the machine can be used again.
                        GetComponent<AnimatorEnd>().aniAction = () =>
                        {
                            isanimator = false;
                        };
                    }
                    GetComponent<AnimatorEnd>().Act = null;
                };
            }
            else
            {
                BattleManagers.Instance.player.InformationData("缺少金币");
            }
        }
        if (machineEnum == MachineEnum.niudanji && isyes == true)//小镇牛蛋机
        {
            // niudanji costs 5 coins; the outcome is rolled in playM after the animation.
            if (BattleManagers.Instance._playerAttribute.money>=5)
            {
                BattleManagers.Instance.Money(-5);
                GetComponent<Animator>().SetTrigger("isplay");
                isanimator = true;
                GetComponent<AnimatorEnd>().aniAction = () =>
                {
                    playM();
                };
            }
            else
            {
                BattleManagers.Instance.player.InformationData("缺少金币");
            }
        }
    }
    /// <summary>
    /// Maps a result key to one sprite and shows it on the first three reels of both lists. Unknown
    /// keys keep the default objs[1], as does "key", and that includes goods urls that have no case
    /// here.
    /// </summary>
    public void updateimg(string url)
    {
        Debug.Log(url);
        Sprite sprite = objs[1];
        switch (url)
        {
            case "prop":
                sprite = objs[6];
                break;
            case "end":
                sprite = objs[2];
                break;
            case "key":
                sprite = objs[1];
                break;
            case "boom":
                sprite = objs[7];
                break;
            case "cell":
                sprite = objs[3];
                break;
            case "red5":
                sprite = objs[4];
                break;
            case "red10":
                sprite = objs[4];
                break;
            case "bluehp10":
                sprite = objs[4];
                break;
            case "bluehp5":
                sprite = objs[4];
                break;
            case "money":
                sprite = objs[5];
                break;
            case "money5":
                sprite = objs[5];
                break;
            case "money10":
                sprite = objs[5];
                break;


        }
        icons[0].sprite = sprite;
        icons[1].sprite = sprite;
        icons[2].sprite = sprite;

        icons2[0].sprite = sprite;
        icons2[1].sprite = sprite;
        icons2[2].sprite = sprite;
    }
    /// <summary>
    /// Final drop when the machine is broken outright. Each branch requires isyes, so a machine
    /// that is already spent drops nothing, yet every call still deactivates it and moves it to
    /// PlayerNOCollide.
    /// </summary>
    public void boomMachine()
    {
        if (transform == null)
        {
            return;
        }
        if (machineEnum == MachineEnum.bank && isyes == true)
        {

            // The bank pays out only if GameManager money is positive; it then charges 5 and drops
            // 2 to 4 entries of 10008, since Range(2, 5) excludes 5.
            if (GameManager.Instance.money > 0)
            {
                GameManager.Instance.playerMoney(-5);
                int count = UnityEngine.Random.Range(2, 5);
                for (int i = 0; i < count; i++)
                {
                    //播放金币掉落
                    PropManager.Instance.createGoods(
                             PropManager.Instance.AllPropDicData[10008],
                             transform.position);
                }
            }
            isyes = false;
        }
        if (machineEnum == MachineEnum.hp && isyes == true)
        {
            // Drops 0 to 2 entries of 10008 and 0 to 2 random goods; a count of 0 drops nothing.
            int count = UnityEngine.Random.Range(0, 3);
            for (int i = 0; i < count; i++)
            {
                //播放金币掉落
                PropManager.Instance.createGoods(
                         PropManager.Instance.AllPropDicData[10008],
                         transform.position);
            }
            count = UnityEngine.Random.Range(0, 3);
            List<PropConfig> goods = PropManager.Instance.randomGoods(count,true);
            for (int i = 0; i < goods.Count; i++)
            {
                PropManager.Instance.createGoods(
                         goods[i], transform.position);
            }
            isyes = false;
        }
        if (machineEnum == MachineEnum.luck && isyes == true)
        {
            // Same drop as the hp machine.
            int count = UnityEngine.Random.Range(0, 3);
            for (int i = 0; i < count; i++)
            {
                //播放金币掉落
                PropManager.Instance.createGoods(
                         PropManager.Instance.AllPropDicData[10008],
                         transform.position);
            }
            count = UnityEngine.Random.Range(0, 3);
            List<PropConfig> goods = PropManager.Instance.randomGoods(count,true);
            for (int i = 0; i < goods.Count; i++)
            {
                PropManager.Instance.createGoods(
                         goods[i], transform.position);
            }
            isyes = false;
        }
        gameObject.SetActive(false);
        gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
    }
    public void playM()
    {
        // The guard is cleared first, so a use that ends here without an explosion leaves the
        // machine ready again.
        isanimator = false;
        if (machineEnum == MachineEnum.bank)
        {
             // For the bank, rolls 31..99 (69 of 100) pay 1 coin. Rolls 0..30 close the bank for
             // the whole level through isYesBank, mark this machine spent and busy, and play its
             // break animation.
             int roll = UnityEngine.Random.Range(0, 100);
            if (roll>30)
            {
                GameManager.Instance.playerMoney(1);
            }
            else
            {
                if (LevelManager.Instance)
                {
                    LevelManager.Instance.isYesBank = false;
                }
                
                isyes = false;
                isanimator = true;
                GetComponent<Animator>().Play("bankmachineBoom");
                gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
            }
        }
        if (machineEnum == MachineEnum.hp)
        {
            int roll = UnityEngine.Random.Range(0, 100);
            // For the hp machine, 69 rolls in 100 pay 2 to 4 entries of 10008, and the rest
            // explode it.
            if (roll > 30)
            {
                roll = UnityEngine.Random.Range(2,5);
                for (int i = 0; i < roll; i++)
                {
                    //播放金币掉落
                    PropManager.Instance.createGoods(
                             PropManager.Instance.AllPropDicData[10008],
                             transform.position);
                }
            }
            else
            {
                boom();
            }
        }
        if(machineEnum== MachineEnum.niudanji)//小镇牛蛋机
        {
            int roll = UnityEngine.Random.Range(0, 100);
            // niudanji wins when roll <= luck, so luck 30 wins on 0..30, which is 31 of 100. A win
            // gives prop 1036 plus an explosion 1 time in 20, and otherwise one random good,
            // leaving the machine usable.
            if (roll > BattleManagers.Instance.player._attribute.Config.luck)
            {
                boom();
            }
            else
            {
                 roll = UnityEngine.Random.Range(0, 20);
                if (roll==0)//道具
                {
                    PropManager.Instance.createProps(PropManager.Instance.AllPropDicData[1036], transform.position);
                    boom();
                }
                else
                {
                    List<PropConfig> goods = PropManager.Instance.randomGoods(1, true);
                    for (int i = 0; i < goods.Count; i++)
                    {
                        PropManager.Instance.createGoods(goods[i], transform.position);
                    }
                }
            }
        }

       
    }

    /// <summary>
    /// Marks the machine spent and busy, so useMachine ignores it from then on. On the animation
    /// callback it deactivates the machine and casts skill 10015 one unit above it, with a zero
    /// direction, on the player side.
    /// </summary>
    public void boom()
    {
        isyes = false;
        isanimator = true;
        GetComponent<Animator>().SetTrigger("isboom");
        gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
        GetComponent<AnimatorEnd>().aniAction = () =>
        {
            gameObject.SetActive(false);
            BattleManagers.Instance.PlaySkill(10015, transform.position+new Vector3(0,1), Vector2.zero,
                   null, RoleSide.player);
        };

    }
}
