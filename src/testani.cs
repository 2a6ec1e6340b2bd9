/*
 * While the left mouse button is held, turns a vector 90° counterclockwise each frame and draws it
 * from the origin.
 */
using UnityEngine;

public class testani : MonoBehaviour
{
    private Vector2 vect = new Vector2(1, 1);

    private void Start()
    {
    }

    public void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Cycles (1,1) to (-1,1) to (-1,-1) to (1,-1) and back.
            vect = Quaternion.AngleAxis(90, new Vector3(0, 0, 1)) * vect;
            Debug.Log(vect);
            Debug.DrawLine(Vector3.zero, vect,Color.black);
        }
    }
}
