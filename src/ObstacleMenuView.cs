/*
 * Breakable obstacle: each bullet hit on a stone counts num down, and the hit that reaches zero
 * shatters the stone and may drop one random item, based on the player's luck.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleMenuView : MonoBehaviour
{
    [SerializeField]
    public ObstacleEnum obstacleEnum = ObstacleEnum.stone;
    public int num= 5;
    public void bulletAtk(Vector2 dir)
    {
        Debug.Log("击中"+ num);
        if (obstacleEnum == ObstacleEnum.stone)
        {
            num--;
            // Only the hit that lands exactly on 0 calls broken; with num 5 that is the fifth hit,
            // and later hits go negative without breaking it again.
            if (num == 0)
            {
                broken(dir);
            }
        }
    }
    public void broken(Vector2 dir)
    {
        GetComponent<Explodable>().explode(dir);
        // A roll of 0..99 below luck drops an item, so luck 25 drops on 25 of 100 rolls.
        if (Random.Range(0,100)< BattleManagers.Instance.player._attribute.Config.luck)
        {
            List<PropConfig> goods = PropManager.Instance.randomGoods(1, true);
            for (int i = 0; i < goods.Count; i++)
            {
                PropManager.Instance.createGoods(goods[i], transform.position);
            }
        }
    }
}
