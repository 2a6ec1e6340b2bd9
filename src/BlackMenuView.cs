/*
 * Plays screen-fade animations and hands the callbacks to an AnimatorEnd component that sits
 * beside the Animator.
 */
using System;
using UnityEngine;

public class BlackMenuView : MonoBehaviour
{
    static BlackMenuView _instance;
    [SerializeField] Animator ani;
    [SerializeField]
    private AnimatorEnd animatorEnd;
    /// <summary>
    /// Set in Awake, so it is null until a BlackMenuView has woken.
    /// </summary>
    public static BlackMenuView Instance => _instance;

    public void Awake()
    {
        _instance = this.GetComponent<BlackMenuView>();
    }

    /// <summary>
    /// Stores callbacks in both Act and aniAction. The other two methods overwrite only aniAction
    /// and leave Act as the last playBlack set it.
    /// </summary>
    public void playBlack(Action blackAction, Action blackActionEnd)
    {
        ani.SetTrigger("black1");
        animatorEnd.Act = blackAction;
        animatorEnd.aniAction = blackActionEnd;
    }

    public void playBlackstart(Action blackAction)
    {
        ani.SetTrigger("black2");
        animatorEnd.aniAction = blackAction;
    }

    public void playBlackend(Action blackAction)
    {
        ani.SetTrigger("black3");
        animatorEnd.aniAction = blackAction;
    }
}
