/*
 * Floating number for a health change. initialize prints the absolute amount, scales and colours
 * it by a code, and starts one of two coroutines that restart themselves. Each frame they move and
 * fade the number, and once time passes 1 they return the number to the pool. Codes 0 to 2 fly
 * along a gravity arc toward the position plus offset, and code 3 rises straight up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HpMenuView : MonoBehaviour
{
    [SerializeField]
    private Text hptxt;
    public int speed = 2;
    public float Gravity = -50;
    private Vector3 moveSpeed;
    private float dTime;
    private Vector3 initialDirection = Vector3.zero;
    private Vector3 gravitySpeed = Vector3.zero;

    private float time;
    public void initialize(float hp, Vector3 offset, int color)
    {
        // The cast truncates and negatives are flipped, so -12.7 prints 12.
        int amount = (int)hp;
        if (amount < 0)
        {
            amount = amount * -1;
        }
        // Larger amounts draw larger: 20 gives a scale of 1 + 20*0.05 = 2.
        hptxt.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1+(amount*0.05f), 1 + (amount * 0.05f),1);
        hptxt.text = amount.ToString();
        // Codes outside 0 to 3 keep the text's current colour and take the arc path.
        if (color == 0)
        {
            hptxt.color = Color.white;
        }
        if (color == 1)
        {
            hptxt.color = new Color32(180, 5, 0, 255);
        }
        if (color == 2)
        {
            hptxt.color = Color.blue;
        }
        if (color == 3)
        {
            hptxt.color = Color.green;
            StartCoroutine(run2());
            return;
        }
        // Replaces the serialized Gravity with -10 for the arc.
        Gravity = -10;
        Vector3 target =transform.position+ offset;
        dTime = Vector3.Distance(transform.position, target) / speed;
        // This is the ballistic launch velocity that reaches the target after dTime: vy = dy/dTime
        // - 0.5*Gravity*dTime. An offset of (0,2,0) at speed 2 gives dTime 1 and vy = 2 + 5 = 7,
        // so y = 7t - 5t² equals 2 at t = 1.
        moveSpeed = new Vector3((target.x - transform.position.x) / dTime, (target.y - transform.position.y) / dTime - 0.5f * Gravity * dTime, (target.z - transform.position.z) / dTime);
        StartCoroutine(end());
    }
    public IEnumerator end()
    {
        // time advances here and again on the next line, two frame times per frame, so starting
        // from 0 it passes 1 after about half a second.
        gravitySpeed.y =Gravity * (time += Time.deltaTime);
        time += Time.deltaTime;
        transform.position += (moveSpeed + gravitySpeed) * Time.deltaTime;
        // This fades the CanvasGroup on the root object, while run2 fades the one on the text.
        transform.GetComponent<CanvasGroup>().alpha -= Time.deltaTime;
        yield return null;
        if (time > 1)
        {
            PoolBeManager.Instance.unSpawn(gameObject);
        }
        else
        {
            StartCoroutine(end());
        }
    }
    public IEnumerator run2()
    {
        // Rises one unit per second and advances time once per frame, so starting from 0 it ends
        // after about a second.
        transform.position += Vector3.up*Time.deltaTime;
        time += Time.deltaTime;
        hptxt.GetComponent<CanvasGroup>().alpha -= Time.deltaTime;
        yield return null;
        if (time > 1)
        {
            PoolBeManager.Instance.unSpawn(gameObject);
        }
        else
        {
            StartCoroutine(run2());
        }
    }
}
