/*
 * Bounce plank: on a 2D collision with any object carrying IDAgent, it adds an upward force of 10
 * to that object's Rigidbody2D.
 */
using UnityEngine;

public class jumpPlank : MonoBehaviour
{

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<IDAgent>() != null)//判断这个物体是不是角色
        {
            print(collision.gameObject.GetComponent<IDAgent>());
            collision.gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.up*10f);
        }
    }
}
