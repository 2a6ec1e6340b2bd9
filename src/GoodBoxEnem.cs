/// <summary>
/// 宝箱的开启代价
/// </summary>
public enum GoodBoxEnem
{
    none,
    pt,
    key,
    hp,
    mp,
    money,
    boom
}
