/*
 * Counts bullet hits and, from the third, runs boom once: it turns on light, and when that
 * object's AnimatorEnd callback fires, it plays skill 10015 here for the player side and returns
 * this transform to PoolBeManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaoPaoMenuView : MonoBehaviour
{
    private bool isboom = false;

    [SerializeField] private GameObject light;

    private int hitsLeft = 3;

    public void bulletAtk()
    {
        hitsLeft--;
        if (hitsLeft <= 0)
        {
            boom();
        }
    }

    public void boom()
    {
        if (isboom)
        {
            return;
        }

        // Set before the callback is registered, so hits after the third don't register it again.
        isboom = true;
        light.GetComponent<AnimatorEnd>().aniAction = () =>
        {
            BattleManagers.Instance.PlaySkill(10015, this.transform.position, Vector2.zero, null, RoleSide.player);
            PoolBeManager.Instance.unSpawn(this.transform);
        };
        light.SetActive(true);
    }
}
