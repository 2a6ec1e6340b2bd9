/*
 * Two-phase boss that moves between three spots around its start every 10 s and switches skills on
 * each move. Skill1 drops gapped columns of shots, skill2 sweeps a gapped horizontal wall, and
 * skill3 fires aimed shots from points on a pooled child object. Its first drop to zero hp becomes
 * phase 2 through WoundAction. In phase 2, traps rise on every move with one random trap left out.
 */
using System.Collections.Generic;
using UnityEngine;

public class enemy_90003 : EnemyMenuView
{
    // 初始默认格子
    Vector2 inifPos = Vector2.zero;

    int BossPhase = 1;
    // 技能一CD
    float skill1CD = 0;
    float skill1CDmax = 2f;
    // 技能2CD
    float skill2CD = 0;
    float skill2CDmax = 1f;
    // 技能3
    int skillNum;
    //切换位置的时间
    float starttime;
    // 第3个技能设置的技能体
    GameObject Boss_90003_skill3;
    List<GameObject> traps = new List<GameObject>();

    public override void InitializeData()
    {
        inifPos = _transform.position;
        BossPhase = 1;
        randomStart();

        WoundAction = (x) =>
        {
            // Runs after Wound has lowered hp and before its _isAlive check, so refilling hp here
            // carries the boss into phase 2.
            if (_attribute.Config.hp <= 0)
            {
                if (BossPhase == 1)
                {
                    BossPhase = 2;
                    BattleManagers.Instance.bossUI.SetActive(true);
                    _attribute.Config.hp = _attribute.Config.hpmax;
                    BattleManagers.Instance.bossUI.GetComponent<BossHPUI>().updatehp(_attribute.Config.hp, _attribute.Config.hpmax);
                    _transform.gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
                    GameManager.Instance.openTimeCoroutine(1f, () =>
                    {
                        _transform.gameObject.layer = LayerMask.NameToLayer("Enemy");
                    });
                }

                for (int i = 0; i < traps.Count; i++)
                {
                    traps[i].SetActive(false);
                }
            }
        };

        //获取阶段2的所有trap
        Transform[] children = LevelManager.Instance.map.Grid.transform.Find("Boss_90003_phase_2").GetComponentsInChildren<Transform>();
        // GetComponentsInChildren also returns the root; only objects tagged trap are kept, and
        // all of them start hidden.
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].tag == "trap")
            {
                traps.Add(children[i].gameObject);
            }
        }
        for (int i = 0; i < traps.Count; i++)
        {
            traps[i].SetActive(false);
        }
    }

    public override void FixedUpdateData(float dt)
    {
        // In phase 1 skillNum 1 repeats skill1 every 2 s and 2 repeats skill2 every 1 s; 0 relies
        // on the skill3 fired during the move.
        if (BossPhase == 1)
        {
            if (skillNum == 1)
            {
                skill1CD -= dt;
                if (skill1CD <= 0)
                {
                    skill1CD = skill1CDmax;
                    skill1();
                }
            }
            else if (skillNum == 2)
            {
                skill2CD -= dt;
                if (skill2CD <= 0)
                {
                    skill2CD = skill2CDmax;
                    skill2();
                }
            }
        }
        // Phase 2 always repeats skill1 every 3 s and adds skill2 every 2 s when skillNum is 1.
        if (BossPhase == 2)
        {
            skill1CD -= dt;
            if (skill1CD <= 0)
            {
                skill1CD = 3;
                skill1();
            }
            if (skillNum == 1)
            {
                skill2CD -= dt;
                if (skill2CD <= 0)
                {
                    skill2CD = 2f;
                    skill2();
                }
            }
        }

        starttime -= dt;
        if (starttime <= 0)
        {
            starttime = 10;
            randomStart();
        }
    }

    public void randomStart()
    {
        starttime = 10;
        List<Vector2> spots = new List<Vector2>();
        spots.Add(inifPos);
        spots.Add(inifPos + new Vector2(5, 0));
        spots.Add(inifPos + new Vector2(-5, 0));
        // The current spot is removed by exact equality, so a boss standing on a spot must move to
        // another; on the first call it is at inifPos and goes 5 units left or right.
        spots.Remove(_transform.position);
        int index = UnityEngine.Random.Range(0, spots.Count);
        _transform.position = spots[index];

        // Cycles 1, 2, 0 in phase 1 and 1, 0 in phase 2; 0 fires skill3 at once.
        skillNum++;
        if (BossPhase == 1)
        {
            skillNum %= 3;
        }
        else
        {
            skillNum %= 2;
            for (int i = 0; i < traps.Count; i++)
            {
                traps[i].SetActive(true);
                traps[i].GetComponent<Animator>().SetTrigger("isplay");
            }
            traps[UnityEngine.Random.Range(0, traps.Count)].SetActive(false);
        }
        if (skillNum == 0)
        {
            skill3();
        }
    }

    /// <summary>
    /// 技能1
    /// </summary>
    public void skill1()
    {
        float maxY = 10 + inifPos.y;
        float minX = inifPos.x - 10;
        // Columns run from minX to minX+21. There are up to six gaps, two each in 0..6, 8..14 and
        // 15..21; equal picks give fewer gaps, and column 7 is never a gap.
        int gap1 = UnityEngine.Random.Range(0, 7);
        int gap2 = UnityEngine.Random.Range(0, 7);
        int gap3 = UnityEngine.Random.Range(8, 15);
        int gap4 = UnityEngine.Random.Range(8, 15);
        int gap5 = UnityEngine.Random.Range(15, 22);
        int gap6 = UnityEngine.Random.Range(15, 22);
        for (int i = 0; i < 22; i++)
        {
            if (i != gap1 && i != gap2 && i != gap3 && i != gap4 && i != gap5 && i != gap6)
            {
                Vector2 startPos = new Vector2(minX + i, maxY);
                playSkill(10025, Vector2.down, startPos);
            }
        }
    }

    /// <summary>
    /// 技能2
    /// </summary>
    public void skill2()
    {
        int lrnum = UnityEngine.Random.Range(0, 2);
        float posX = 15 + inifPos.x;
        Vector2 dir = Vector2.left;
        if (lrnum == 0)
        {
            dir = Vector2.right;
            posX = -15 + inifPos.x;
        }
        float minY = inifPos.y - 3 + 0.5f;
        // Each gap clears three rows from its start: gap1 = 1 clears rows 1, 2 and 3 of the 12
        // rows.
        int gap1 = UnityEngine.Random.Range(0, 3);
        int gap2 = UnityEngine.Random.Range(4, 7);
        int gap3 = UnityEngine.Random.Range(8, 11);
        for (int i = 0; i < 12; i++)
        {
            if (i != gap1 && i != gap2 && i != gap3 && i != gap1 + 1 && i != gap2 + 1 && i != gap3 + 1 && i != gap1 + 2 && i != gap2 + 2 && i != gap3 + 2)
            {
                Vector2 startPos = new Vector2(posX, minY + i);
                playSkill(10025, dir, startPos);
            }
        }
    }

    /// <summary>
    /// 技能3
    /// </summary>
    public void skill3()
    {
        // Spawned once, parented to the boss and reused on later casts.
        if (Boss_90003_skill3 == null)
        {
            Boss_90003_skill3 = PoolBeManager.Instance.spawnObj("Prefab/Skill", "Boss_90003_skill3").gameObject;
            Boss_90003_skill3.transform.localScale = Vector2.one;
            Boss_90003_skill3.transform.SetParent(_transform);
        }
        Boss_90003_skill3.SetActive(true);
        Boss_90003_skill3.transform.position = position;
        BulletMenuView bm = Boss_90003_skill3.GetComponent<BulletMenuView>();
        for (int i = 0; i < bm.bulletObj.Count; i++)
        {
            // Copying i gives each delayed callback its own index. Point i fires after 1 + 0.5i s,
            // aiming at the player's position at that moment, and hides 0.15 s later.
            int index = i;
            float delay = (index) * 0.5f + 1;
            bm.bulletObj[index].SetActive(true);
            GameManager.Instance.openTimeCoroutine(delay, () =>
            {
                GameManager.Instance.openTimeCoroutine(0.15f, () =>
                 {
                     bm.bulletObj[index].SetActive(false);
                 });
                Vector2 dir = (BattleManagers.Instance.player.position - bm.bulletObj[index].transform.position).normalized;
                playSkill(10026, dir, bm.bulletObj[index].transform.position);
            });
        }
    }
}
