/*
 * Drives one pet that trails the player and acts according to its config id. Initialize spawns the
 * pet's pooled object, registers its first configured skill and places it beside the player.
 * update runs once per frame: it follows an offset point, then runs the id-specific behaviour, and
 * finally ticks every skill shooter. With id 1002 the pet fetches and carries goods, with 1003 it
 * shoots at nearby enemies, and with 1004 it dashes when the player attacks. playSkill creates
 * shooters on demand and passes them to PlayerPlaySkill, which checks the config and the cooldown
 * and deducts mp.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class PatMenuView
{
    /// <summary>
    /// This is a MemberwiseClone copy, so Config still points to the same EnemyConfig object as the
    /// attribute passed in.
    /// </summary>
    public RoleAttribute _attribute;
    Transform _playerSonObj;
    public Transform _transform;
    Transform target;
    int _patid;
    PlayerManager playerdata;
    /// <summary>
    /// Shooters are keyed by skill id. Initialize adds the first configured skill, and playSkill
    /// adds others the first time they are used.
    /// </summary>
    public Dictionary<int, SkillShooter> _skillShooters = new Dictionary<int, SkillShooter>();
    /// <summary>
    /// All SmoothDamp calls share this velocity, so when the pet switches between following,
    /// approaching goods and returning, its momentum carries over.
    /// </summary>
    Vector3 currentVelocity;
    /// <summary>
    /// The x offset is ±patid, which spreads pets out by id. For example, patid 2 gives (-2, 1) on
    /// the left and (2, 1) on the right.
    /// </summary>
    Vector2 posdir_left = Vector2.zero;
    Vector2 posdir_right = Vector2.zero;
    Vector2 dir;
    /// <summary>
    /// Counts how long the pet has been more than 0.5 from its follow point; slow following starts
    /// once this passes 0.2 s.
    /// </summary>
    float timedt;
    float time1004dt;

    PatStateEnum _patState;
    /// <summary>
    /// True while a 1002 pet is carrying the goods item in target.
    /// </summary>
    bool prop1010 = false;

    /// <summary>
    /// The order matters: playerdata must be set before updateSkill and the placement read it. The
    /// battle player's transform must already exist. DontDestroyOnLoad keeps the pet across scene
    /// loads.
    /// </summary>
    public void Initialize(PlayerManager role, int patid, RoleAttribute attribute)
    {

        playerdata = role;
        _patid = patid;
        this._attribute = attribute.Clone();
        _transform = PoolBeManager.Instance.spawnObj("Prefab/Role/Pat", attribute.Config.url, Vector3.one);
        _transform.localPosition = new Vector3(0, 0, 0);
        _playerSonObj = BattleManagers.Instance.player._transform.Find("player_son");
        MonoBehaviour.DontDestroyOnLoad(_transform);
        SkillShooter  skillShooter = new SkillShooter();
        // Only skill[0] is registered here. Any other skill gets a shooter inside playSkill when
        // it is first fired.
        if (attribute.Config.skill.Count > 0)
        {
            var skillid = attribute.Config.skill[0];
            skillShooter.InitSkill(_patid,skillid);
            _skillShooters.Add(skillid, skillShooter);
        }

        updateSkill();
        posdir_left = new Vector2(-patid, 1);
        posdir_right = new Vector2(patid, 1);
        _transform.position = (Vector2)this.playerdata.position + (playerdata._skeletonAnimation.skeleton.FlipX ? posdir_right : posdir_left);
    }

    /// <summary>
    /// For config 1004, copies node list 0 of the player's skill 10007 into the pet's skill 10022,
    /// starting at index 1, so the pet's own node 0 is kept. Existing slots are overwritten and
    /// missing ones are appended. Example: player has 4 nodes and pet has 2, so pet[1] is
    /// overwritten and entries 2 and 3 are appended.
    /// </summary>
    public void updateSkill()
    {
        if (_attribute.Config.id == 1004)
        {
            if (playerdata._skillShooters.ContainsKey(10007))
            {
                for (int i = 1; i < playerdata._skillShooters[10007].skillNodes[0].Count; i++)
                {
                    if (_skillShooters[10022].skillNodes[0].Count>i)
                    {
                        _skillShooters[10022].skillNodes[0][i] = playerdata._skillShooters[10007].skillNodes[0][i];
                    }
                    else
                    {
                        _skillShooters[10022].skillNodes[0].Add(playerdata._skillShooters[10007].skillNodes[0][i]);
                    }
                }
            }
        }
    }
    public void update(float dt)
    {
        // The follow point uses the same FlipX offset choice as Initialize.
        Vector2 pos = this.playerdata.position;
        if (playerdata._skeletonAnimation.skeleton.FlipX)
        {
            pos += posdir_right;
        }
        else
        {
            pos += posdir_left;
        }
        if (_patState == PatStateEnum.normal)
        {
            // Within 0.5 the timer resets. Beyond 0.5 for more than 0.2 s, the pet drifts with
            // smooth time 3. Beyond 2 it also applies a smooth-time-1 step in the same frame, so
            // it catches up faster.
            if (Vector2.Distance(_transform.position, pos) > 0.5f)
            {
                timedt += dt;
                if (timedt > 0.2f)
                {
                    _transform.position = Vector3.SmoothDamp(_transform.position, pos, ref currentVelocity, 3);
                }
            }
            else
            {
                timedt = 0;
            }
            if (Vector2.Distance(_transform.position, pos) > 2f)
            {
                _transform.position = Vector3.SmoothDamp(_transform.position, pos, ref currentVelocity, 1);
            }
            if (_attribute.Config.id == 1004)
            {
                // mousePos is used as the dash direction and is normalized only when the pet
                // moves. The dash starts only while the player is attacking and 10022 is off
                // cooldown.
                if (playerdata.PlayerState == PlayerState.atk && _skillShooters[10022].CDComplete())
                {
                    _patState = PatStateEnum.move;
                    dir = playerdata.mousePos;
                }

                if (_skillShooters[10022].CDComplete())
                {
                    _transform.gameObject.SetActive(true);
                }
            }
        }

        if (_attribute.Config.id == 1002 && false == prop1010)
        {
            // Scans a radius of 7 on the Goods layer for objects tagged goods. It takes the first
            // one found, then switches to any strictly closer one. For example, a target at 5 is
            // replaced by a good at 3.
            int goodsMask = 1 << LayerMask.NameToLayer("Goods");
            Collider2D[] goods = Physics2D.OverlapCircleAll(_transform.position, 7, goodsMask);
            if (goods.Length != 0)
            {
                for (int i = 0; i < goods.Length; i++)
                {
                    if (goods[i].gameObject.tag == "goods")
                    {
                        if (target != null && target != goods[i].transform && Vector2.Distance(_transform.position, goods[i].transform.position) < Vector2.Distance(_transform.position, target.transform.position))
                        {
                            target = goods[i].transform;
                            Debug.Log("目标变更 " + goods[i].gameObject.name);
                            _patState = PatStateEnum.skill;
                        }
                        if (target == null)
                        {
                            target = goods[i].transform;
                            _patState = PatStateEnum.skill;
                        }
                    }
                }
            }
        }
        if (_attribute.Config.id == 1003)
        {
            LayerMask layerMask = 1 << LayerMask.NameToLayer("Enemy");
            // Fires skill[0] with the offset from the pet to the closest point of the first enemy
            // found within atk_distance. PlayerPlaySkill's cooldown check is what limits how often
            // it fires.
            Collider2D[] enemies = Physics2D.OverlapCircleAll(_transform.position, _attribute.Config.atk_distance, layerMask);
            if (enemies.Length != 0)
            {
                playSkill(_attribute.Config.skill[0], enemies[0].ClosestPoint(_transform.position) - (Vector2)_transform.position);
            }
        }
        if (_attribute.Config.id == 1004 && _skillShooters[10022].CDComplete())
        {
            _transform.gameObject.SetActive(true);
        }
        if (_patState == PatStateEnum.move && _attribute.Config.id == 1004)
        {
            time1004dt += dt;
            // Each dash lasts at most 5 s; hitting any listed layer within 0.5 units fires 10022 at
            // zero offset and hides the pet until the cooldown completes.
            if (time1004dt < 5)
            {
                // The pet advances speed × dt along the normalized direction. Touching any listed
                // layer ends the dash.
                _transform.position += (Vector3)dir.normalized * dt * _attribute.Config.speed;
                LayerMask layerMask = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Interaction")) | (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Furniture")) | (1 << LayerMask.NameToLayer("PlayerCollide")) | (1 << LayerMask.NameToLayer("Traversable"));
                if (Physics2D.OverlapCircle(_transform.position, 0.5f, layerMask))
                {
                    playSkill(10022, Vector2.zero);
                    time1004dt = 0;
                    _patState = PatStateEnum.normal;
                    _transform.gameObject.SetActive(false);
                }
            }
            else
            {
                // If the 5 s dash ends without contact, the cooldown is refreshed through updateCD
                // without firing 10022, and the pet goes back to following.
                _skillShooters[10022].updateCD();
                time1004dt = 0;
                _patState = PatStateEnum.normal;
            }
        }
        if (_patState == PatStateEnum.skill && _attribute.Config.id == 1002)
        {
            if (target != null)
            {
                if (prop1010 == false)
                {
                    // Once within 0.1, the pet grabs the item: it parents it and sets gravity to 0
                    // so the item does not fall while carried.
                    if (Vector2.Distance(_transform.position, target.transform.position) < 0.1f)
                    {
                        prop1010 = true;
                        target.transform.SetParent(_transform);
                        target.GetComponent<Rigidbody2D>().gravityScale = 0f;
                        
                    }
                    else
                    {
                        _transform.position = Vector3.SmoothDamp(_transform.position, target.transform.position, ref currentVelocity, 1f);
                    }
                }
                if (prop1010)
                {
                    // While carrying, the item is pinned to the pet, and the pet heads back once
                    // it is more than 1.5 from the follow point.
                    target.transform.position = _transform.position;
                    if (Vector2.Distance(_transform.position, pos) > 1.5f)
                    {
                        _transform.position = Vector3.SmoothDamp(_transform.position, pos, ref currentVelocity, 1);
                    }
                    if (target == null)
                    {
                        prop1010 = false;
                        _patState = PatStateEnum.normal;
                    }
                }

            }
            else
            {
                // With no target, the carry flag and state are reset so the goods scan can pick a
                // new item.
                prop1010 = false;
                _patState = PatStateEnum.normal;
            }
        }
        // Shooters tick after all the state logic, so a skill started this frame also gets its
        // first update this frame.
        foreach (SkillShooter value in _skillShooters.Values)
        {
            value.Update(dt);
        }
    }

    public Vector2 AtkPos
    {
        get
        {
            return _transform.position;
        }
    }


    public enum PatStateEnum
    {
        normal,
        skill,
        move,
    }

    /// <summary>
    /// Requires id to already be in _skillShooters, which playSkill ensures. If the skill config is
    /// missing it logs an error and returns; if the cooldown is not complete it returns. Otherwise
    /// it deducts the skill's mp and starts the skill from the pet's current position.
    /// </summary>
    public void PlayerPlaySkill(int id, Vector3 pos, Action skillAction = null)
    {
        SkillCfg skillSpell = GameManager.Instance.config.GetSkillSpell(id);
        if (skillSpell == null)
        {
            Debug.LogError("Can not find skill: " + id);
            return;
        }

        if (!_skillShooters[id].CDComplete())
        {
            GameManager.Log("cd" + id);
            return;
        }

        BattleManagers.Instance.mp(skillSpell.mp);
        _skillShooters[id].startSkill(_transform.position, _attribute, pos);
        // The end callback is attached after startSkill, and the null-conditional call lets
        // callers omit skillAction.
        _skillShooters[id].skillEndAction = delegate
        {
            skillAction?.Invoke();
        };
    }

    /// <summary>
    /// Unknown ids get a new shooter initialised with this pet's id before the shared cast path
    /// runs.
    /// </summary>
    public void playSkill(int id, Vector3 pos, Action skillAction = null)
    {
        if (_skillShooters.ContainsKey(id))
        {
            PlayerPlaySkill(id, pos, skillAction);
        }
        else
        {
            var skCfg = GameManager.Instance.config.GetSkillSpell(id);
            SkillShooter sk = new SkillShooter();
            sk.InitSkill(_patid,id);
            _skillShooters.Add(id, sk);
            PlayerPlaySkill(id, pos, skillAction);

        }
    }
}
