/*
 * Holds a role's id, side and enemy config. GetAttribute builds one straight from a config, and
 * Clone makes a shallow copy that shares that config.
 */
using UnityEngine;

public class RoleAttribute
{
    public int roleID;
    public RoleSide roleSide;
    public EnemyConfig Config = new EnemyConfig();

    public RoleAttribute Clone()
    {
        return this.MemberwiseClone() as RoleAttribute;
    }

    public static RoleAttribute GetAttribute(EnemyConfig cfg, RoleSide side)
    {
        return new RoleAttribute()
        {
            roleID = cfg.id,
            roleSide = side,
            Config = cfg,
        };
    }
}
