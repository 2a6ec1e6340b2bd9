/*
 * Each frame it logs the layer mask and casts two one-unit 2D rays against it: one leftward from
 * half a unit right of the object and one downward from half a unit above it.
 */
using UnityEngine;

public class testSkill : MonoBehaviour
{
    [SerializeField] private LayerMask layer;
    public void Update()
    {
        Vector3 origin = transform.position;
        print(layer.value);
        // RaycastHit2D converts to true only when a collider is hit; each hit draws its ray in
        // green for five seconds and logs a direction label.
        if (Physics2D.Raycast(origin + new Vector3(0.5f, 0), Vector2.left, 1, layer))
        {
            Debug.DrawLine(origin + new Vector3(0.5f, 0), origin + new Vector3(0.5f, 0) + Vector3.left, Color.green, 5);
            Debug.Log("左");
        }
        if (Physics2D.Raycast(origin + new Vector3(0, 0.5f), Vector2.down, 1, layer))
        {
            Debug.DrawLine(origin + new Vector3(0, 0.5f), origin + new Vector3(0, 0.5f) + Vector3.down, Color.green, 5);
            Debug.Log("下");
        }
    }
}
