/// <summary>
/// 玩家状态
/// </summary>
public enum PlayerState
{
    normal,
    idle,
    move,
    atk,
    sprint,
    zhuiji,
    nextRoom,
    die,
    end
}
