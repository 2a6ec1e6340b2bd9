/*
 * Holds the player's counters and prop collections. Clone is a memberwise, shallow copy, so the
 * clone shares PropList and OneProplist with its source; GetAttribute builds a fresh instance
 * carrying only gm.Name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAttribute
{
    public int money;//金币
    public int key;//钥匙
    public int bluehp;
    public int biackhp;
    public int boom = 1;
    public string name = "";
    public Dictionary<int, PropConfig> PropList = new Dictionary<int, PropConfig>();//玩家的道具列表
    public List<int> OneProplist = new List<int>();//一次性道具列表 通关清空
    public PlayerAttribute Clone()
    {
        return this.MemberwiseClone() as PlayerAttribute;
    }


    public static PlayerAttribute GetAttribute( GameManager gm)
    {
        PlayerAttribute playerAttribute = new PlayerAttribute();
        playerAttribute.name = gm.Name;
        return playerAttribute;
    }
}
