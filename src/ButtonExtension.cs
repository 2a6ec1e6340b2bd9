/*
 * Turns pointer down and up on a UI element into UnityEvents and exposes the hold state.
 * onButtonDown fires once on press, onPress fires every frame while held, and onButtonUP fires
 * once on release. The down event data is kept so that other components, such as the joystick
 * scripts, can read the pointer position while isPress is true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonExtension : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public UnityEvent onPress;
    public UnityEvent onButtonDown;
    public UnityEvent onButtonUP;
    private bool isdown;
    public bool isPress;
    public float downTime;
    /// <summary>
    /// Set on pointer down and cleared to null on pointer up; readers must check for null before
    /// using its position.
    /// </summary>
    public PointerEventData _eventData;
    public void OnPointerDown(PointerEventData eventData)
    {
        _eventData = eventData;
        isdown = true;
        isPress = true;
        if (onButtonDown != null)
        {
            onButtonDown.Invoke();
        }
    }
    public void Update()
    {
        if (isdown == true)
        {
            // Accumulates seconds of the current hold, for example 0.5 after half a second at any
            // frame rate; release resets it to 0.
            downTime =downTime+ Time.deltaTime;
            if (onPress != null)
            {
                onPress.Invoke();
            }
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isdown = false;
        downTime = 0;
        _eventData = null;
        isPress = false;
        if (onButtonUP != null)
        {
            onButtonUP.Invoke();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }
    //单击
    public void OnPointerClick(PointerEventData eventData)
    {
      
    }


}
