/*
 * Moves this object's Rigidbody2D toward the nearest enemy within 4 units, but only once inif has
 * seen the player's prop1043 flag. Each physics tick it either keeps chasing a living target that
 * is still in range, or drops it and scans for the closest enemy collider. A target found by a
 * scan only starts steering the body on the following tick.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;

public class BoomMenuView : MonoBehaviour
{
    /// <summary>
    /// Only ever set to true, so a later inif call for a player without the flag does not turn
    /// homing off.
    /// </summary>
    bool isProp1043 = false;
    public void inif(PlayerManager player)
    {
        if(player.prop1043)
        {
            isProp1043 = true;
        }
    }

    Role target = null;
    public void FixedUpdate()
    {
        if (isProp1043)
        {
            if (target == null || target._isAlive == false|| Vector2.Distance(transform.position,target.position)>4)
            {
                target = null;
                // Bit mask holding just the Enemy layer; for example, if Enemy were layer 8 the
                // mask would be 256.
                int enemyLayer = (1 << LayerMask.NameToLayer("Enemy"));
                Collider2D[] objs = Physics2D.OverlapCircleAll(transform.position, 4, enemyLayer);
                if (objs.Length > 0)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {

                        int globalID = objs[i].gameObject.GetComponent<IDAgent>().globalID;
                        Role role = BattleManagers.Instance.GetRole(globalID);
                        // Keeps whichever scanned role is closest, comparing each one against the
                        // current best.
                        if (target == null)
                        {
                            target = role;
                        }
                        else
                        {
                            if (Vector2.Distance(transform.position, target.position) > Vector2.Distance(transform.position, role.position))
                            {
                                target = role;
                            }
                        }
                    }

                }
            }
            else
            {
                // Fixed speed of 3 toward the target, whatever the distance.
                gameObject.GetComponent<Rigidbody2D>().velocity = (target.position - transform.position).normalized * 3;
            }

        }
    }
}
