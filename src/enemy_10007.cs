/*
 * Runs a hopping enemy that launches a new jump on every grounded tick. It moves horizontally
 * along dir while patrolling, or toward its target once one has been seen. Sighting runs on every
 * grounded tick and there is no attack state: harm comes only from contact, through
 * onControllerCollider wounding a live Player-layer role. The isOne_way flag is cleared only while
 * the enemy is more than 1 unit above a live target.
 */
using UnityEngine;

public class enemy_10007 : EnemyMenuView
{
    Vector2 dir = new Vector2(1, 0);

    Role target;

    bool isjump = false;


    public override void InitializeData()
    {
        // Overrides the configured jump value, which is used as the upward velocity of every hop
        // below.
        _attribute.Config.jump = 20;
    }

    public override void FixedUpdateData(float dt)
    {
        // Set at the start of every tick. The zhuiji branch switches to run only on the ticks when
        // it launches a hop.
        updateSpineAni("idle", true);

        if (_Controller.isGrounded)
        {//判断视野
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

            // The target field is never cleared in this class. Once a live target is found, this
            // check keeps zhuiji until the target dies.
            if (target == null || !target._isAlive)
            {
                PlayerState = PlayerState.idle;
            }
        }

        // Sampled before any move, so airborne ticks replace only the horizontal velocity and keep
        // the current vertical one.
        float velocity_Y = _Controller.velocity.y;

        if (PlayerState == PlayerState.idle)
        {
            if (_Controller.isGrounded)
            {
                LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction");
                // A 1-unit floor ray that excludes one_way. Missing floor reverses dir, and a wall
                // within 1 unit ahead reverses it again.
                if (!Physics2D.Raycast(_transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 1.0f, layer))
                {
                    dir *= -1;
                }
                RaycastHit2D hitInfo = Physics2D.Raycast(position, dir, 1.0f, layer);
                Debug.DrawRay(_transform.position + new Vector3(0, 1.0f), dir, Color.red);
                if (hitInfo)
                {
                    dir *= -1;
                }
                isjump = true;

                // Each grounded idle tick starts a new hop. For example, speed 2 heading left
                // gives velocity (-2,20) with the jump value set at initialization.
                _Controller.move(new Vector2(dir.x*_attribute.Config.speed, _attribute.Config.jump), dt);
            }
            else
            {
                _Controller.move(new Vector2(dir.x * _attribute.Config.speed, velocity_Y), dt);
            }
        }


        if (PlayerState == PlayerState.zhuiji)
        {
            if (_Controller.isGrounded && target!=null&&target._isAlive)
            {
                if (target.position.x - position.x < 0)
                {
                    dir = Vector2.left;
                }
                else
                {
                    dir = Vector2.right;
                }
               
                // The heading toward the target is chosen only at takeoff. In the air dir keeps
                // its value, so each hop holds its direction until landing.
                _Controller.move(new Vector2(dir.x * _attribute.Config.speed, _attribute.Config.jump), dt);
                updateSpineAni("run", true);
            }
            else
            {
                _Controller.move(new Vector2(dir.x * _attribute.Config.speed, velocity_Y), dt);
            }
        }

        if (target != null && target._isAlive)
        {
            // Example: at y 5 with the target at y 3.5, the gap of 1.5 exceeds 1 and this enemy is
            // above, so isOne_way is cleared. At y 4 the gap is 0.5, so it is set.
            if (Mathf.Abs(_transform.position.y - target._transform.position.y) > 1f && _transform.position.y > target._transform.position.y)
            {
                _Controller.isOne_way = false;
            }
            else
            {
                _Controller.isOne_way = true;
            }
        }
        else
        {

            _Controller.isOne_way = true;
        }


        // The skeleton is mirrored while heading right.
        _skeletonAnimation.skeleton.FlipX = dir.x > 0;
    }



    public override void onControllerCollider(Collision2D collision)
    {

        // Contact damage: applied only when this role is on the enemy side and touches a
        // Player-layer object whose IDAgent resolves to a live Role. It passes this enemy's atk
        // and position to Wound.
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
