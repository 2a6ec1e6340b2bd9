/*
 * Registers this transform as an enemy with BattleManagers under id, and createEnemy forwards to
 * updateEnemy.
 */
using UnityEngine;

public class TagManager : MonoBehaviour
{
    public int id = 0;

    public void inifEnemy()
    {
        if (id != 0)
        {
            BattleManagers.Instance.addEnemyObj(transform, id);
        }
        else
        {
            // When id is 0, it comes from the first five characters of the object name, so a name
            // such as "10001(Clone)" gives 10001; shorter or non-numeric names throw.
            id = int.Parse(this.name.Substring(0, 5));
            BattleManagers.Instance.addEnemyObj(transform, id);
        }
    }

    public void createEnemy()
    {
        BattleManagers.Instance.updateEnemy();
    }
}
