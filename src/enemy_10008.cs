/*
 * Moves a gravity-free enemy diagonally and steers it with 90-degree turns away from nearby
 * Default or Interaction colliders and from other IDAgent colliders. It also wounds live players
 * it touches. Each tick probes a circle that reaches about one step beyond the collider offset,
 * turns once for each qualifying collider found, then moves along dir.
 */
using UnityEngine;

public class enemy_10008 : EnemyMenuView
{

    /// <summary>
    /// Both components become ±1, so dir has length about 1.41 and the enemy moves about 1.41 times
    /// its configured speed. The 90-degree turns keep that length.
    /// </summary>
    Vector2 dir = new Vector2(1,1);

    /// <summary>
    /// Includes the Enemy layer so other enemies are found. This enemy's own collider is excluded
    /// below by comparing globalID.
    /// </summary>
    LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction") | 1 << LayerMask.NameToLayer("Enemy");

    public override void InitializeData()
    {
        _Controller.gravityScale = 0;
        _Controller.isOne_way = false;

        if (Random.Range(0, 2) == 0)
        {
            dir.x = -1;
        }
        else
        {
            dir.x = 1;
        }
        if (Random.Range(0, 2) == 0)
        {
            dir.y = -1;
        }
        else
        {
            dir.y = 1;
        }

        updateSpineAni("run", true);
    }

    public override void FixedUpdateData(float dt)
    {
        // Radius example: offset.y 0.5, speed 3 and dt 0.02 give 0.5 + 0.06 + 0.1 = 0.66.
        Collider2D[] hits = Physics2D.OverlapCircleAll(position, _boxCollider.offset.y+ _attribute.Config.speed * dt+0.1f, layer);
        if (hits.Length > 0)
        {
            
            for (int i = 0; i < hits.Length; i++)
            {
                    // One collider can pass both checks, for instance an Interaction object
                    // carrying an IDAgent. Then dir turns twice in the same tick.
                    if (hits[i].GetComponent<IDAgent>() != null && hits[i].GetComponent<IDAgent>().globalID != this._idAgent.globalID)
                    {
                    
                        turnAway(hits[i].ClosestPoint(position));
                    }
                    if (hits[i].gameObject.layer == LayerMask.NameToLayer("Default") || hits[i].gameObject.layer == LayerMask.NameToLayer("Interaction"))
                    {
                        turnAway(hits[i].ClosestPoint(position));
                    }
               
                
            }

           
        }
        _Controller.move(dir * _attribute.Config.speed, dt);
    }

    public void turnAway(Vector3 pos)
    {

        Vector3 left = Quaternion.AngleAxis(90, new Vector3(0, 0, 1)) * dir;

        Vector3 right = Quaternion.AngleAxis(-90, new Vector3(0, 0, 1)) * dir;


        // Keeps whichever rotated heading ends farther from the contact point. With dir (1,1) and
        // contact at position+(1,0), left (-1,1) ends about 2.24 away and right (1,-1) ends 1
        // away, so left is chosen. A tie leaves dir unchanged.
        if (Vector3.Distance(left+position,pos)>Vector3.Distance(right+position, pos))
        {
            dir = left;
        }
        else if (Vector3.Distance(left + position, pos) < Vector3.Distance(right + position, pos))
        {
            dir = right;
        }
    }
    public override void onControllerCollider(Collision2D collision)
    {

        // Same contact rule as the hopper: an enemy-side role touching a Player-layer object with
        // a resolvable, live Role wounds it using atk and this position.
        if (_attribute.roleSide == RoleSide.enemy)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                if (collision.gameObject.GetComponent<IDAgent>() != null)
                {
                    Role role = BattleManagers.Instance.GetRole(collision.gameObject.GetComponent<IDAgent>().globalID);
                    if (role != null)
                    {
                        if (role._isAlive)
                        {
                            role.Wound(_attribute.Config.atk, 1, position);
                        }
                    }
                }
            }

        }    
    }
}
