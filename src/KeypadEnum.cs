/// <summary>
/// How an on-screen stick reads its direction; every stick reads it freely.
/// </summary>
public enum KeypadEnum
{
    free
}
