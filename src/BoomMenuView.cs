using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;

/// <summary>
/// Steers this object toward the nearest live enemy within 4 units, and only after inif has seen
/// prop1043 on the player.
/// </summary>
public class BoomMenuView : MonoBehaviour
{
    bool isProp1043 = false;
    public void inif(PlayerManager player)
    {
        if(player.prop1043)
        {
            isProp1043 = true;
        }
    }

    Role tag = null;
    public void FixedUpdate()
    {
        if (isProp1043)
        {
            // A target is dropped and searched for again once it dies or drifts past 4 units, the
            // same radius as the overlap query.
            if (tag == null || tag._isAlive == false|| Vector2.Distance(transform.position,tag.position)>4)
            {
                tag = null;
                int num = (1 << LayerMask.NameToLayer("Enemy"));
                Collider2D[] objs = Physics2D.OverlapCircleAll(transform.position, 4, num);
                if (objs.Length > 0)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {

                        // Every collider on the Enemy layer must carry an IDAgent, or this throws.
                        int globalID = objs[i].gameObject.GetComponent<IDAgent>().globalID;
                        Role role = BattleManagers.Instance.GetRole(globalID);
                        if (tag == null)
                        {
                            tag = role;
                        }
                        else
                        {
                            if (Vector2.Distance(transform.position, tag.position) > Vector2.Distance(transform.position, role.position))
                            {
                                tag = role;
                            }
                        }
                    }

                }
            }
            else
            {
                // Velocity is reset toward the target on every physics step at a fixed speed of 3,
                // so the path bends as the target moves.
                gameObject.GetComponent<Rigidbody2D>().velocity = (tag.position - transform.position).normalized * 3;
            }

        }
    }
}
