/*
 * Runs a gravity-free floating enemy that wanders in random directions until the player comes
 * within sight. It then homes on the player at twice its speed. Within 1 unit it casts skill 10015
 * at the player, marks itself die and calls EnemyEnd. Nothing in this class sets isfollow back to
 * false, so chasing continues even after the player leaves sight range.
 */
using UnityEngine;

public class enemy_10005 : EnemyMenuView
{
    bool isfollow;
    //移动的初始方向
    Vector2 dir = new Vector2(1, 1);

    /// <summary>
    /// Starts short, so the first random re-heading comes about 0.1 seconds into wandering.
    /// </summary>
    float turnTime =0.1f;

    public override void InitializeData()
    {
        _Controller.gravityScale = 0;
        _Controller.isOne_way = false;

        float x = Random.Range(-1,1);
        float y = Random.Range(-1, 1);

        dir = new Vector2(x,y).normalized;
    }

    public override void FixedUpdateData(float dt)
    {

        // After the self-destruct, every later tick returns here before any movement.
        if (PlayerState == PlayerState.die)
        {
            return;
        }

        if (Vector2.Distance(_transform.position, BattleManagers.Instance.player._transform.position) < _attribute.Config.sight)
        {
            isfollow = true;

            if (Vector2.Distance(_transform.position, BattleManagers.Instance.player._transform.position) < 1)
            {

                Vector2 atkDir = (BattleManagers.Instance.player.position - _transform.position).normalized;
                playSkill(10015, atkDir);

                PlayerState = PlayerState.die;
                EnemyEnd();
                return;
            }


        }

        if (!isfollow)
        {

            //随机移动
            turnTime -= dt;

            if (turnTime <= 0)
            {
                // Integer Random.Range excludes its upper bound, so the next turn comes after 2, 3
                // or 4 seconds, and each new component lies between -10 and 9.
                turnTime = Random.Range(2, 5);
                float x = Random.Range(-10, 10);
                float y = Random.Range(-10, 10);

                dir = new Vector2(x, y).normalized;

            }
            _Controller.move(dir * _attribute.Config.speed,dt);
            return;
        }

        Vector3 toPlayer = (BattleManagers.Instance.player.position- _transform.position).normalized;
        _Controller.move(toPlayer * _attribute.Config.speed*2,dt);

    }
}
