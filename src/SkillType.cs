/// <summary>
/// SkillData skill_type: 0 is the basic attack; a Hero skill takes its cooldown from the role's cd.
/// </summary>
public enum SkillType
{
    atk,
    skill,
    Hero
}
