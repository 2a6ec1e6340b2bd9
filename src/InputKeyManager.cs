using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 键盘输入，全局搜索输入
/// </summary>
public class InputKeyManager : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        
    }
}
