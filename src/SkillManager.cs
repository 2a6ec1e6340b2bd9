/*
 * Applies item effects to the player in battle. makeOneProp sends props of type 11 to work_drum,
 * which maps ids 10201 to 10218 to one-step stat changes. makeSkill turns an id into a method name
 * such as prop1005 and calls that method through reflection. Most prop methods do one of three
 * things: call a stat method on the BattleManagers singleton, raise a flag on the player for other
 * code to read, or edit the JObject nodes of the player's skill shooters 10001 and 10007 in place.
 * Apart from the cached Type, nothing is stored here, so the effects live on the player, its
 * shooters and the manager.
 */
using System;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// 技能管理器
/// </summary>
public class SkillManager
{
    /// <summary>
    /// Assigned on each makeSkill call before it is used; it holds the Type whose public methods
    /// are searched for the propNNNN handlers.
    /// </summary>
    private Type t;
    
    public void makeOneProp(int id, int proptype)
    {   
        

        Debug.Log(proptype);
        // Only type 11 has a handler; any other proptype is logged and has no effect.
        if (proptype == 11)
        {
            work_drum(id);
            return;
        }
        
        
    }

    public void work_drum(int id)
    {
       
        

        //白色气泡鼓
        if (id == 10201)
        {
            // Range with int bounds excludes the upper bound, so 0..7 picks one of the eight stat
            // raises below with equal chance; for example, 3 raises speed by 1.
            int random = UnityEngine.Random.Range(0, 8);
            switch (random)
            {
                case  0 :
                    BattleManagers.Instance.PlayerHPUP(1);
                    break;
                case  1 :
                    BattleManagers.Instance.PlayerMPUP(1);
                    break;
                case  2 :
                    BattleManagers.Instance.PlayerAtkUP(1);
                    break;
                case  3 :
                    BattleManagers.Instance.PlayerSpeedUP(1);
                    break;
                case  4 :
                    BattleManagers.Instance.PlayerCDUP(1);
                    break;
                case  5 :
                    BattleManagers.Instance.PlayerAtk_distanceUP(1);
                    break;
                case  6 :
                    BattleManagers.Instance.PlayerBullet_speedUP(1);
                    break;
                case  7 :
                    BattleManagers.Instance.PlayerLuckUP(1);
                    break;
            }
            

        }
        
        if (id == 10202)
        {
            
            BattleManagers.Instance.PlayerHPUP(1);
        }

        if (id == 10203)
        {
            BattleManagers.Instance.PlayerMPUP(1);
        }

        if (id == 10204)
        {
            BattleManagers.Instance.PlayerAtkUP(1);
        }
        if (id == 10205)
        {
            BattleManagers.Instance.PlayerSpeedUP(1);
        }
        if (id == 10206)
        {
            BattleManagers.Instance.PlayerCDUP(1);
        }
        if (id == 10207)
        {
            BattleManagers.Instance.PlayerAtk_distanceUP(1);
        }
        if (id == 10208)
        {
            BattleManagers.Instance.PlayerBullet_speedUP(1);
        }
        if (id == 10209)
        {
            BattleManagers.Instance.PlayerLuckUP(1);
        }
        // Sign used for ids 10210 to 10218: +1 once prop1040 has set the player's flag, otherwise
        // -1. It is computed for every id but read only by the branches below; for example,
        // without the flag, id 10214 lowers speed by one step.
        int buff = BattleManagers.Instance.player.prop1040 ? 1 : -1;
        if (id == 10210)
        {
            // The same eight-way pick as for 10201, but the step is buff, so this drum can lower a
            // random stat.
            int random = UnityEngine.Random.Range(0, 8);
            switch (random)
            {
                case  0 :
                    BattleManagers.Instance.PlayerHPUP(buff);
                    break;
                case  1 :
                    BattleManagers.Instance.PlayerMPUP(buff);
                    break;
                case  2 :
                    BattleManagers.Instance.PlayerAtkUP(buff);
                    break;
                case  3 :
                    BattleManagers.Instance.PlayerSpeedUP(buff);
                    break;
                case  4 :
                    BattleManagers.Instance.PlayerCDUP(buff);
                    break;
                case  5 :
                    BattleManagers.Instance.PlayerAtk_distanceUP(buff);
                    break;
                case  6 :
                    BattleManagers.Instance.PlayerBullet_speedUP(buff);
                    break;
                case  7 :
                    BattleManagers.Instance.PlayerLuckUP(buff);
                    break;
            }
            

        }
        
        if (id == 10211)
        {
            
            BattleManagers.Instance.PlayerHPUP(buff);
        }

        if (id == 10212)
        {
            BattleManagers.Instance.PlayerMPUP(buff);
        }

        if (id == 10213)
        {
            BattleManagers.Instance.PlayerAtkUP(buff);
        }
        if (id == 10214)
        {
            BattleManagers.Instance.PlayerSpeedUP(buff);
        }
        if (id == 10215)
        {
            BattleManagers.Instance.PlayerCDUP(buff);
        }
        if (id == 10216)
        {
            BattleManagers.Instance.PlayerAtk_distanceUP(buff);
        }
        if (id == 10217)
        {
            BattleManagers.Instance.PlayerBullet_speedUP(buff);
        }
        if (id == 10218)
        {
            BattleManagers.Instance.PlayerLuckUP(buff);
        }
    }
    
    /// <summary>
    /// buff技能, 玩家主动生效或者宠物被动生效(都有释放的特效)
    /// </summary>
    /// <param name="id"></param>
    public void makeSkill(int id)
    {  
        //释放buff技能 buff技能:主动 ：会朝向鼠标范围释放 宠物被动：会朝向主角范围释放
        string skillName = "prop" + id.ToString();
        // The lookup by simple name resolves because the class sits in the global namespace.
        // GetMethod only finds public methods, so the handlers below must stay public and
        // parameterless; for an id without a matching method GetMethod returns null and the Invoke
        // call throws.
        t = Type.GetType("SkillManager");
        t.GetMethod(skillName).Invoke(this,null);
    }

    public void prop1000()
    {
        Debug.Log("初始衬衣");
    }
    
    public void prop1001()
    {
        Debug.Log("技能变更1001");
        //将粒子碰撞处理修改为反弹
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
        // Node 0 of stage 0 of shooter 10001 is edited in place, so SkillSpells built later from
        // that stage see the key. JObject.Add throws when the key already exists, which is why the
        // null check switches to assignment.
        if (skillCfg["prop1001"] == null)
        {
            skillCfg.Add("prop1001", true);
        }
        else
        {
            skillCfg["prop1001"] = true;
        }

        

    }
    public void prop1002()
    {
        
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
        // Both the hit type and the prop flag use the add-or-assign pattern, so applying this prop
        // again leaves the same values.
        if (skillCfg["bullet_hit_type"] == null)
        {
            skillCfg.Add("bullet_hit_type", 1);
        }
        else
        {
            skillCfg["bullet_hit_type"] = 1;
        }
        
        //将粒子重力穿透
        if (skillCfg["prop1002"] == null)
        {
            skillCfg.Add("prop1002", true);
        }
        else
        {
            skillCfg["prop1002"] = true;
        }
      
    }
    public void prop1003()
    {
       Debug.Log("子弹触碰到地形会进行一次折射");
        
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
        if (skillCfg["prop1003"] == null)
        {
            skillCfg.Add("prop1003", true);
        }
        else
        {
            skillCfg["prop1003"] = true;
        }
        // Besides the flag, this prop calls PlayerCDUP with 2, where most other props pass 1.
        BattleManagers.Instance.PlayerCDUP(2);
    }
    public void prop1004()
    {
        //粒子消失动画中自带爆炸特效的预制体
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
      
        if (skillCfg["prop1004"] == null)
        {
            skillCfg.Add("prop1004", true);
        }
        else
        {
            skillCfg["prop1004"] = true;
        }
       
    }
    
    public void prop1005()
    {
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
        // The check here is written the other way round from the other props, but the result is
        // the same: the node's bullet_control_url ends up as bullet_prop_1005 either way.
        if (skillCfg["bullet_control_url"] != null)
        {
            skillCfg["bullet_control_url"] = "bullet_prop_1005";
        }
        else
        {
            skillCfg.Add("bullet_control_url", "bullet_prop_1005");
        }

        //更改为回力子弹 
        
    }

    public void prop1006()
    {   
        
        
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
      
        if (skillCfg["prop1006"] == null)
        {
            skillCfg.Add("prop1006", true);
        }
        else
        {
            skillCfg["prop1006"] = true;
        }

        BattleManagers.Instance.PlayerAtk_distanceUP(1);
    }

    public void prop1007()
    {
        //使玩家的多段跳次数达到2
        BattleManagers.Instance.PlayerMPUP(1);
        // The value is assigned, not added, so taking this prop again leaves it at 1.
        BattleManagers.Instance.player.initJumpnum = 1;
    }

    public void prop1008()
    {
        //生命值增加并且攻击力增加
        BattleManagers.Instance.PlayerHPUP(1);
        BattleManagers.Instance.PlayerAtkUP(1);
    }
    //生命值增加并且速度增加
    public void prop1009()
    {   
        BattleManagers.Instance.PlayerHPUP(1);
        BattleManagers.Instance.PlayerSpeedUP(1);
    }
    public void prop1010()
    {
        //幸运上升并且开启关联宠物效果
        BattleManagers.Instance.PlayerLuckUP(1);
        // Attaches pet config 1002 to the player by its globalID; prop1023, prop1025 and prop1039
        // do the same with 1005, 1003 and 1004.
        BattleManagers.Instance.addPat(BattleManagers.Instance.player._idAgent.globalID, 1002);
    }
    public void prop1011()
    {
        BattleManagers.Instance.player.prop1011 = true;
    }
    public void prop1012()
    {   
        BattleManagers.Instance.player.prop1012 = true;
    }

    public void prop1013()
    {
        BattleManagers.Instance.player.prop1013 = true;
    }

    public void prop1014()
    {
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
        JObject newCfg = new JObject();
        // The new node's id is the stage size before the Add, which equals the index the node will
        // take; for example, a stage of 2 nodes gets a node with id 2 at index 2.
        newCfg.Add("id", BattleManagers.Instance.player._skillShooters[10001].skillNodes[0].Count);
        // elementOrder 1 marks a node that continues a stage rather than opening one, the same
        // rule InitSkill uses when grouping. InitSkill clears skillNodes and rebuilds it from
        // config, so a later InitSkill on this shooter would drop this node.
        newCfg.Add("elementOrder", 1);
        newCfg.Add("elementtype", 5);//子弹
        
        newCfg.Add("time", 3);
        newCfg.Add("cd", 0.5);
        newCfg.Add("hp", 5);
        //第一个有才有第二个
        BattleManagers.Instance.player._skillShooters[10001].skillNodes[0].Add(newCfg);
        
        BattleManagers.Instance.player.prop1014 = true;
    }

    public void prop1015()
    {
        BattleManagers.Instance.player.prop1015 = true;
    }

    public void prop1016()
    {
        BattleManagers.Instance.player.prop1016 = true;
    }

    public void prop1017()
    {
        BattleManagers.Instance.player.prop1017 = true;
    }

    public void prop1018()
    {
        BattleManagers.Instance.PlayerLuckUP(1);
        BattleManagers.Instance.player.prop1018 = true;
    }
    public void prop1019()
    {
        BattleManagers.Instance.PlayerHPUP(1);
        BattleManagers.Instance.PlayerAtk_distanceUP(1);
        BattleManagers.Instance.PlayerBullet_speedUP(1);
        BattleManagers.Instance.PlayerCDUP(1);
    }
    public void prop1020()
    {
        // Sets the same player flag as prop1011.
        BattleManagers.Instance.player.prop1011 = true;
    }

    public void prop1021()
    {
        BattleManagers.Instance.player.prop1021 = true;
    }

    public void prop1022()
    {
        BattleManagers.Instance.PlayerLuckUP(3);
    }

    public void prop1023()
    {
        BattleManagers.Instance.addPat(BattleManagers.Instance.player._idAgent.globalID, 1005);
        BattleManagers.Instance.player.prop1023 = true;
    }

    public void prop1024()
    {
        BattleManagers.Instance.Money(99);
    }

    public void prop1025()
    {
        BattleManagers.Instance.addPat(BattleManagers.Instance.player._idAgent.globalID, 1003);
    }

    public void prop1026()
    {   
        // Max HP is set to 10 before hp(-10) runs, and the UI refresh runs last, after the counter
        // is set to 9.
        BattleManagers.Instance.player._attribute.Config.hpmax = 10;
        BattleManagers.Instance.hp(-10);
        BattleManagers.Instance.player.prop1026 = 9;
        BattleUIMenuView.Instance.updateResurgenceNum();
    }

    public void prop1027()
    {
        BattleManagers.Instance.player.prop1027 = true;
        // The flag is set first, so it is already true when prop1027s runs; prop1028 follows the
        // same order.
        BattleManagers.Instance.player.prop1027s();
    }

    public void prop1028()
    {
        BattleManagers.Instance.player.prop1028 = true;
         BattleManagers.Instance.player.prop1028s();
    }

    public void prop1029()
    {
        BattleManagers.Instance.player.prop1029 = true;
    }
    public void prop1030()
    {   
        // Subtracts 0.2 on each axis per application; for example, scale 1 becomes 0.8, then 0.6
        // after a second call.
        BattleManagers.Instance.player._transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
        BattleManagers.Instance.PlayerAtk_distanceUP(1);
        BattleManagers.Instance.PlayerSpeedUP(1);
        BattleManagers.Instance.PlayerCDUP(1);
    }
    
    public void prop1031()
    {
        //将直接攻击改为范围攻击
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][1];
        // The node read here is index 1 of stage 0, so that stage must hold at least two nodes or
        // the indexer throws. skill_t and range are both set to 1 with add-or-assign.
        if (skillCfg["skill_t"] == null)
        {
            skillCfg.Add("skill_t", 1);
        }
        else
        {
            skillCfg["skill_t"] = 1;
        }

        if (skillCfg["range"] == null)
        {
            skillCfg.Add("range", 1);
        }
        else
        {
            skillCfg["range"] = 1;
        }
        //速度增加 伤害范围增加 一半概率闪现 更改攻击动画
        BattleManagers.Instance.player.prop1031 = true;
    }

    public void prop1032()
    {
        //一定概率不受重力影响
        JObject skillCfg = BattleManagers.Instance.player._skillShooters[10001].skillNodes[0][0];
        
        //将粒子重力穿透
        if (skillCfg["prop1032"] == null)
        {
            skillCfg.Add("prop1032", true);
        }
        else
        {
            skillCfg["prop1032"] = true;
        }
        
    }

    public void prop1033()//无法闪现， 受伤一半伤害
    {
        BattleManagers.Instance.player.prop1033 = true;
    }

    public void prop1034()
    {
        BattleManagers.Instance.player.prop1034 = true;
    }

    public void prop1035()
    {
        BattleManagers.Instance.player.prop1035 = true;
    }

    public void prop1036()
    {
        //炸弹技能增加
        BattleManagers.Instance.boom(99);
    }

    public void prop1037()
    {
        // Calls boom with 5, appends a node without an id to stage 0 of shooter 10007, then calls
        // updateSkill on each pet in _PatList. prop1038 differs only in using elementtype 4.
        BattleManagers.Instance.boom(5);
        JObject skillCfg = new JObject();
              
        skillCfg.Add("elementOrder", 1);
        skillCfg.Add("elementtype", 5);
        
        skillCfg.Add("time", 3);
        skillCfg.Add("cd", 1);
        skillCfg.Add("hp", 10);
        BattleManagers.Instance.player._skillShooters[10007].skillNodes[0].Add(skillCfg);
        Debug.Log(BattleManagers.Instance.player._skillShooters[10007].skillNodes[0].Count);
        foreach (PatMenuView pat in BattleManagers.Instance._PatList.Values)
        {
            pat.updateSkill();
        }
    }

    public void prop1038()
    {
        BattleManagers.Instance.boom(5);
        JObject skillCfg = new JObject();
        
        skillCfg.Add("elementOrder", 1);
        skillCfg.Add("elementtype", 4);
        
        skillCfg.Add("time", 3);
        skillCfg.Add("cd", 1);
        skillCfg.Add("hp", 10);
        BattleManagers.Instance.player._skillShooters[10007].skillNodes[0].Add(skillCfg);
        Debug.Log(BattleManagers.Instance.player._skillShooters[10007].skillNodes[0].Count);
        foreach (PatMenuView pat in BattleManagers.Instance._PatList.Values)
        {
            pat.updateSkill();
        }

        
         
    }

    public void prop1039()
    {
        BattleManagers.Instance.addPat(BattleManagers.Instance.player._idAgent.globalID, 1004);
    }

    public void prop1040()
    {
        // This flag makes work_drum's buff +1, which turns drums 10210 to 10218 from lowering
        // stats into raising them.
        BattleManagers.Instance.player.prop1040 = true;
    }

    public void prop1041()
    {
        BattleManagers.Instance.PlayerHPUP(1);
    }

    public void prop1042()
    {
        // Incremented rather than set, so each application stacks.
        BattleManagers.Instance.player.prop1042++;
    }

    public void prop1043()
    {   
        Debug.Log("prop1043");
        BattleManagers.Instance.player.prop1043 = true;
    }
}
