using UnityEngine;
/// <summary>
/// getUI calls inifData each time a window is shown; quitUI calls quitUI before hiding it.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
    /// <summary>
    /// 开始窗口
    /// </summary>
    public abstract void inifData();

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public abstract void quitUI();
}
