/*
 * Base class for enemy roles. Initialize wires up controller and Spine events, scales hp by
 * difficulty, and sets up either the boss hp bar or a spawn effect; it then hands per-step
 * behaviour to the subclass through InitializeData and FixedUpdateData. Skills go through
 * playSkill, which creates one SkillShooter per skill id in _skillShooters the first time that id
 * is used; FixedUpdate ticks every shooter after the subclass step. Damage arrives through Wound,
 * which flashes the sprite, lowers hp, updates the boss bar, calls WoundAction and, once _isAlive
 * is false, runs EnemyEnd. PlayerState gates all of this: die and end stop updates, damage and
 * skills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public abstract class EnemyMenuView : Role
{
    /// <summary>
    /// Receives the damage amount after Wound has lowered hp and before its _isAlive check, so a
    /// handler that changes hp acts in time to affect that check.
    /// </summary>
    public Action<int> WoundAction;
    public abstract void InitializeData(); // 子类初始化像数据
    public abstract void FixedUpdateData(float dt); // 敌人的行动

    Color hitColor = new Color(1, 0.7f, 0.7f, 1);//出场颜色
    Color hitBlackColor = new Color(1, 0.1f, 0.1f, 0);//出怪场颜色
    public override void Initialize(RoleAttribute attribute)
    {
        _transform.gameObject.layer = LayerMask.NameToLayer("Enemy");
        _transform.SetParent(GameObject.Find("role").transform);
        _Controller.onControllerCollidedEvent += onControllerCollider;
        _Controller.onTriggerEnterEvent += onTriggerEnterEvent;
        _Controller.onTriggerExitEvent += onTriggerExitEvent;
        _skeletonAnimation = _transform.GetComponent<SkeletonAnimation>();

        if (this._skeletonAnimation != null)
        {
            this._skeletonAnimation.AnimationState.Complete += AnimationEnd_Event; //循环动画只被触发一次   // 动画执行完成
            this._transform.GetComponent<SkeletonAnimation>().AnimationState.Event += Skill_Event;//释放技能
        }
        GameManager.Log("初始化结束");
        _boxCollider = _transform.gameObject.GetComponent<CapsuleCollider2D>();
        Bone tag = this._transform.GetComponent<SkeletonAnimation>().Skeleton.FindBone("tag");

        // Idle loops on track 0 before InitializeData runs, so a subclass that starts another
        // animation there (enemy_90001 switches to run) takes precedence.
        _skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);

        this.InitializeData();
        // Set after InitializeData, so any state a subclass sets there is replaced by idle.
        PlayerState = PlayerState.idle; //出生默认
        // Roletype 2 roles share one BossHPUI bar: it is spawned under hpnode the first time and
        // only reactivated after that.
        if (_attribute.Config.roletype == 2)
        {
            if (BattleManagers.Instance.bossUI == null)
            {
                BattleManagers.Instance.bossUI = PoolBeManager.Instance.spawnObj("Prefab/UI", "BossHPUI", GameObject.Find("hpnode").transform, Vector3.one, Vector3.zero).gameObject;
                BattleManagers.Instance.bossUI.GetComponent<RectTransform>().localPosition = new Vector3(0, -540, 0);
            }
            else
            {
                BattleManagers.Instance.bossUI.SetActive(true);
            }
        }
        // Roles other than types 2 and 3 stay hidden while the enemystart effect plays; its
        // AnimatorEnd callback shows them again and sets _isinit.
        if (attribute.Config.roletype != 2 && attribute.Config.roletype != 3)
        {
            _isinit = false;
            Transform tx = PoolBeManager.Instance.spawnObj("Prefab/Role/Obj", "enemystart");
            tx.position = _transform.transform.position;
            tx.GetComponent<AnimatorEnd>().endAction = () =>
            {
                _transform.gameObject.SetActive(true);
                _isinit = true;
            };
            _transform.gameObject.SetActive(false);
        }
        // Example: hpmax 100 becomes 50 at difficultynum 0, 100 at 1 and 200 at 3.
        _attribute.Config.hpmax = (GameManager.Instance.difficultynum + 1) * _attribute.Config.hpmax / 2;
        _attribute.Config.hp = _attribute.Config.hpmax;
        // A reused boss bar still shows the last boss's end; it starts from this boss's hp.
        if (_attribute.Config.roletype == 2)
        {
            BattleManagers.Instance.bossUI.GetComponent<BossHPUI>().updatehp(_attribute.Config.hp, _attribute.Config.hpmax);
        }
    }


    public override void Update(float dt)
    {
        if (PlayerState == PlayerState.die || PlayerState == PlayerState.end) return;
        if (this._transform == null) return;
    }

    public override void FixedUpdate(float dt)
    {
        if (PlayerState == PlayerState.die || PlayerState == PlayerState.end) return;
        if (this._transform == null) return;
        FixedUpdateData(dt);
        // Shooters tick after the subclass step, so a shooter that playSkill creates inside
        // FixedUpdateData is updated in the same step.
        foreach (SkillShooter child in _skillShooters.Values)
            child.Update(dt);
    }

    public override void Wound(int hp, int hpType, Vector3 vector)
    {
        // Hits after death or end are ignored, which also keeps a late hit from running EnemyEnd a
        // second time.
        if (PlayerState == PlayerState.end || PlayerState == PlayerState.die) return;
        GameManager.Log("受伤" + hp);
        // The tint is restored 0.2 s later; restoreAtkColor does nothing if the role has ended in
        // the meantime.
        beAtkColor();
        GameManager.Instance.openTimeCoroutine(0.2f, () =>
        {
            restoreAtkColor();
        });
        _attribute.Config.hp -= hp;
        if (_attribute.Config.roletype == 2)
        {
            BattleManagers.Instance.bossUI.GetComponent<BossHPUI>().updatehp(_attribute.Config.hp, _attribute.Config.hpmax);
        }
        if (WoundAction != null)
            WoundAction(hp);
        if (!_isAlive)
        {
            // The pooled death effect is returned after 1 s; AnimationEnd_Event runs the same
            // sequence when a die animation finishes.
            Transform endEffect = PoolBeManager.Instance.spawnObj("Prefab/Skill", "roleEnd", GameObject.Find("bullet").transform, Vector3.one, Vector3.zero);
            endEffect.transform.position = position;
            GameManager.Instance.openTimeCoroutine(1f, () =>
            {
                PoolBeManager.Instance.unSpawn(endEffect);
            });

            EnemyEnd();
        }
    }

    /// <summary>
    /// Roletype 2 drops prop 10011 and hides the boss bar. If the player holds prop1029, a luck
    /// roll may cast skill 10015 on the player side. The role then ends, is reported by globalID
    /// and goes back to the pool.
    /// </summary>
    public void EnemyEnd()
    {
        if (_attribute.Config.roletype == 2)
        {
            PropManager.Instance.createGoods2(PropManager.Instance.AllPropDicData[10011], position);
        }
        // 增加金币掉落随机概率 isProp1029 幸运
        if (BattleManagers.Instance.player.prop1029)
        {
            // Range(0, 100) yields 0..99 and the test uses <=, so luck 10 passes on 11 of the 100
            // values and luck 0 still passes on one.
            var randomnum = UnityEngine.Random.Range(0, 100);
            if (randomnum <= BattleManagers.Instance.player._attribute.Config.luck)
            {
                BattleManagers.Instance.PlaySkill(10015, position, Vector2.zero, null, RoleSide.player);
            }
        }
        if (_attribute.Config.roletype == 2)
        {
            BattleManagers.Instance.bossUI.SetActive(false);
        }

        // End is set before the unspawn so that pending timed callbacks such as restoreAtkColor
        // see it and stop.
        PlayerState = PlayerState.end;
        if (BattleManagers.Instance)
        {
            BattleManagers.Instance.roleDie(_idAgent.globalID);
            PoolBeManager.Instance.unSpawn(_transform);
        }
    }
    /// <summary>
    /// The property block sets _Color and _Black on this renderer only and leaves the shared
    /// material alone; restoreAtkColor writes white and black back the same way.
    /// </summary>
    public void beAtkColor()
    {
        MaterialPropertyBlock materialpb = new MaterialPropertyBlock();//material参数块
        var meshRenderer = _transform.GetComponent<MeshRenderer>();
        materialpb.SetColor("_Color", hitColor);//颜色
        materialpb.SetColor("_Black", hitBlackColor);//出怪颜色
        meshRenderer.SetPropertyBlock(materialpb);
    }

    public void restoreAtkColor()
    {
        if (PlayerState == PlayerState.end) return;
        MaterialPropertyBlock materialpb = new MaterialPropertyBlock();//material参数块
        var meshRenderer = _transform.GetComponent<MeshRenderer>();
        materialpb.SetColor("_Color", Color.white);//颜色
        materialpb.SetColor("_Black", Color.black);//出怪颜色
        meshRenderer.SetPropertyBlock(materialpb);
    }

    /// <summary>
    /// Only non-looping entries count. A finished attack clears track 1, returns to idle and
    /// empties spinename; a finished die animation plays the end effect and runs EnemyEnd.
    /// </summary>
    public void AnimationEnd_Event(TrackEntry trackEntry)
    {
        if (PlayerState == PlayerState.end) return;
        if (!trackEntry.Loop)
        {
            if (PlayerState == PlayerState.atk)
            {
                _skeletonAnimation.AnimationState.ClearTrack(1);
                PlayerState = PlayerState.idle;
                spinename = "";
            }
            if (PlayerState == PlayerState.die)
            {
                Transform endEffect = PoolBeManager.Instance.spawnObj("Prefab/Skill", "roleEnd", GameObject.Find("bullet").transform, Vector3.one, Vector3.zero);
                endEffect.transform.position = position;
                GameManager.Instance.openTimeCoroutine(1f, () =>
                {
                    PoolBeManager.Instance.unSpawn(endEffect);
                });
                EnemyEnd();
            }
        }
    }

    // 攻击事件
    public void Skill_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // Only the first configured skill fires, and only if its shooter already exists.
        if ((e + "") == "atk" && _attribute.Config.skill.Count > 0)
        {
            if (_skillShooters.ContainsKey(_attribute.Config.skill[0]))
                _skillShooters[_attribute.Config.skill[0]].Shoot();
        }
    }

    /// <summary>
    /// The shooter is created on first use and kept, so its cooldown carries over between calls;
    /// this overload fires from the role's own position.
    /// </summary>
    public void playSkill(int id, Vector2 tagpos)
    {
        if (!_skillShooters.ContainsKey(id))
        {
            SkillCfg scfg = GameManager.Instance.config.GetSkillSpell(id);
            SkillShooter skillShooter = new SkillShooter();
            skillShooter.InitSkill(_idAgent.globalID, id);
            _skillShooters.Add(id, skillShooter);
        }
        PlayerPlaySkill(id, tagpos);
    }

    /// <summary>
    /// The same as above, but rolePos becomes the shooter's origin, so shots can start away from
    /// the body.
    /// </summary>
    public void playSkill(int id, Vector2 tagpos, Vector2 rolePos)
    {
        if (!_skillShooters.ContainsKey(id))
        {
            SkillCfg scfg = GameManager.Instance.config.GetSkillSpell(id);
            SkillShooter skillShooter = new SkillShooter();
            skillShooter.InitSkill(_idAgent.globalID, id);
            _skillShooters.Add(id, skillShooter);
        }
        PlayerPlaySkill(id, tagpos, rolePos);
    }

    /// <summary>
    ///  技能释放
    /// </summary>
    private void PlayerPlaySkill(int id, Vector2 tagpos)
    {
        if (PlayerState == PlayerState.die || PlayerState == PlayerState.end)
        {
            return;
        }
        // 获取技能配置
        var s = GameManager.Instance.config.GetSkillSpell(id);
        if (s == null)
        {
            Debug.LogError("Can not find skill: " + id);
            return;
        }

        // A skill that is still cooling down sets the role back to idle and does nothing, so
        // subclasses can call playSkill every step and let the cooldown limit the rate.
        if (!_skillShooters[id].CDComplete())
        {
            PlayerState = PlayerState.idle;
            return;
        }

        if (_skillShooters[id]._spellCfg.skill_type == SkillType.Hero)
        {
            _skeletonAnimation.skeleton.FlipX = tagpos.x < 0;
        }

        // The attributes are cloned so that the side change affects only this cast; while the
        // player has isProp1031, the cast counts as player side.
        RoleAttribute cur_attr = _attribute.Clone();
        if (BattleManagers.Instance.player.isProp1031)
        {
            cur_attr.roleSide = RoleSide.player;
        }
        else
        {
            cur_attr.roleSide = RoleSide.enemy;
        }
        // Atk together with a non-looping animation lets AnimationEnd_Event return the role to
        // idle; an empty animator_name leaves the current animation playing.
        PlayerState = PlayerState.atk;
        //技能放置动画名
        if (s.animator_name != "")
            _skeletonAnimation.AnimationState.SetAnimation(0, s.animator_name, false);//他释放技能
        _skillShooters[id].startSkill(position, cur_attr, tagpos);
        _skillShooters[id].skillEndAction = () =>
        {
        };
    }
    private void PlayerPlaySkill(int id, Vector2 tagpos, Vector2 rolePos)
    {
        if (PlayerState == PlayerState.die || PlayerState == PlayerState.end)
        {
            return;
        }
        // 获取技能配置
        var s = GameManager.Instance.config.GetSkillSpell(id);
        if (s == null)
        {
            Debug.LogError("Can not find skill: " + id);
            return;
        }

        if (!_skillShooters[id].CDComplete())
        {
            Debug.Log("cd");
            PlayerState = PlayerState.idle;
            return;
        }

        if (_skillShooters[id]._spellCfg.skill_type == SkillType.Hero)
        {
            _skeletonAnimation.skeleton.FlipX = tagpos.x < 0;
        }

        RoleAttribute cur_attr = _attribute.Clone();
        if (BattleManagers.Instance.player.isProp1031)
        {
            cur_attr.roleSide = RoleSide.player;
        }
        else
        {
            cur_attr.roleSide = RoleSide.enemy;
        }

        PlayerState = PlayerState.atk;
        //技能放置动画名
        if (s.animator_name != "")
            _skeletonAnimation.AnimationState.SetAnimation(0, s.animator_name, false);//他释放技能
        _skillShooters[id].startSkill(rolePos, cur_attr, tagpos);
        _skillShooters[id].skillEndAction = () =>
        {
        };
    }

    /// <summary>
    /// Roletype 2 targets only player-side roles. Other roles also add enemy-side roles when their
    /// own isProp1031 is set. The role itself is always skipped.
    /// </summary>
    public List<Role> gettag()
    {
        List<Role> targets = new List<Role>();
        if (_attribute.Config.roletype == 2)
        {
            foreach (var r in BattleManagers.Instance._roles)
            {
                if (r.Key == _idAgent.globalID)
                    continue;
                if (r.Value._attribute.roleSide == RoleSide.player)
                {
                    targets.Add(r.Value);
                }
            }
        }
        else
        {
            foreach (var r in BattleManagers.Instance._roles)
            {
                if (r.Key == _idAgent.globalID)
                    continue;
                if (isProp1031)
                {
                    if (r.Value._attribute.roleSide == RoleSide.enemy)
                    {
                        targets.Add(r.Value);
                    }
                }
                if (r.Value._attribute.roleSide == RoleSide.player)
                {
                    targets.Add(r.Value);
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// Empty hooks subscribed in Initialize; subclasses override them.
    /// </summary>
    public virtual void onControllerCollider(Collision2D collision) { }

    public virtual void onTriggerEnterEvent(Collider2D collision) { }

    public virtual void onTriggerExitEvent(Collider2D collision) { }
}
