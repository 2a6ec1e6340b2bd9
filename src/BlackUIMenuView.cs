/*
 * A MonoBehaviour whose Start and Update hooks are both empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
public class BlackUIMenuView : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
