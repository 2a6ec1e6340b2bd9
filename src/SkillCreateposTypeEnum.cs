/// <summary>
/// SkillData skill_create_pos_type: where an emitter places its skill.
/// </summary>
public enum SkillCreateposTypeEnum
{
    enemy1,
    player1,
    enemy2,
    player2,
    all,
    fixedpos
}
