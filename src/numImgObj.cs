using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A price: the number and the icon of what it is paid in (0 coins, 1 red hearts, 2 blue hearts,
/// 3 energy).
/// </summary>
public class numImgObj : MonoBehaviour
{
    public Text num;
    public SpriteRenderer icon;

    public void inif(int value, int type)
    {
        num.text = value.ToString();
        icon.sprite = Resources.Load<Sprite>("Image/price/" + type);
    }
}
