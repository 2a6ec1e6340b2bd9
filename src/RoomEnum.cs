/// <summary>
/// 房间类型; MapData roomType and the minimap sprite names use these numbers.
/// </summary>
public enum RoomEnum
{
    none,
    start,
    normal,
    end,
    box,
    shop,
    goods,
    hide,
    black,
    up,
    down,
    run,
    challenge,
    rest,
    arena
}
