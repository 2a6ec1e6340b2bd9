/*
 * Joystick helper driven by a ButtonExtension: StartSpeedKey moves the joystick object to the
 * touch point in world space, and EndSpeedKey zeroes the SpeedKeypad direction.
 */
using UnityEngine;

//摇杆和游戏操作的逻辑脚本
public class MoveKey : MonoBehaviour
{
    [SerializeField]
    private GameObject speedKey;
    [SerializeField]
    private ButtonExtension but;
    public void Start()
    {

    }
    Vector2 pos=Vector2.zero;
    //操作摇杆
    public void StartSpeedKey()
    {
        //摇杆数值操作
        if (but._eventData!=null)
        {
            // The enclosing null check matters because ButtonExtension clears _eventData on
            // release; the screen point converts through the main camera.
            Vector2 worldPosition = Camera.main.ScreenToWorldPoint(but._eventData.position);
            speedKey.transform.position =worldPosition;
        }
    }
    //结束摇杆
    public void EndSpeedKey()
    {
        speedKey.GetComponent<SpeedKeypad>().tagpos = Vector2.zero;
    }      
}
