/*
 * Holds one public UI Text reference, dataTXT, and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class InformationMenuView : MonoBehaviour
{
    public Text dataTXT;
}
