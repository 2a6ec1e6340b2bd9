/*
 * Digital clock: every frame it shows the local time's hour, minute and second as six digit
 * sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class horologeObj : MonoBehaviour
{
    [SerializeField]
    private List<SpriteRenderer> imgList = new List<SpriteRenderer>();
    [SerializeField]
    private List<Sprite> timeSpr = new List<Sprite>();
    private void Update()
    {
        System.DateTime now = System.DateTime.Now;
        // Each value splits into tens and units that index timeSpr, so timeSpr needs the digits 0
        // to 9 in order; 14:07:35 gives 1, 4, 0, 7, 3, 5.
        imgList[0].sprite= timeSpr[now.Hour/10];
        imgList[1].sprite = timeSpr[now.Hour % 10];
        imgList[2].sprite = timeSpr[now.Minute/10];
        imgList[3].sprite = timeSpr[now.Minute%10];
        imgList[4].sprite = timeSpr[now.Second / 10];
        imgList[5].sprite = timeSpr[now.Second%10];
    }
}
