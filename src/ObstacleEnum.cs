/// <summary>
/// 障碍物类型
/// </summary>
public enum ObstacleEnum
{
    stone,
    Interaction
}
