/*
 * Builds a short-lived beam skill. inifBullet casts a ray from the caster along _targetPos and
 * shapes a pooled line object through LineCollider up to the first land, furniture or enemy hit;
 * with prop1003 it adds one reflected segment. Optional start and end effects are spawned from the
 * pool and returned by a timed callback after 2. Update counts bulletTime down from 1.5, and for
 * bullet type 3 it ends every segment at zero. Collision callbacks turn each enemy entering the
 * beam into one SkillSpell hit, using rolelists so a role is not hit again until it leaves;
 * enemy-side beams hit the player on every entry.
 */
using Newtonsoft.Json.Linq;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;


public class Laser : SkillBullet
{
    public int bulletType;

    public BulletEndEnum bulletEndType;

    public int bulletHitType;

    public override void inifBullet()
    {
        bulletType = _bulletCfg[_spellNum - 1]["bullet_type"].Value<int>();
        bulletEndType = (BulletEndEnum)_bulletCfg[_spellNum - 1]["bullet_end_type"].Value<int>();
        bulletHitType = _bulletCfg[_spellNum - 1]["bullet_hit_type"].Value<int>();
        if (_bulletCfg[_spellNum - 1]["bulletstarturl"] != null)
        {
            if (_bulletCfg[_spellNum - 1]["bulletstarturl"].ToString() != "")
            {
                string bullet_start_url = _bulletCfg[_spellNum - 1]["bulletstarturl"].ToString();

                // The start effect plays at the caster's position and is released by the timed
                // callback below.
                Transform startEffect = PoolBeManager.Instance.spawnObj("Prefab/bullet", bullet_start_url);
                startEffect.SetParent(GameObject.Find("bullet").transform);
                startEffect.position = _rolePos;
                specialEffectsSize(startEffect);
                BattleManagers.Instance.GetRole(_roleid).SpecialEffects(startEffect);
                GameManager.Instance.openTimeCoroutine(2, ()=> {
                    PoolBeManager.Instance.unSpawn(startEffect);
                    
                });
            }
        }
        if (_bulletCfg[_spellNum - 1]["music_url"] != null)
        {
            string music_url = _bulletCfg[_spellNum - 1]["music_url"].ToString();
        }
        string bullet_control_url = _bulletCfg[_spellNum - 1]["bullet_control_url"].ToString();

        
        string bullet_url = _bulletCfg[_spellNum - 1]["bulleturl"].ToString();

        // Lifetime countdown used by LineLaser; every type decrements it, but only type 3 ends on
        // it.
        bulletTime = 1.5f;

        _transform = PoolBeManager.Instance.spawnObj("Prefab/bullet", bullet_url);
        _transform.SetParent(GameObject.Find("bullet").transform);
        _transform.position = Vector3.zero;

       
        specialEffectsSize(_transform);
        // _bulletList is expected to be empty here, so the main beam is index 0 and a bounce
        // segment becomes index 1.
        _bulletList.Add(_transform);
        _bulletList[0].GetComponent<BulletTriggerBase>().ControllerCollider = onControllerCollider;
        LineCollider lineCollider = _bulletList[0].GetComponent<LineCollider>();
        lineCollider.drawingLine = _bulletList[0].GetComponent<LineRenderer>();
        lineCollider.colliderLinePrefab = _bulletList[0].gameObject;






        List<Vector3> points = new List<Vector3>() { _rolePos };

        LayerMask hitMask = GameManager.Instance.landlayer | (1 << LayerMask.NameToLayer("Furniture")) | (1 << LayerMask.NameToLayer("Enemy"));

        if (_bulletCfg[_spellNum - 1]["prop1002"] != null && _bulletCfg[_spellNum - 1]["prop1002"].Value<bool>())
        {
            hitMask = hitMask | (1 << LayerMask.NameToLayer("Enemy"));
        }
        // _targetPos is passed as a direction with a range of 99. On a miss, points keeps only the
        // origin, no line is built, and no end effect spawns.
        RaycastHit2D hit = Physics2D.Raycast(_rolePos, _targetPos, 99, hitMask);
        if (hit)
        {

            Vector3 hitpoint = hit.point;
            points.Add(hitpoint);
            lineCollider.CreateColliderLine(points);
            // prop1003 is cleared as it is used, so a beam bounces at most once.
            if (prop1003)
            {
                prop1003 = false;
                Transform bounceLine = PoolBeManager.Instance.spawnObj("Prefab/bullet", bullet_url);
                bounceLine.SetParent(GameObject.Find("bullet").transform);
                bounceLine.localScale = Vector3.one;
                _bulletList.Add(bounceLine);
                _bulletList[1].GetComponent<BulletTriggerBase>().ControllerCollider = onControllerCollider;
                lineCollider = _bulletList[1].GetComponent<LineCollider>();
                lineCollider.drawingLine = _bulletList[1].GetComponent<LineRenderer>();
                lineCollider.colliderLinePrefab = _bulletList[1].gameObject;

                // The bounce segment's points start at the first hit point, not at the caster.
                points.Clear();

                points.Add(hitpoint);

                // Approximates the surface normal: step back one unit along the incoming
                // direction, take the closest point on the struck collider, and use the vector
                // from that point back to the step. Beam heading (1, 0) into a wall at (5, 2):
                // step is (4, 2), closest point (5, 2), normal (-1, 0), and the reflected
                // direction is (-1, 0).
                Vector3 hitSideCollider=hit.collider.ClosestPoint(hitpoint - _targetPos.normalized);
                Vector3 side= hitpoint - _targetPos.normalized-hitSideCollider;

                Vector3 normal = side.normalized;

                _targetPos = Vector2.Reflect(_targetPos, normal);

               

                Debug.DrawLine(hitpoint, hitpoint + _targetPos, Color.red, 3);
                // The second ray starts one full _targetPos length past the hit so it does not
                // meet the collider just struck; the drawn segment still begins at hitpoint.
                RaycastHit2D bounceHit = Physics2D.Raycast(hitpoint + _targetPos, _targetPos, 99, hitMask);

                _bulletList[1].GetComponent<BulletTriggerBase>().ControllerCollider = onControllerCollider;

                // On a miss the bounce segment stays in _bulletList without a collider line and
                // ends with the others.
                if (bounceHit)
                {
                    points.Add(bounceHit.point);


                    lineCollider.CreateColliderLine(points);

                }
            }

        }
        // The end effect goes on the last point. If a bounce was attempted and missed, points
        // holds only the first hit, so no end effect appears.
        if (points.Count > 1)
        {
            if (_bulletCfg[_spellNum - 1]["bulletendurl"] != null)
            {
                if (_bulletCfg[_spellNum - 1]["bulletendurl"].ToString() != "")
                {
                    string bullet_end_url = _bulletCfg[_spellNum - 1]["bulletendurl"].ToString();

                    Transform endEffect = PoolBeManager.Instance.spawnObj("Prefab/bullet", bullet_end_url);
                    endEffect.SetParent(GameObject.Find("bullet").transform);
                    endEffect.position = points[points.Count - 1];
                    specialEffectsSize(endEffect);
                    BattleManagers.Instance.GetRole(_roleid).SpecialEffects(endEffect);
                    GameManager.Instance.openTimeCoroutine(2, () => {
                        PoolBeManager.Instance.unSpawn(endEffect);

                    });

                }
            }

        }

    }
    public override void Update(float dt)
    {

        // Once _end is set nothing further runs, including the countdown.
        if (_end)
            return;
        switch (bulletType)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:

                LineLaser(dt);
                break;
            default:
                break;
        }

        bulletTime -= dt;
    }

    public void LineLaser(float dt)
    {



        if (0 >= bulletTime)
        {
            // Ends every segment, bounce segment first, once the countdown reaches zero.
            for (int i = _bulletList.Count - 1; i >= 0; i--)
            {
                bulletEnd(_bulletList[i]);

            }
        }

    }

    public override void onControllerCollider(Collision2D col, Transform bulletObj)
    {
        // Fires once per contact start; the stay callback is empty, so touching longer adds no
        // hits.
        GameManager.Log("碰撞开始" + col.gameObject.layer);
        if (_roleSide == RoleSide.player && col.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            Debug.Log("碰撞开始" + col.gameObject.GetComponent<IDAgent>().globalID);
            Role role = BattleManagers.Instance.GetRole(col.gameObject.GetComponent<IDAgent>().globalID);
            if (role != null && role._isAlive)
            {
                if (!rolelists.Contains(role))
                {
                    SkillSpell skillSpell = new SkillSpell(_roleid, _roleAttribute, _bulletCfg, _spell._InitspellCfg, _spellNum);
                    skillSpell.addTargerList(role);
                    // Both segments report the main beam's position as the spell origin.
                    skillSpell.action(_transform.position, col.collider.ClosestPoint(_transform.position));
                }
            }
            if (bulletHitType == 0)
            {
                //一击必杀
                bulletEndEffects(bulletObj.position);
                bulletEnd(bulletObj);

            }
            // Recording the role blocks repeat hits until the quit callback removes it, so leaving
            // and re-entering the beam hits again.
            rolelists.Add(role);
        }
        if (_roleSide == RoleSide.enemy && col.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Enemy beams keep no list, so each new contact with the player fires a spell.
            SkillSpell skillSpell = new SkillSpell(_roleid, _roleAttribute, _bulletCfg, _spell._InitspellCfg, _spellNum);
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
        GameManager.Log("碰撞结束" + col.gameObject.layer);
        if (col.gameObject.GetComponent<IDAgent>() != null)
        {
            Role role = BattleManagers.Instance.GetRole(col.gameObject.GetComponent<IDAgent>().globalID);
            // Only living roles are removed, so a role that died while inside stays listed.
            if (role != null && role._isAlive)
            {
                if (rolelists.Contains(role))
                {
                    rolelists.Remove(role);
                }
            }
        }





    }

    public override void onControllerStayCollider(Collision2D col, Transform bulletObj)
    {

    }
}
