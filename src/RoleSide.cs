/// <summary>
/// 阵营
/// </summary>
public enum RoleSide
{
    player,
    enemy,
    pet
}
