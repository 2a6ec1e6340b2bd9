/*
 * Enemy that floats diagonally without gravity and probes ahead each fixed step. It turns 90
 * degrees away from the first wall or other role it finds. Every step it requests skill 10024, and
 * it casts 10023 once it has taken enough damage; touching a player damages that player.
 */
using System;
using UnityEngine;
using Spine;

public class enemy_90001 : EnemyMenuView
{
    int LoseHP = 0;
    int time = 0;
    public override void InitializeData()
    {
        _Controller.gravityScale = 0;
        _Controller.isOne_way = false;
        //怪物初始随机方向
        var dirz = UnityEngine.Random.Range(0, 2);
        if (dirz == 0)
        {
            dir.x = -1;
        }
        else
        {
            dir.x = 1;
        }
        dirz = UnityEngine.Random.Range(0, 2);
        if (dirz == 0)
        {
            dir.y = -1;
        }
        else
        {
            dir.y = 1;
        }

        updateSpineAni("run", true);

        WoundAction = (x) =>
        {
            LoseHP = LoseHP + x;
            Debug.Log("LoseHP" + LoseHP);
            // With hpmax 200, hits of 8, 8 and 8 reach 24 >= 20, cast 10023 and reset the count to
            // 0, discarding the excess.
            if (LoseHP >= _attribute.Config.hpmax / 10)
            {
                playSkill(10023, Vector2.zero);
                LoseHP = 0;
            }
        };
    }

    Vector2 dir = new Vector2(1, 1);
    LayerMask layer = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Interaction")) | (1 << LayerMask.NameToLayer("Enemy"));
    public override void FixedUpdateData(float dt)
    {
        // Requested every step; the shooter's cooldown decides when it actually fires.
        playSkill(10024, _transform.position);

        // Radius is the collider's y offset plus one step of travel plus 0.1: offset 0.5, speed 5
        // and dt 0.02 give 0.7. Because the mask includes Enemy, the role's own collider is found
        // and skipped by the globalID test.
        Collider2D[] hits = Physics2D.OverlapCircleAll(position, _boxCollider.offset.y + _attribute.Config.speed * dt + 0.1f, layer);
        if (hits.Length != 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].GetComponent<IDAgent>() != null && hits[i].GetComponent<IDAgent>().globalID != _idAgent.globalID)
                {
                    turnAway(hits[i].ClosestPoint(position));
                    break;
                }
                if (hits[i].gameObject.layer == LayerMask.NameToLayer("Default") || hits[i].gameObject.layer == LayerMask.NameToLayer("Interaction"))
                {
                    turnAway(hits[i].ClosestPoint(position));
                    break;
                }
            }
        }
        _Controller.move(dir * _attribute.Config.speed, dt, true);
    }

    /// <summary>
    /// Rotates dir by +90 and -90 degrees and keeps whichever tip lies farther from the contact
    /// point; equal distances leave dir unchanged. Example: dir (1,1) with contact at position +
    /// (1,0) gives left (-1,1) at distance √5 and right (1,-1) at distance 1, so dir becomes
    /// (-1,1).
    /// </summary>
    public void turnAway(Vector3 pos)
    {
        Vector3 v = (position - pos).normalized;
        Vector3 left = Quaternion.AngleAxis(90, new Vector3(0, 0, 1)) * dir;
        Vector3 right = Quaternion.AngleAxis(-90, new Vector3(0, 0, 1)) * dir;
        if (Vector3.Distance(left + position, pos) > Vector3.Distance(right + position, pos))
        {
            dir = left;
        }
        else if (Vector3.Distance(left + position, pos) < Vector3.Distance(right + position, pos))
        {
            dir = right;
        }

        if (dir.x == 0)
        {
            dir.x = -1;
        }
        if (dir.y == 0)
        {
            dir.y = -1;
        }
    }
    public override void onControllerCollider(Collision2D collision)
    {
        // Contact damage applies only while this role is on the enemy side, using atk with hp type
        // 1.
        if (_attribute.roleSide == RoleSide.enemy && collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (collision.gameObject.GetComponent<IDAgent>() != null)
            {
                Role role = BattleManagers.Instance.GetRole(collision.gameObject.GetComponent<IDAgent>().globalID);
                if (role != null && role._isAlive)
                {
                    role.Wound(_attribute.Config.atk, 1, position);
                }
            }
        }
    }
}
