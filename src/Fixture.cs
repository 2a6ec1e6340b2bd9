/*
 * Spawns a pooled projectile or placed object from the bullet config row for this spell,
 * optionally sets it moving, and turns contact with the opposing side into SkillSpell hits. The
 * config's bullet_type chooses how it ends: type 2 expires after time seconds counted in Update,
 * and type 3 casts a fresh SkillSpell at its own spot when its animation finishes. Damage comes
 * only from the stay callback, and the enter and quit callbacks are empty.
 */
using Newtonsoft.Json.Linq;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

public class Fixture : SkillBullet
{
    int bullet_type;
    int time;
    int hp;
    int cd;
    public int bulletHitType;
    public override void inifBullet()
    {
        // _spellNum is 1-based: spell number 1 reads row 0 of _bulletCfg.
        bullet_type = _bulletCfg[_spellNum - 1]["bullet_type"].Value<int>();
        string bullet_res_url = _bulletCfg[_spellNum - 1]["bulleturl"].ToString();
        hp = _bulletCfg[_spellNum - 1]["hp"].Value<int>();
        time = _bulletCfg[_spellNum - 1]["time"].Value<int>();
        cd = _bulletCfg[_spellNum - 1]["cd"].Value<int>();
        bulletHitType = _bulletCfg[_spellNum - 1]["bullet_hit_type"].Value<int>();
        _transform = PoolBeManager.Instance.spawnObj("Prefab/Skill", bullet_res_url).transform;
        _transform.SetParent(GameObject.Find("bullet").transform);
        _transform.position = _rolePos;
        // The trigger component reports contacts back into this object's three callbacks.
        _transform.GetComponent<BulletTriggerBase>().ControllerCollider = onControllerCollider;
        _transform.GetComponent<BulletTriggerBase>().ControllerStayCollider = onControllerStayCollider;
        _transform.GetComponent<BulletTriggerBase>().ControllerQuitCollider = onControllerQuitCollider;
        if (bullet_type == 3)
        {
            // Type 3 fires a follow-up SkillSpell centred on wherever the object sits when its
            // animation ends.
            _transform.GetComponent<AnimatorEnd>().endAction = new Action(() =>
            {
                SkillSpell skillSpell = new SkillSpell(_roleid, _roleAttribute, _bulletCfg, _spell._InitspellCfg, _spellNum);
                Vector3 point = _transform.transform.position;
                skillSpell.action(point, point);
            });

        }
        if (speed > 0)
        {
            Debug.Log("dir" + _targetPos.normalized);
            Vector2 dir = _targetPos.normalized * speed;
            // Downward motion is removed. With speed 5 and _targetPos pointing along (0.6, -0.8),
            // dir is (3, -4) and becomes (3, 0).
            if (dir.y < 0)
            {
                dir.y = 0;
            }
            if (_transform.GetComponent<Rigidbody2D>())
            {
                _transform.GetComponent<Rigidbody2D>().velocity = dir;
                Debug.Log("dir" + dir);
            }

        }
        // Pets share the PlayerBullet layer, but the collision code below only reacts for the
        // player and enemy sides.
        if (_roleSide == RoleSide.player || _roleSide == RoleSide.pet)
        {
            _transform.gameObject.layer = LayerMask.NameToLayer("PlayerBullet");
        }
        else
        {
            _transform.gameObject.layer = LayerMask.NameToLayer("EnemyBullet");
        }
        // Restarted at 0 because Update counts it up toward time for type 2.
        bulletTime = 0;
    }

    public override void Update(float dt)
    {
        if (bullet_type == 2)
        {
            // time is a whole number of seconds; with time 3 the object ends on the first frame
            // where the total passes 3.
            bulletTime += dt;
            if (bulletTime > time)
            {
                bulletEnd(_transform);
            }
        }
    }
    public override void onControllerCollider(Collision2D col, Transform bulletObj)
    {

    }
    public override void onControllerStayCollider(Collision2D col, Transform bulletObj)
    {

        if (_roleSide == RoleSide.player && col.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            Debug.Log("碰撞开始" + col.gameObject.GetComponent<IDAgent>().globalID);
            Role role = BattleManagers.Instance.GetRole(col.gameObject.GetComponent<IDAgent>().globalID);
            if (role != null && role._isAlive)
            {
                // Roles already in rolelists are skipped; this class never adds to that list
                // itself.
                if (!rolelists.Contains(role))
                {
                    SkillSpell	skillSpell = new SkillSpell(_roleid, _roleAttribute, _bulletCfg, _spell._InitspellCfg, _spellNum);
                    skillSpell.addTargerList(role);
                    skillSpell.action(_transform.position, col.collider.ClosestPoint(_transform.position));
                }
            }
            // With hit type 0 the object ends on contact, even when the touched role was missing,
            // dead or skipped.
            if (bulletHitType == 0)
            {
                //一击必杀
                bulletEndEffects(bulletObj.position);            
                bulletEnd(bulletObj);  
                
            }
        }
        if (_roleSide == RoleSide.enemy && col.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            SkillSpell skillSpell = new SkillSpell(_roleid, _roleAttribute, _bulletCfg, _spell._InitspellCfg, _spellNum);
            // The target is always BattleManagers' player, whichever Player-layer collider was
            // touched.
            skillSpell.addTargerList(BattleManagers.Instance.player);
            skillSpell.action(_transform.position, col.collider.ClosestPoint(_transform.position));

            if (bulletHitType == 0)
            {
                //一击必杀
                bulletEndEffects(bulletObj.position);
                bulletEnd(bulletObj);

            }
        }
    }

    public override void onControllerQuitCollider(Collision2D col, Transform bulletObj)
    {

    }
}
