/// <summary>
/// 语言
/// </summary>
public enum language
{
    chinese
}
