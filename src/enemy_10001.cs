/*
 * On each fixed update, fires skill 10002 along the unit direction to the first role from gettag,
 * when that role is non-null and closer than the configured sight.
 */
using UnityEngine;

public class enemy_10001 : EnemyMenuView
{
    public override void InitializeData()
    {
    }

    public override void FixedUpdateData(float dt)
    {
        Role role = gettag()[0];
        if (role != null && Vector2.Distance(_transform.position, role._transform.position) < _attribute.Config.sight)
        {
            Vector2 dir = (role.position - _transform.position).normalized;
            playSkill(10002, dir);
        }
    }
}
