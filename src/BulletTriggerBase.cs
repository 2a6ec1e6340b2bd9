using System;
using UnityEngine;

/// <summary>
/// Hands a bullet's or fixture's contacts to the skill that owns it, with the bullet's transform.
/// </summary>
public class BulletTriggerBase : MonoBehaviour
{
    public Action<Collision2D, Transform> ControllerCollider;
    public Action<Collision2D, Transform> ControllerStayCollider;
    public Action<Collision2D, Transform> ControllerQuitCollider;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (ControllerCollider != null)
        {
            ControllerCollider(collision, transform);
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (ControllerStayCollider != null)
        {
            ControllerStayCollider(collision, transform);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (ControllerQuitCollider != null)
        {
            ControllerQuitCollider(collision, transform);
        }
    }
}
