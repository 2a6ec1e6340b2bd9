/*
 * Skill entry from SkillData. GameConfig.GetSkillSpell hands out field copies with a separate
 * element_list, so the stored entry is not changed through them.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class SkillCfg
{
    public int id;
    public string name;
    public string animator_name; //动画名字
    public string desc;
    public SkillType skill_type;
    public int skill_release;
    public float cd;
    public int mp;
    public bool isani; //动画开关
    public List<JObject> element_list;
    public int affect_side;
    public int area_type;
    public float time;
    public int atknum;
    public float speed_time;
}
