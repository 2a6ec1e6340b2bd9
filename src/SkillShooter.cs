/*
 * Runs one skill as a sequence of stages and tracks its cooldown. InitSkill groups the configured
 * elements into stages. startSkill records the positions, computes the cooldown and fires the
 * first stage unless the skill is animation-driven, and each Shoot builds a SkillSpell for the
 * current stage and then advances. After the last stage, skillEnd clears isplay and runs the
 * one-shot end callback; from then on Update counts time toward _cd until CDComplete returns true.
 * InitSkill must run first, because startSkill and Shoot read _spellCfg.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// 技能配置
/// </summary>
public class SkillShooter
{
    private int rid;
    private int PlayerSkillNUM = 0;
    /// <summary>
    /// 技能实体
    /// </summary>
    public SkillCfg _spellCfg;



    //自身 target
    private Vector2 _tagerPos = Vector2.zero;
    private Vector2 _Pos = Vector2.zero;


    //技能是否现在有效
    private bool _cdStart = true;
    public SkillType skillType;
    private bool isplay = false;




    private float skilltime = 0;

    public float _cd;
    public float _elapsedCDTime;
    private int skillnode = 0;

    private List<SkillSpell> _spells = new List<SkillSpell>();

    private RoleAttribute attribute;
    //节点
    public List<List<JObject>> skillNodes = new List<List<JObject>>();
    private bool isAni = false;
    

    public Action skillEndAction;

    public int skillID
    {
        get
        {
            return _spellCfg.id;
        }
    }



    public void InitSkill(int roleid, int skillID)
    {
        rid = roleid;
        var skillCfg = GameManager.Instance.config.GetSkillSpell(skillID);
        _cdStart = false;
        _spellCfg = skillCfg;
        skillType = _spellCfg.skill_type;
        skillNodes.Clear();
        // An element with elementOrder 0 opens a new stage, and every other element, including one
        // without the key, joins the latest stage; for example, orders 0,1,1,0,1 give two stages
        // of three and two nodes.
        foreach (var item in _spellCfg.element_list)
        {
            if (item["elementOrder"] != null && item["elementOrder"].Value<int>() == 0)
            {

                //操作列表的列表
                var stage = new List<JObject>();
                stage.Add(item);
                skillNodes.Add(stage);
            }
            else
            {
                // If the first element does not open a stage, the index is -1 and the Add throws;
                // the error is logged with the skill id and rethrown.
                try
                {
                    //加入进去最后一个字典里面
                    skillNodes[skillNodes.Count - 1].Add(item);
                }
                catch (Exception)
                {
                    Debug.LogError("技能设置错误=id=" + _spellCfg.id);
                    //加入失败的话
                    throw;

                }

            }

        }

        isAni = skillCfg.isani;
        Debug.Log("isAni"+skillCfg.isani);
        skillnode = 0;

    }



    public void Shoot()
    {

        // Resolved lazily: if no role exists for rid, a default RoleAttribute is used; a pet id
        // uses the pet's attribute; otherwise the role's attribute is used.
        if (attribute == null)
        {
            if (BattleManagers.Instance.GetRole(rid) == null)
            {
                attribute = new RoleAttribute();
            }
            else
            {
                //获取已有宠物的实力化属性
                if (BattleManagers.Instance._PatList.ContainsKey(rid))
                {
                    attribute = BattleManagers.Instance._PatList[rid]._attribute;
                }

                else
                {
                    //获取角色宠物的实力化属性
                    attribute = BattleManagers.Instance.GetRole(rid)._attribute;

                }

            }
        }


        // Stops a Shoot issued after the last stage has run, or on a skill that has no stages.
        if (skillNodes.Count <= skillnode)
        {
            Debug.LogError("有剩余的动画节点" + (skillnode + 1));
            return;
        }
        //方便实时修改状态

        _spellCfg = GameManager.Instance.config.GetSkillSpell(_spellCfg.id);

        //技能生成

        var spell = new SkillSpell(rid, attribute, skillNodes[skillnode], _spellCfg, 0);



        spell.action(_Pos, _tagerPos);

        skillnode++;
        //如果节点数量不够 技能结束
        if (skillNodes.Count <= skillnode)
        {

            skillEnd();

        }

    }






    public void startSkill(Vector2 pos, RoleAttribute _attribute, Vector2 tagerPos)
    {
        this.attribute = _attribute;
        GameManager.Log("id" + _spellCfg.id + "--" + pos + "开始技能" + tagerPos);
        _Pos = pos;
        _tagerPos = tagerPos;
        skillnode = 0;
        _cdStart = true;
        if (skillType == SkillType.Hero)
        {

            Role hero = BattleManagers.Instance.GetRole(rid);
            // Hero skills take their cooldown from the role's attribute config and other skills
            // from the skill config; both are clamped to 0..100, and 0 means the skill is ready at
            // once.
            _cd = Mathf.Clamp(hero._attribute.Config.cd, 0, 100);
        }
        else
        {
            _cd = Mathf.Clamp(_spellCfg.cd, 0, 100);
        }



        if (_cd == 0)
        {
            _cdStart = false;
        }

        isplay = true;

        _elapsedCDTime = 0;

        PlayerSkillNUM = PlayerSkillNUM + 1;
        // Animation-driven skills leave the first Shoot to the caller; all others fire stage 0
        // immediately.
        if (!isAni)
        {
            Shoot();
        }

        
    }

    //crd修改
    public void updateCD()
    {
        // Restarts the cooldown with the current value but keeps _elapsedCDTime, so time already
        // counted still applies.
        _cdStart = true;
        if (skillType == SkillType.Hero)
        {

            Role hero = BattleManagers.Instance.GetRole(rid);
            _cd = Mathf.Clamp(hero._attribute.Config.cd, 0, 100);
        }
        else
        {
            _cd = Mathf.Clamp(_spellCfg.cd, 0, 100);
        }



        if (_cd == 0)
        {
            _cdStart = false;
        }
    }







    public void Update(float dt)
    {

        if (_cdStart)
        {

            // Time only accumulates after skillEnd clears isplay; for example, with _cd 2 and dt
            // 0.5, four updates after the skill ends are needed.
            if (!isplay)
            {
                _elapsedCDTime += dt;
            }

            if (_elapsedCDTime >= _cd)
            {
                _cdStart = false;
                _elapsedCDTime = 0;
            }

        }

    }

    public void skillEnd()
    {
        isplay = false;
        //如果技能被重启，就清空
        if (skillEndAction!=null)
        {
            // The callback is cleared before it runs, so it fires once per start and may set a new one.
            Action endAction = skillEndAction;
            skillEndAction = null;
            endAction.Invoke();
        }
        
    }



    public bool CDComplete()
    {
        return !_cdStart;
    }




}
