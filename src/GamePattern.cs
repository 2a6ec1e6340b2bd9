/// <summary>
/// 游戏模式: the floors of the dungeon, or the endless arena.
/// </summary>
public enum GamePattern
{
    normal,
    endless
}
