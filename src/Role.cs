/*
 * Role is the abstract base for a pooled battle character. inifRole takes an object from
 * PoolBeManager, wires its components and attribute clones, then hands off to the subclass
 * Initialize. After that, each FixedUpdates call runs the subclass FixedUpdate and then ticks the
 * timed buffs. Each buff method applies its effect at once and registers a RoleBuffAction whose
 * actionTime callback undoes the effect and removes itself when its time reaches timeMax;
 * roleBuffList records which kinds are active so the same kind cannot stack. The prop methods add
 * or remove fixed amounts on _attribute.Config, and end marks the role finished and returns its
 * object to the pool.
 */
using Game.Map;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public abstract class Role
{
    public IDAgent _idAgent;
    public Transform _transform;
    public RoleAttribute _attribute;
    /// <summary>
    /// A second Clone() of the starting attribute, held apart from _attribute, which the buff and
    /// prop methods change.
    /// </summary>
    private RoleAttribute _inifAttribute;
    public MoveController2D _Controller;
    public SkeletonAnimation _skeletonAnimation;
    public Dictionary<int, SkillShooter> _skillShooters =
        new Dictionary<int, SkillShooter>();
    /// <summary>
    /// Returns the transform position raised by the collider's vertical offset, or Vector3.zero
    /// before a transform exists; it reads _boxCollider, so that must be assigned before this is
    /// read.
    /// </summary>
    public Vector3 position
    {
        get
        {
            return _transform == null ? Vector3.zero : _transform.position + new Vector3(0, _boxCollider.offset.y, 0);
        }
    }
    public CapsuleCollider2D _boxCollider;
    public Rigidbody2D _rigidbody2D;
    /// <summary>
    /// Starts true; while false, FixedUpdates does nothing at all, buff ticking included.
    /// </summary>
    public bool _isinit = true;

    /// <summary>
    /// Order matters: the object is spawned and placed first, an IDAgent is added if the prefab
    /// lacks one, and only then can the PlayerState setter work. Initialize receives the caller's
    /// attribute, not the stored clone.
    /// </summary>
    public void inifRole(int globalID, string roleURL, RoleAttribute attribute, Vector3 rolePos)
    {
        _transform = PoolBeManager.Instance.spawnObj(roleURL, attribute.Config.url).GetComponent<Transform>();
        _transform.position = rolePos;
        _transform.localScale = Vector3.one;
        // The object is named after its globalID, e.g. 17 gives the name "17".
        _transform.name = globalID.ToString();
        _Controller = _transform.gameObject.GetComponent<MoveController2D>();
        _idAgent = _transform.GetComponent<IDAgent>();
        if (_idAgent == null)
        {
            _idAgent = _transform.gameObject.AddComponent<IDAgent>();
        }
        _idAgent.globalID = globalID;
        _attribute = attribute.Clone();
        _inifAttribute = attribute.Clone();
        Debug.Log(attribute.roleSide + "globalID" + globalID);
        Initialize(attribute);
    }
    public abstract void Initialize(RoleAttribute attribute);
    public abstract void Update(float dt);
    /// <summary>
    /// The subclass physics step; FixedUpdates calls it, so a direct call skips the init and end
    /// guards and the buff tick.
    /// </summary>
    public abstract void FixedUpdate(float dt);
    /// <summary>
    /// Buffs tick after the subclass step, so a buff that expires this frame still applies during
    /// that frame's movement. After end(), buffs stop ticking entirely.
    /// </summary>
    public void FixedUpdates(float dt)
    {
        if (!_isinit) { return; }
        if (PlayerState == PlayerState.end) { return; }
        FixedUpdate(dt);
        UpdateBuff(dt);
    }
    /// <summary>
    /// When the skeleton faces positive X, the effect is turned 180 degrees about Y; otherwise its
    /// current rotation is left untouched.
    /// </summary>
    public void SpecialEffects(Transform effect)
    {

        if (_skeletonAnimation.Skeleton.ScaleX > 0)
        {
            effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            return;
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// A player-side role counts as alive while the player's bluehp is above 0, whatever its own
    /// hp; otherwise, like an enemy, it is alive only while Config.hp &gt; 0. Any other side is
    /// always alive.
    /// </summary>
    public bool _isAlive
    {
        get
        {
            if (_attribute.roleSide == RoleSide.player)
            {
                if (BattleManagers.Instance._playerAttribute.bluehp > 0)
                {
                    return true;
                }
                else
                {
                    if (_attribute.Config.hp <= 0)
                        return false;
                    else
                        return true;
                }
            }
            else if (_attribute.roleSide == RoleSide.enemy)
            {
                if (_attribute.Config.hp <= 0)
                    return false;
                else
                    return true;
            }
            return true;
        }
    }
    #region spineTest

    private PlayerState playerState;

    #endregion
    /// <summary>
    /// The setter writes to _idAgent first, so it must not be called before inifRole has set
    /// _idAgent.
    /// </summary>
    public PlayerState PlayerState
    {
        get
        {
            return playerState;
        }
        set
        {
            _idAgent.PlayerState = value;
            playerState = value;
        }
    }
    public void end()
    {
        // State is set before unspawning, so updateSpineAni and FixedUpdates already refuse work
        // for this role.
        PlayerState = PlayerState.end;
        PoolBeManager.Instance.unSpawn(this._transform);
    }
    /// <summary>
    /// Despite its name, this is a list of active buff entries, walked by UpdateBuff.
    /// </summary>
    public List<RoleBuffAction> roleBuffDic = new List<RoleBuffAction>();
    /// <summary>
    /// Holds one entry per active buff kind; every buff method checks it first and returns if its
    /// kind is present, so a repeat call neither stacks nor refreshes the duration.
    /// </summary>
    public List<RoleBuff> roleBuffList = new List<RoleBuff>();
    public enum RoleBuff
    {
        None,
        Burn,
        Venenation,
        trapBuff,
        slow,
        Charm,
        speedup,
    }
    /// <summary>
    /// time is added to by UpdateBuff, and the buff ends once it reaches timeMax. action takes no
    /// argument, and actionTime receives the frame's dt.
    /// </summary>
    public class RoleBuffAction
    {
        public float time;
        public float timeMax;
        public Action action;
        public RoleBuff buff;
        public Action<float> actionTime;
    }
    /// <summary>
    /// Time is added before the callbacks run, so an expiry check inside actionTime sees this
    /// frame's total. Callbacks remove their own entry from roleBuffDic while this loop is running,
    /// so it runs from the last entry down and none is skipped.
    /// </summary>
    public void UpdateBuff(float dt)
    {
        for (int i = roleBuffDic.Count - 1; i >= 0; i--)
        {
            roleBuffDic[i].time += dt;
            // None of the buff methods here set action; they only use actionTime.
            if (roleBuffDic[i].action != null)
            {
                roleBuffDic[i].action();
            }
            if (roleBuffDic[i].actionTime != null)
            {
                roleBuffDic[i].actionTime(dt);
            }
        }
    }
    /// <summary>
    /// Deals hp (truncated to int, so 2.9 becomes 2) every cd seconds for time seconds. E.g. time
    /// 3, cd 0.5 gives a hit about every half second. The first hit comes only after cd has passed,
    /// not on application.
    /// </summary>
    public void burn(float time, float cd, float hp)
    {
        GameManager.Log("灼烧");
        if (roleBuffList.Contains(RoleBuff.Burn))
            return;
        var burnObj = PoolBeManager.Instance.spawnObj("Prefab/Buff", "burnObj").transform;

        burnObj.SetParent(_transform);
        burnObj.localPosition = Vector3.zero;
        burnObj.localScale = Vector3.one;

        RoleBuffAction roleBuffAction = new RoleBuffAction();
        roleBuffAction.buff = RoleBuff.Burn;
        roleBuffAction.timeMax = time;
        // Captured by the lambda, so each burn has its own tick counter. It resets to 0 rather
        // than subtracting cd, so any overshoot past cd is dropped.
        float elapsed = 0;
        roleBuffAction.actionTime = (float x) =>
        {
            elapsed += x;
            if (elapsed >= cd)
            {
                elapsed = 0;
                Wound((int)hp, 1, Vector3.zero);
            }
            // roleBuffAction.time was already advanced by UpdateBuff this frame, so the last frame
            // can both deal a hit and expire.
            if (roleBuffAction.time >= roleBuffAction.timeMax)
            {
                PoolBeManager.Instance.unSpawn(burnObj);
                roleBuffList.Remove(RoleBuff.Burn);
                roleBuffDic.Remove(roleBuffAction);
            }
        };
        roleBuffDic.Add(roleBuffAction);
        roleBuffList.Add(RoleBuff.Burn);
    }
    /// <summary>
    /// Same timing as burn, using its own effect object and list flag.
    /// </summary>
    public void venenation(float time, float cd, float hp)
    {
        GameManager.Log("中毒");
        if (roleBuffList.Contains(RoleBuff.Venenation))
            return;
        var VenenationObj = PoolBeManager.Instance.spawnObj("Prefab/Buff", "VenenationObj").transform;

        VenenationObj.SetParent(_transform);
        VenenationObj.localPosition = Vector3.zero;
        VenenationObj.localScale = Vector3.one;
        RoleBuffAction roleBuffAction = new RoleBuffAction();
        roleBuffAction.buff = RoleBuff.Venenation;
        roleBuffAction.timeMax = time;
        float elapsed = 0;
        roleBuffAction.actionTime = (float x) =>
        {
            elapsed += x;
            if (elapsed >= cd)
            {
                elapsed = 0;
                Wound((int)hp, 1, Vector3.zero);
            }
            if (roleBuffAction.time >= roleBuffAction.timeMax)
            {
                PoolBeManager.Instance.unSpawn(VenenationObj);
                roleBuffList.Remove(RoleBuff.Venenation);
                roleBuffDic.Remove(roleBuffAction);
            }
        };
        roleBuffDic.Add(roleBuffAction);
        roleBuffList.Add(RoleBuff.Venenation);
    }
    /// <summary>
    /// Deals damage once, right away, with no effect object; the entry only blocks another trap hit
    /// until time seconds have passed.
    /// </summary>
    public void trapBuff(float time, float hp)
    {
        GameManager.Log("陷阱");
        if (roleBuffList.Contains(RoleBuff.trapBuff))
            return;
        RoleBuffAction roleBuffAction = new RoleBuffAction();
        roleBuffAction.buff = RoleBuff.trapBuff;
        roleBuffAction.timeMax = time;
        Wound((int)hp, 1, Vector3.zero);
        roleBuffAction.actionTime = (float x) =>
        {
            if (roleBuffAction.time >= roleBuffAction.timeMax)
            {
                roleBuffList.Remove(RoleBuff.trapBuff);
                roleBuffDic.Remove(roleBuffAction);
            }
        };
        roleBuffDic.Add(roleBuffAction);
        roleBuffList.Add(RoleBuff.trapBuff);
    }
    /// <summary>
    /// Holds the last animation started. A request for the same name is treated as already playing,
    /// so it neither restarts the animation nor applies a new isloop.
    /// </summary>
    public string spinename = "";
    /// <summary>
    /// Returns true whenever the animation exists, even if nothing changed, and false after end()
    /// or for an unknown name. timeScale is set only on a switch: 0.5 while slowed, otherwise 1.
    /// </summary>
    public bool updateSpineAni(string name, bool isloop)
    {

        if (PlayerState == PlayerState.end)
        {
            return false;
        }
        if (_skeletonAnimation.Skeleton.Data.FindAnimation(name) != null)
        {
            if (spinename != name)
            {
                if (isProp1006)
                {
                    _skeletonAnimation.timeScale = 0.5f;
                }
                else
                {
                    _skeletonAnimation.timeScale = 1f;
                }
                _skeletonAnimation.AnimationState.SetAnimation(0, name, isloop);
                spinename = name;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Lasts 3 seconds, doubles cd and halves speed, e.g. speed 6 and cd 0.4 become 3 and 0.8. The
    /// exact amounts are stored and reversed on expiry, so changes made meanwhile by other props
    /// are kept.
    /// </summary>
    public void SlowBuff()
    {
        if (roleBuffList.Contains(RoleBuff.slow))
            return;
        var SlowObj = PoolBeManager.Instance.spawnObj("Prefab/Buff", "SlowObj").transform;

        SlowObj.SetParent(_transform);
        SlowObj.localPosition = Vector3.zero;
        SlowObj.localScale = Vector3.one;
        RoleBuffAction roleBuffAction = new RoleBuffAction();
        roleBuffAction.buff = RoleBuff.slow;
        roleBuffAction.timeMax = 3;
        // updateSpineAni reads this to play newly started animations at half speed.
        isProp1006 = true;
        float addedCd = _attribute.Config.cd;
        _attribute.Config.cd += addedCd;

        float removedSpeed = _attribute.Config.speed / 2;
        _attribute.Config.speed -= removedSpeed;
        roleBuffAction.actionTime = (float x) =>
        {
            if (roleBuffAction.time >= roleBuffAction.timeMax)
            {
                _attribute.Config.speed += removedSpeed;
                _attribute.Config.cd -= addedCd;
                isProp1006 = false;
                PoolBeManager.Instance.unSpawn(SlowObj);
                roleBuffList.Remove(RoleBuff.slow);
                roleBuffDic.Remove(roleBuffAction);
            }
        };
        roleBuffDic.Add(roleBuffAction);
        roleBuffList.Add(RoleBuff.slow);
    }
    /// <summary>
    /// Sets isProp1031 for 3 seconds and shows the "FearObj" effect prefab.
    /// </summary>
    public void CharmBuff()
    {
        if (roleBuffList.Contains(RoleBuff.Charm))
            return;
        var CharmObj = PoolBeManager.Instance.spawnObj("Prefab/Buff", "FearObj").transform;

        CharmObj.SetParent(_transform);
        CharmObj.localPosition = Vector3.zero;
        CharmObj.localScale = Vector3.one;
        RoleBuffAction roleBuffAction = new RoleBuffAction();
        roleBuffAction.buff = RoleBuff.Charm;
        roleBuffAction.timeMax = 3;
        isProp1031 = true;
        roleBuffAction.actionTime = (float x) =>
        {
            if (roleBuffAction.time >= roleBuffAction.timeMax)
            {
                isProp1031 = false;
                PoolBeManager.Instance.unSpawn(CharmObj);
                roleBuffList.Remove(RoleBuff.Charm);
                roleBuffDic.Remove(roleBuffAction);
            }
        };
        roleBuffDic.Add(roleBuffAction);
        roleBuffList.Add(RoleBuff.Charm);
    }

    public bool prop1011;
    public bool prop1012;
    public bool prop1013;
    public bool prop1014;
    public bool prop1015;
    public bool prop1016;
    public bool prop1017;
    public bool prop1021;
    public bool prop1023;
    public bool prop1018;
    /// <summary>
    /// A counter that prop1026s decrements and whose count the battle UI shows.
    /// </summary>
    public int prop1026;
    public bool prop1027;
    public bool prop1028;
    public bool isprop1011;
    public bool wasisprop1011;
    public float prop1011time;
    public bool prop1029;
    private bool isProp1006;
    public bool isProp1031;
    public bool prop1031;
    public bool prop1033;
    public bool prop1034;
    public bool prop1035;
    /// <summary>
    /// 获取复活状态
    /// </summary>
    public bool prop1035s()
    {
        // Random.Range with int bounds excludes the upper bound, so num is 0 or 1, a 50% chance.
        // On 0 the method returns true either way.
        int num = UnityEngine.Random.Range(0, 2);
        UnityEngine.Debug.Log("复活" + num);
        if (num == 0)
        {
            // This reads the battle manager's player, not this role. Only when both bluehp and
            // hpmax are at or below 0 does it add max hp and heal 5; otherwise it calls hp(-5).
            if(BattleManagers.Instance._playerAttribute.bluehp <= 0 && BattleManagers.Instance.player._attribute.Config.hpmax <= 0)
            {
                BattleManagers.Instance.PlayerHPUP(1);
                BattleManagers.Instance.hp(5);
            }
            else
            BattleManagers.Instance.hp(-5);
            return true;
        }
        return false;
    }
    public bool prop1040;
    public int prop1042;
    public bool prop1043;
    /// <summary>
    /// Uses up one prop1026 charge, sets hpmax to 10 and moves to the room given by map.lastRoomPos.
    /// </summary>
    public void prop1026s()
    {
        prop1026--;
        _attribute.Config.hpmax = 10;
        BattleManagers.Instance.hp(- 10);
        LevelManager.Instance.transferAssignRoom2(LevelManager.Instance.map.lastRoomPos);
        // Runs after the charge is spent, so the refreshed UI shows the lower count.
        BattleUIMenuView.Instance.updateResurgenceNum();
    }
    private bool isprop1027;
    /// <summary>
    /// A full-hp bonus: each call flips state at most once, adding the bonus when hp equals hpmax
    /// and removing it when they differ. Because cd is clamped to [0.1, 0.55] each time, the round
    /// trip can change it: with cd 0.12, adding the bonus gives 0.07, clamped to 0.1, and removing
    /// it gives 0.15.
    /// </summary>
    public void prop1027s()
    {
        UnityEngine.Debug.Log("1027"+isprop1027+"--" +(_attribute.Config.hp == _attribute.Config.hpmax));
        if (!isprop1027)
        {
            if (_attribute.Config.hp == _attribute.Config.hpmax)
            {
                isprop1027 = true;
                _attribute.Config.atk += 10;
                _attribute.Config.speed += 2;
                _attribute.Config.bullet_speed += 4;
                _attribute.Config.atk_distance += 2;
                _attribute.Config.cd -= 0.05f;
                _attribute.Config.cd = Mathf.Clamp(_attribute.Config.cd, 0.1f, 0.55f);
            }
        }
        else
        {
            if (_attribute.Config.hp != _attribute.Config.hpmax)
            {

                isprop1027 = false;
                _attribute.Config.atk -= 10;
                _attribute.Config.speed -= 2;
                _attribute.Config.bullet_speed -= 4;
                _attribute.Config.atk_distance -= 2;
                _attribute.Config.cd += 0.05f;
                _attribute.Config.cd = Mathf.Clamp(_attribute.Config.cd, 0.1f, 0.55f);
            }
        }
    }
    private bool isprop1028;
    /// <summary>
    /// A low-hp bonus, added when hp is 10 or less and removed when hp rises above 10. The clamp
    /// can shift cd here too: 0.15 minus 0.1 gives 0.05, clamped to 0.1, and removing the bonus
    /// gives 0.2.
    /// </summary>
    public void prop1028s()
    {
        UnityEngine.Debug.Log("1028"+isprop1028+"--" +(_attribute.Config.hp == _attribute.Config.hpmax));
        if (!isprop1028)
        {
            if (_attribute.Config.hp <= 10)
            {
                isprop1028 = true;
                _attribute.Config.atk += 20;
                _attribute.Config.speed += 4;
                _attribute.Config.cd -= 0.1f;
                _attribute.Config.cd = Mathf.Clamp(_attribute.Config.cd, 0.1f, 0.55f);
                _attribute.Config.bullet_speed += 8;
                _attribute.Config.atk_distance += 4;
            }
        }
        else
        {
            if (_attribute.Config.hp > 10 && isprop1028)
            {

                isprop1028 = false;
                _attribute.Config.atk -= 20;
                _attribute.Config.speed -= 4;
                _attribute.Config.bullet_speed -= 8;
                _attribute.Config.atk_distance -= 4;
                _attribute.Config.cd += 0.1f;
                _attribute.Config.cd = Mathf.Clamp(_attribute.Config.cd, 0.1f, 0.55f);
            }
        }
    }
    /// <summary>
    /// 加速道具
    /// </summary>
    public void speedUP(float t, float s)
    {
        Debug.Log("加速");
        if (roleBuffList.Contains(RoleBuff.speedup))
            return;
        RoleBuffAction roleBuffAction = new RoleBuffAction();
        roleBuffAction.buff = RoleBuff.speedup;
        roleBuffAction.timeMax = t;
        float speed = s;
        _attribute.Config.speed += speed;
        roleBuffAction.actionTime = (float x) =>
        {
            if (roleBuffAction.time >= roleBuffAction.timeMax)
            {
                _attribute.Config.speed -= speed;
                roleBuffList.Remove(RoleBuff.speedup);
                roleBuffDic.Remove(roleBuffAction);
            }
        };
        roleBuffDic.Add(roleBuffAction);
        roleBuffList.Add(RoleBuff.speedup);
    }
    /// <summary>
    /// 加速道具
    /// </summary>
    public void speedUP2(float t)
    {
        Debug.Log("加速");
        _attribute.Config.speed += t;

    }
    /// <summary>
    /// The buff methods call this with the damage truncated to int, hpType 1 and Vector3.zero.
    /// </summary>
    public abstract void Wound(int hp, int hpType, Vector3 vector);
}
