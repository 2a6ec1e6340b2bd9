/// <summary>
/// SkillData skill_type: 0 is a role's basic attack, whose cooldown, bullet speed and range come from
/// the role itself; any other skill takes them from its own config.
/// </summary>
public enum SkillType
{
    Hero,
    skill
}
