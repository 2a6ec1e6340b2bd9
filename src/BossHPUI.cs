/*
 * Sizes a boss health bar: updatehp sets the width of the bar image to the share of remaining
 * health times a fixed full width, and keeps the height fixed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/*
 *BOSS血条
 */
public class BossHPUI : MonoBehaviour
{
    /// <summary>
    /// Full-health size of the bar; x is the width at hp == hpmax and y is the fixed height.
    /// </summary>
    private Vector2 size=new Vector2(500,30);
    public GameObject di;
    public GameObject hpImg;

    public void updatehp(int hp, int hpmax)
    {
        // Zero or negative hp collapses the bar to zero width, so it never gets a negative size.
        if (hp <= 0)
        {
            hpImg.GetComponent<RectTransform>().sizeDelta = new Vector2(0, size.y);
        }
        else
        {
            // The float cast avoids integer division, which would give 0 for any hp below hpmax;
            // hp 250 of hpmax 1000 gives 250/1000*500 = 125.
            float width = (float)hp / hpmax * size.x;
            hpImg.GetComponent<RectTransform>().sizeDelta = new Vector2(width, size.y);
        }
    }

    private IEnumerator updateHPimage(float x,float oldx)
    {
        hpImg.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Lerp(x, oldx, 2), size.y);
        yield return 0;
        if (Mathf.Abs(hpImg.GetComponent<RectTransform>().sizeDelta.x - x) > 0.1f)
        {
            StartCoroutine(updateHPimage(x, oldx));
        }
        else
        {
            hpImg.GetComponent<RectTransform>().sizeDelta = new Vector2(x, size.y);
        }
    }

}
