/*
 * Holds callbacks that other code assigns and that its public methods invoke only when set; aniEnd
 * also destroys this GameObject through PoolBeManager.unSpawn after running endAction.
 */
using UnityEngine;

/// <summary>
/// 动画结束检测
/// </summary>
public class AnimatorEnd : MonoBehaviour
{
    public System.Action Act;
    public System.Action aniAction;
    public System.Action<int> aniAction2;//包含人物id
    public System.Action endAction;
    //播放动画结束
    public void animatorEnd()
    {
        if (aniAction != null)
        {
            aniAction();
        }
    }
    //动画功能执行1
    public void playAction()
    {
        if (Act != null)
        {
            Act();
            // Cleared after the call so each assignment of Act runs at most once.
            Act = null;
        }
    }

    //播放动画结束2
    public void animatorEnd2(int num)
    {
        if (aniAction2 != null)
        {
            aniAction2(num);
        }
    }

    //播放动画结束
    public void aniEnd()
    {
        if (endAction != null)
        {
            endAction();
        }
        PoolBeManager.Instance.unSpawn(gameObject);
    }
}
