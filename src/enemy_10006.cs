/*
 * Runs a ground enemy that patrols between ledges and walls, chases a player in clear view, and
 * casts its first configured skill when a short ray toward the target hits an IDAgent collider.
 * Each tick first decides PlayerState (sighting, zhuiji checks, atk checks) and then acts on the
 * result. A state changed earlier in the tick therefore governs movement in the same tick. While
 * patrolling in the air it does not move horizontally.
 */
using UnityEngine;

public class enemy_10006 : EnemyMenuView
{

    /// <summary>
    /// Patrol heading, starting to the right. Only its x component is used for movement.
    /// </summary>
    Vector2 dir = new Vector2(1, 0);

    /// <summary>
    /// Persisting chase target. It is checked for null and _isAlive before the chase and attack
    /// code reads it.
    /// </summary>
    Role target;

    public override void InitializeData()
    {
    }

    public override void FixedUpdateData(float dt)
    {
        // An enemy already in atk returns immediately. The atk checks below are only reached on
        // the tick atk is first set.
        if (PlayerState == PlayerState.atk)
        {
            return;
        }

        if (PlayerState == PlayerState.idle || PlayerState == PlayerState.move)
        {
            if (_Controller.isGrounded)
            {//判断视野
                // Only grounded idle or move enemies look for Player-layer colliders inside the
                // sight radius.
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
                            // Reuses layer as the blocking mask: a ray exactly as long as the
                            // distance to the candidate, where only Default or Interaction
                            // colliders count as obstacles. The first candidate with an unblocked
                            // ray becomes the target.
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
                // Beyond the sight radius the enemy gives up and returns to idle.
                if (Vector2.Distance(position, target.position) < _attribute.Config.sight)
                {
                    LayerMask layer = 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction");
                    Vector2 direction = target.position - position;
                    // The ray is atk_distance long. A miss keeps zhuiji, an IDAgent hit gives atk,
                    // and a hit on anything else gives idle.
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
            // Ensures the skill cast at the end never runs without a live target.
            if (target == null || !target._isAlive)
            {
                PlayerState = PlayerState.idle;
            }
        }



        if (PlayerState == PlayerState.idle || PlayerState == PlayerState.move)
        {
            if (_Controller.isGrounded)
            {
                LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("one_way") | 1 << LayerMask.NameToLayer("Interaction");
                // Floor check: a 0.2-unit ray down from 0.1 above the transform. No floor flips
                // dir, and a wall within 1 unit ahead flips it again.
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
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }
            else
            {
                // A zero vector, so an airborne patroller has no horizontal motion until it lands,
                // though run still plays.
                _Controller.move(new Vector2(0, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }
            // The skeleton is flipped while heading left.
            _skeletonAnimation.skeleton.FlipX = dir.x < 0;
        }

        if (PlayerState == PlayerState.zhuiji)
        {
            // Target is guaranteed live here, because the zhuiji check above switches to idle
            // otherwise.
            if (target.position.x - position.x < 0)
            {
                dir = Vector2.left;
            }
            else
            {
                dir = Vector2.right;
            }
            LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("one_way") | 1 << LayerMask.NameToLayer("Interaction");
            // Chase movement happens only while the floor probe finds ground.
            if (Physics2D.Raycast(_transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 0.2f, layer))
            {
                _Controller.move(new Vector2(dir.x, 0) * _attribute.Config.speed, dt);
                updateSpineAni("run", true);
            }

            // Faces the target's side regardless of dir.
            _skeletonAnimation.skeleton.FlipX = target.position.x - position.x < 0;
        }

        if (PlayerState == PlayerState.atk)
        {
            Vector2 targetDir = (target.position - position).normalized;
            // Casts the first configured skill along the normalized direction to the target.
            playSkill(_attribute.Config.skill[0], targetDir);
        }
    }
}
