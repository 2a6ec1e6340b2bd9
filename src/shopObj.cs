using UnityEngine;

/// <summary>
/// A shop pedestal: the goods' picture and its price.
/// </summary>
public class shopObj : MonoBehaviour
{
    public SpriteRenderer Img;
    public numImgObj numImg;
}
