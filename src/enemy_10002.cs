/*
 * Runs a ground enemy that patrols, chases a player it can see, and casts its first configured
 * skill once a ray toward that player reaches a collider carrying an IDAgent. Each FixedUpdateData
 * tick first settles PlayerState in a fixed order: sighting, then the zhuiji checks, then the atk
 * checks. It then acts on the state that results. A state entered partway through a tick therefore
 * drives movement or the skill in that same tick. The dir and target fields carry the patrol
 * heading and the chosen Role from one tick to the next.
 */
using Spine.Unity;
using UnityEngine;

public class enemy_10002 : EnemyMenuView
{
    /// <summary>
    /// Patrol heading, starting to the right. Only its x sign reaches the move calls, and patrol
    /// code flips it by multiplying by -1.
    /// </summary>
    Vector2 dir = new Vector2(1, 0);

    /// <summary>
    /// Role chosen during sighting. It is kept across ticks and rechecked for null and _isAlive
    /// before the chase or attack code reads its position.
    /// </summary>
    Role target;

    public override void InitializeData()
    {
    }

    public override void FixedUpdateData(float dt)
    {
        // While in atk the whole tick is skipped. The atk checks further down therefore run only
        // on the tick in which atk was entered.
        if (PlayerState == PlayerState.atk)
        {
            return;
        }

        if (PlayerState == PlayerState.idle || PlayerState == PlayerState.move)
        {
            if (_Controller.isGrounded)
            {//判断视野
                // Sighting runs only while grounded and in idle or move, and only considers
                // colliders on the Player layer within the configured sight radius.
                LayerMask layer = 1 << LayerMask.NameToLayer("Player");
                Collider2D[] playerColliders = Physics2D.OverlapCircleAll(position, _attribute.Config.sight, layer);
                if (playerColliders.Length > 0)
                {
                    // 确定视野内是否有玩家
                    for (int i = 0; i < playerColliders.Length; i++)
                    {
                        if (playerColliders[i].GetComponent<IDAgent>() != null)
                        {
                            int globalID = playerColliders[i].GetComponent<IDAgent>().globalID;
                            Role filter_Role = BattleManagers.Instance.GetRole(globalID);

                            float distance = Vector2.Distance(this.position, filter_Role.position);
                            // The layer variable is reused as the line-of-sight mask. A ray from
                            // here to the candidate, exactly as long as the distance between them,
                            // counts only Default and Interaction colliders as blockers. The first
                            // unblocked candidate becomes the target and ends the loop.
                            layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction");

                            Vector2 direction = filter_Role.position - this.position;
                            var hit = Physics2D.Raycast(this.position, direction, distance, layer);
                            if (!hit)
                            {
                                target = filter_Role;
                                PlayerState = PlayerState.zhuiji;
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (PlayerState == PlayerState.zhuiji)
        {
            if (target != null && target._isAlive)
            {
                // The ray is only atk_distance long. If it misses, the state stays zhuiji. A hit
                // on an IDAgent collider switches to atk, and any other hit drops to idle.
                // Example: sight 8, atk_distance 2, target 5 units away on a clear path: the ray
                // misses and chasing continues.
                if (Vector2.Distance(position, target.position) < _attribute.Config.sight)
                {
                    LayerMask layer = 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction");
                    Vector2 direction = target.position - position;
                    var hit = Physics2D.Raycast(position, direction, _attribute.Config.atk_distance, layer);
                    if (hit)
                    {
                        if (hit.collider.gameObject.GetComponent<IDAgent>() != null)
                        {
                            PlayerState = PlayerState.atk;
                        }
                        else
                        {
                            PlayerState = PlayerState.idle;
                        }
                    }
                }
                else
                {
                    PlayerState = PlayerState.idle;
                }
            }
            else
            {
                PlayerState = PlayerState.idle;
            }
        }
        if (PlayerState == PlayerState.atk)
        {
            // Protects the skill cast at the end, which reads target.position.
            if (target == null || !target._isAlive)
            {
                PlayerState = PlayerState.idle;
            }
        }



        if (PlayerState == PlayerState.idle || PlayerState == PlayerState.move)
        {
            if (_Controller.isGrounded)
            {
                // Ledge probe: a 0.2-unit ray cast down from 0.1 above the transform. Finding no
                // floor reverses dir. A 1-unit ray ahead then reverses it again on a wall, so a
                // ledge with a wall just behind leaves the heading unchanged.
                LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("one_way") | 1 << LayerMask.NameToLayer("Interaction");
                if (!Physics2D.Raycast(_transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 0.2f, layer))
                {
                    dir *= -1;
                }
                RaycastHit2D hitInfo = Physics2D.Raycast(position, dir, 1.0f, layer);
                
                Debug.DrawRay(_transform.position + new Vector3(0, 1.0f), dir, Color.red);

                if (hitInfo)
                {
                    dir *= -1;
                }
                // The step uses only the x sign and the configured speed. For example, dir (-1,0)
                // with speed 3 gives (-3,0).
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }
            else
            {
                // In the air the enemy keeps drifting along dir, with no ledge or wall probes.
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }
            // The skeleton is mirrored while heading left.
            _skeletonAnimation.skeleton.FlipX = dir.x < 0;
        }

        // Reached only with a non-null, live target, because the zhuiji check above falls back to
        // idle otherwise.
        if (PlayerState == PlayerState.zhuiji)
        {
            if (target.position.x - position.x < 0)
            {
                dir = Vector2.left;
            }
            else
            {
                dir = Vector2.right;
            }
            LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("one_way") | 1 << LayerMask.NameToLayer("Interaction");
            // The chaser steps only when the floor probe finds ground, so while airborne it makes
            // no move call this tick.
            if (Physics2D.Raycast(_transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 0.2f, layer))
            {
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }

            // Facing follows the side the target is on, not the value of dir.
            _skeletonAnimation.skeleton.FlipX = target.position.x - position.x < 0;
        }

        if (PlayerState == PlayerState.atk)
        {
           
            // Aims the skill along the unit vector toward the target. This is reached only on the
            // tick atk was entered, with the target still alive.
            Vector2 targetDir = (target.position - position).normalized;
            playSkill(_attribute.Config.skill[0], targetDir);
        }
    }
}
