/*
 * Role and enemy stats deserialized from the RoleData and EnemyData tables.
 */
using System.Collections.Generic;

public class EnemyConfig
{
    public int id;
    public string url;
    public string name;
    public int hp;
    public int hpmax;
    public int mp;
    public int mpmax;
    public int atk;
    public int jump;
    public int sight;//视野范围
    public float speed;
    public int roletype;
    public List<int> skill = new List<int>();
    /// <summary>
    /// Initializers like this stay in effect when a JSON entry omits the key.
    /// </summary>
    public float cd = 1f;
    public int atk_distance = 1; //攻击距离
    public float bullet_speed = 4.0f; //子弹速度
    public int luck = 40;
    
    /// <summary>
    /// Memberwise copy: value fields are independent, but the skill list stays shared with the
    /// stored entry.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
