/*
 * Runs a ground enemy that patrols ledges and walls, chases a visible player, and casts its first
 * configured skill once a short ray toward the target hits an IDAgent collider. Each tick settles
 * PlayerState in order (sighting, zhuiji checks, atk checks) and then moves or attacks according
 * to the final state. While chasing it stops moving horizontally when level with the target,
 * within 0.5 units on x. The dir and target fields persist across ticks.
 */
using UnityEngine;

public class enemy_10004 : EnemyMenuView
{
    Vector2 dir = new Vector2(1, 0);

    Role target;
    public override void InitializeData()
    {
        _rigidbody2D=_transform.GetComponent<Rigidbody2D>();
    }

    public override void FixedUpdateData(float dt)
    {
        // An enemy in atk does nothing for the rest of the tick. The later atk handling only runs
        // on the tick that switches into atk.
        if (PlayerState == PlayerState.atk)
        {
            return;
        }

        if (PlayerState == PlayerState.idle || PlayerState == PlayerState.move)
        {
            if (_Controller.isGrounded)
            {//判断视野
                // Candidates are limited to Player-layer colliders inside the sight circle, and
                // are only searched while grounded in idle or move.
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
                            // The mask is reused for a ray from here to the candidate, as long as
                            // their distance. Only Default or Interaction colliders block it, and
                            // the first candidate with a clear view becomes target.
                            layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction");

                            Vector2 direction = filter_Role.position- this.position;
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
            if (target != null&&target._isAlive)
            {
                // Leaving the sight radius drops to idle. Inside it, a ray of atk_distance length
                // decides: a miss keeps zhuiji, a hit on an IDAgent collider gives atk, and any
                // other hit gives idle.
                if (Vector2.Distance(position,target.position) < _attribute.Config.sight)
                {
                    LayerMask layer = 1 << LayerMask.NameToLayer("Player")| 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction");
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
                    Debug.Log("怪物脱离视线");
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
            // Guards the final skill cast, which dereferences target.
            if (target == null || !target._isAlive)
            {
                PlayerState = PlayerState.idle;
            }
        }

        if (PlayerState == PlayerState.idle || PlayerState == PlayerState.move)
        {
            if (_Controller.isGrounded)
            {
                // Short probe from 0.1 above the transform, 0.2 units down, including one_way
                // floors. Missing floor flips dir, and a wall within 1 unit ahead flips it again.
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
                // Horizontal only, at the configured speed in the direction of dir.x. For example,
                // speed 4 heading left gives (-4,0).
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }
            else
            {
                // Airborne patrol keeps moving along dir without probing for ledges or walls.
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }
            // Mirrors the skeleton while heading left.
            _skeletonAnimation.skeleton.FlipX = dir.x < 0;
        }

        if (PlayerState == PlayerState.zhuiji)
        {
            // Target is non-null and alive here, because the zhuiji check above falls back to idle
            // otherwise.
            if (target.position.x - position.x < 0)
            {
                dir = Vector2.left;
            }
            else
            {
                dir = Vector2.right;
            }

            // Dead zone. With the target at x 3.2 and this enemy at 3.0 the gap is 0.2, so dir.x
            // becomes 0: the enemy stands still while still playing run.
            if (Mathf.Abs(target.position.x-position.x) < 0.5f)
            {
                dir.x = 0;
            }
          

            LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("one_way") | 1 << LayerMask.NameToLayer("Interaction");
            // The chaser moves only when the floor probe finds ground beneath it.
            if (Physics2D.Raycast(_transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 0.2f, layer))
            {
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }
                // Facing is taken from the target's side, so it stays correct even when dir.x was
                // zeroed.
                _skeletonAnimation.skeleton.FlipX = target.position.x - position.x < 0;
        }

        if (PlayerState == PlayerState.atk)
        {
            // Unit vector toward the target, passed as the skill direction on the tick atk is
            // entered.
            Vector2 targetDir = (target.position - position).normalized;
            playSkill(_attribute.Config.skill[0], targetDir);
        }
    }
}
