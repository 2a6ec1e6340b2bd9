/*
 * Drives a gravity-free enemy that slides horizontally from a randomly chosen side. It casts its
 * first skill straight down on every physics tick and reverses whenever a 1-unit ray ahead hits a
 * Default or Interaction collider.
 */
using UnityEngine;

public class enemy_10003 : EnemyMenuView
{

    Vector2 dir = new Vector2(1, 0);
    public override void InitializeData()
    {
        _Controller.gravityScale = 0;
        _Controller.isOne_way = false;
        // The integer overload yields 0 or 1, so each start direction is equally likely.
        if (Random.Range(0,2) == 0)
        {
            dir = new Vector2(-1, 0);
        }
    }

    public override void FixedUpdateData(float dt)
    {
        playSkill(_attribute.Config.skill[0], Vector2.down);

        LayerMask layer = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Interaction");
       
        RaycastHit2D hitInfo = Physics2D.Raycast(_transform.position, dir, 1.0f, layer);

        if (hitInfo)
        {
            dir *= -1;
        }

        _Controller.move(dir * _attribute.Config.speed,dt);
    }

   
}
