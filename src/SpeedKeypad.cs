/*
 * On-screen joystick. Each frame, while either button is pressed, it converts the pointer to world
 * space and measures the pointer's distance from the pad centre. Past the dead zone it sets tagpos
 * from GameTool.Calculate_Direction and places the finger knob along that direction, clamped to
 * maxRange. Otherwise, or with no press, it recentres the knob and zeroes tagpos and keyLength,
 * which are the outputs other scripts read.
 */
using UnityEngine;
using UnityEngine.Events;
/*
 * 手指摇杆逻辑脚本
 */

public class SpeedKeypad : MonoBehaviour
{
    public GameObject Keypad;
    public GameObject finger;
    /// <summary>
    /// minRange is the dead-zone radius and maxRange is the farthest the knob travels, both in
    /// world units.
    /// </summary>
    [SerializeField]
    private float minRange=0.5f;
    [SerializeField]
    private float maxRange=1;
    public Vector2 tagpos=Vector2.zero;
    [SerializeField]
    public ButtonExtension _butExtension;
    [SerializeField]
    public ButtonExtension _butExtension2;
    private Vector2 CamSize;
    [SerializeField]
    private KeypadEnum keypadEnum;
    private Vector2 nowFingerPos;
    private UnityAction<Vector2> keypadAction;
    public float keyLength;
    public void Start()
    {
        // Falls back to the ButtonExtension on this object; Update reads _butExtension without a
        // null check, so one must exist.
        if (_butExtension == null)
        {
            _butExtension = GetComponent<ButtonExtension>();
        }
        CamSize = new Vector2(Screen.width, Screen.height);
    }
    public void Update()
    {
        if (_butExtension.isPress)
        {
            Vector2 worldPosition = Camera.main.ScreenToWorldPoint(_butExtension._eventData.position);
            float hypotenuse = Vector2.Distance(worldPosition, Keypad.transform.position);
            // With minRange 0.5 and maxRange 1, a pointer 0.3 units away recentres the knob with
            // tagpos zero, and one 2.4 units away puts the knob 1 unit out along tagpos.
            if (hypotenuse > minRange)
            {
                hypotenuse = Mathf.Clamp(hypotenuse, 0, maxRange);
                tagpos = GameTool.Calculate_Direction(worldPosition - (Vector2)Keypad.transform.position,keypadEnum);
                // The knob sits at the clamped distance times tagpos, so keyLength is measured
                // from where the knob actually lands rather than taken from hypotenuse.
                finger.transform.position =(Vector2)Keypad.transform.position + (tagpos * hypotenuse);

                if (keypadAction != null)
                {
                    keypadAction.Invoke(tagpos);//执行摇杆的委托
                }
                keyLength = Vector2.Distance(finger.transform.position, Keypad.transform.position);
            }
            else
            {
                keyLength = 0;
                tagpos = Vector2.zero;
                finger.transform.position = Keypad.transform.position;
            }
        }
        else if( _butExtension2 !=null&& _butExtension2.isPress)
        {
            // The second button is read only when the first is not pressed, and it follows the
            // same steps.
            Vector2 worldPosition = Camera.main.ScreenToWorldPoint(_butExtension2._eventData.position);
            float hypotenuse = Vector2.Distance(worldPosition, Keypad.transform.position);
            if (hypotenuse > minRange)
            {
                hypotenuse = Mathf.Clamp(hypotenuse, 0, maxRange);
                tagpos = GameTool.Calculate_Direction(worldPosition - (Vector2)Keypad.transform.position,keypadEnum);
                finger.transform.position = (Vector2)Keypad.transform.position + (tagpos * hypotenuse);

                if (keypadAction != null)
                {
                    keypadAction.Invoke(tagpos);//执行摇杆的委托
                }
                keyLength = Vector2.Distance(finger.transform.position, Keypad.transform.position);
            }
            else
            {
                keyLength = 0;
                tagpos = Vector2.zero;
                finger.transform.position = Keypad.transform.position;
            }
        }
        else
        {
            // With neither button pressed, the knob returns to the centre and the output is zeroed
            // every frame.
            keyLength = 0;
            tagpos = Vector2.zero;
            finger.transform.position = Keypad.transform.position;
        }
    }
}
