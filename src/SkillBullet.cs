/*
 * Base class for skill shots. inifSkillBullet stores the caster's data and takes speed and range
 * from the caster's config for Hero spells, otherwise from this spell level's bullet entry. It
 * sets bulletTime = range / speed, reads the prop flags and calls the subclass's inifBullet.
 * Subclasses supply movement in Update and contact handling in the collider callbacks. bulletEnd
 * pools bullets and sets _end, and bulletEndEffects spawns the end effect and optional camera
 * shake.
 */
using System.Collections.Generic;
using Cinemachine;
using Newtonsoft.Json.Linq;
using UnityEngine;


/// <summary>
/// 技能子弹，预制体上需要碰撞器
/// </summary>
public abstract class SkillBullet
{
    public int BulletID;
    public int _roleid;
    public SkillSpell _spell;//技能
    public Transform _transform;
    public Vector3 _targetPos;//目标坐标
    public Vector3 _rolePos; //角色坐标
    public bool _end; //是否结束
    public int _spellNum;
    public RoleSide _roleSide;
    public RoleAttribute _roleAttribute = new RoleAttribute();
    public List<JObject> _bulletCfg = new List<JObject>();
    /// <summary>
    /// Bullets that can still collide: the emitter's children for a group shot, or _transform
    /// itself for a single shot.
    /// </summary>
    public List<Transform> _bulletList = new List<Transform>();
    public List<Role> rolelists = new List<Role>();
    /// <summary>
    /// Seconds of flight left, counted down by the subclass's Update.
    /// </summary>
    public float bulletTime;
    public bool prop1001;
    public bool prop1003;
    public bool prop1006;
    public float range;
    public float speed;
    

    /// <summary>
    /// 初始化角色///
    /// </summary>
    /// <param name="roleid">生成角色id</param>
    /// <param name="targerpos">目标数值</param>
    /// <param name="rolepos">生成数值点</param>
    public void inifSkillBullet(int roleid,Vector3 targerpos,Vector3 rolepos,
        RoleAttribute roleAttribute,List<JObject> bulletCfg, SkillSpell spell, int spellNum)
    {
        _roleid = roleid;
        _roleAttribute = roleAttribute.Clone();
        _roleSide = roleAttribute.roleSide;
        _rolePos = rolepos;
        _bulletCfg = bulletCfg;
        _spell = spell;
        GameManager.Log("子弹生成点" + rolepos + "子弹目标" + targerpos);
        _spellNum = spellNum;
        // z is set to 0 so movement along _targetPos stays on the 2D plane.
        targerpos = new Vector3(targerpos.x, targerpos.y, 0);
        //给定速度和位置参数
        if (_spell._InitspellCfg.skill_type == SkillType.Hero)
        {
            speed = _roleAttribute.Config.bullet_speed;
            range = _roleAttribute.Config.atk_distance;
        }
        else
        {
            if (_bulletCfg[_spellNum - 1]["speed"]!=null)
            {
                speed = _bulletCfg[_spellNum - 1]["speed"].Value<float>();
            }

            if (_bulletCfg[_spellNum - 1]["range"]!=null)
            {
                range = _bulletCfg[_spellNum - 1]["range"].Value<float>();
            }
        }

        // Example: range 6 and speed 12 give 0.5 s. As float division, speed 0 gives Infinity, or
        // NaN when range is also 0.
        bulletTime = range / speed;
        if (bulletCfg[_spellNum - 1]["prop1001"]!=null)
        {
            prop1001 = bulletCfg[_spellNum - 1]["prop1001"].Value<bool>();
        }

        if (bulletCfg[_spellNum - 1]["prop1003"]!=null)
        {
            prop1003 = bulletCfg[_spellNum - 1]["prop1003"].Value<bool>();
        }

        if (bulletCfg[_spellNum - 1]["prop1006"]!=null)
        {
            prop1006 = bulletCfg[_spellNum - 1]["prop1006"].Value<bool>();
        }
        
        _targetPos = targerpos;
        GameManager.Log("创建子弹" + ((JValue)bulletCfg[_spellNum - 1]["bulleturl"]).ToString()+"目标"+targerpos+"起点"+rolepos);
        // inifBullet runs last so it sees speed, range, the flags and _targetPos already set.
        inifBullet();
    }

    public abstract void inifBullet();
    
    public abstract void Update(float dt);

    /// <summary>
    /// 检测碰撞
    /// </summary>
    public abstract void onControllerCollider(Collision2D col, Transform bulletObj);
    
    public abstract void onControllerStayCollider(Collision2D col, Transform bulletObj);

    public abstract void onControllerQuitCollider(Collision2D col, Transform bulletObj);
    
    /// <summary>
    /// Ending _transform ends the whole shot. Ending a child removes it from _bulletList and pools
    /// it, and the emitter is pooled and _end set once the list is empty, so a three-bullet group
    /// ends with its third child.
    /// </summary>
    public void bulletEnd(Transform bulletObj)
    {
        if (bulletObj==_transform)
        {
            _end = true;
            PoolBeManager.Instance.unSpawn(_transform);
        }
        else
        {
            _bulletList.Remove(bulletObj);
            PoolBeManager.Instance.unSpawn(bulletObj);
            if (_bulletList.Count<=0)
            {
                _end = true;
                PoolBeManager.Instance.unSpawn(_transform);
            }
            
        }
    }

    /// <summary>
    /// Spawns the configured end effect at pos, returns it to the pool after 2 seconds, and shakes
    /// the camera when isshake is true.
    /// </summary>
    public void bulletEndEffects(Vector2 pos)
    {
        if (_bulletCfg[_spellNum - 1]["bulletendurl"]!=null&&((JValue)_bulletCfg[_spellNum - 1]["bulletendurl"]).ToString()!="")
        {
            var endEffect = PoolBeManager.Instance.spawnObj("Prefab/bullet", ((JValue) _bulletCfg[_spellNum - 1]["bulletendurl"]).ToString());
            endEffect.SetParent(GameObject.Find("bullet").transform);
            endEffect.position = pos;
            specialEffectsSize(endEffect);
            //补充改变动画特效
            if (endEffect.GetComponent<Player1001BulletEndObj>()!=null)
            {
                endEffect.GetComponent<Player1001BulletEndObj>().inif(BattleManagers.Instance.player);
            }
            GameManager.Instance.openTimeCoroutine(2, () =>
            {
                PoolBeManager.Instance.unSpawn(endEffect);
            });
        }

        if (_bulletCfg[_spellNum-1]["isshake"]!=null&&_bulletCfg[_spellNum-1]["isshake"].Value<bool>())
        {
            Camera.main.GetComponent<CinemachineImpulseSource>().GenerateImpulse();
        }
       
    }

    /// <summary>
    /// Only Hero spells scale effects by atk; atk/10 of 2 gives a scale of 1 + 2 * 0.2 = 1.4, and
    /// other spells keep the prefab scale.
    /// </summary>
    public void specialEffectsSize(Transform obj)
    {
        if (_spell._InitspellCfg.skill_type==SkillType.Hero)
        {
            var x = 1.0f + (_roleAttribute.Config.atk/10 * 0.2f);
            obj.localScale = Vector3.one *x;
        }
    }
}
