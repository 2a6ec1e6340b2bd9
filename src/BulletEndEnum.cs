/// <summary>
/// SkillData bullet_end_type: what a bullet does when its stage ends.
/// </summary>
public enum BulletEndEnum
{
    next,
    stop
}
