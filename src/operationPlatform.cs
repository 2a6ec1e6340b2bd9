/// <summary>
/// 运行平台
/// </summary>
public enum operationPlatform
{
    isLocal
}
