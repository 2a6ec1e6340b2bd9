/// <summary>
/// 房间状态: no_open until the player first enters.
/// </summary>
public enum RoomStart
{
    no_open,
    open,
    closed,
    old,
    safe_room
}
