/*
 * Sells two up-room props paid with maximum MP. Start takes two props for RoomEnum.up, and
 * updateShopData shows money/10 with 3 as inif's second argument. It names the pedestals shop1 and
 * shop2, or "shop" when empty. shopGoods checks mpmax, lowers it through PlayerMPUP, grants the
 * prop, clears the slot and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UPRoomMenuView : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> taizi = new List<GameObject>();
    /// <summary>
    /// 商品对象
    /// </summary>
    private PropConfig prop1;
    private PropConfig prop2;


    // Start is called before the first frame update
    void Start()
    {
        randomGoods();
    }

    /// <summary>
    /// 随机出商品
    /// </summary>
    private void randomGoods()
    {
        List<PropConfig> list = PropManager.Instance.randomProps(2, RoomEnum.up);
       
        prop1 = list[0];
        prop2 = list[1];

        updateShopData();
    }
    /// <summary>
    /// 通过脚本实例化数据
    /// </summary>
    private void updateShopData()
    {
        if (prop1 != null)
        {
            // Integer division sets the shown cost, so money 50 shows 5.
            int price = prop1.money / 10;
            taizi[0].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop1.url);
            taizi[0].GetComponent<shopObj>().numImg.inif(price, 3);
            taizi[0].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
            taizi[0].name = "shop1";
        }
        else
        {
            taizi[0].GetComponent<shopObj>().Img.sprite = null;
            taizi[0].GetComponent<shopObj>().numImg.gameObject.SetActive(false);
            taizi[0].name = "shop";
        }
        if (prop2 != null)
        {
            int price = prop2.money / 10;

            taizi[1].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop2.url);
            taizi[1].GetComponent<shopObj>().numImg.inif(price, 3);
            taizi[1].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
            taizi[1].name = "shop2";
        }
        else
        {
            taizi[1].GetComponent<shopObj>().Img.sprite = null;
            taizi[1].GetComponent<shopObj>().numImg.gameObject.SetActive(false);
            taizi[1].name = "shop";
        }
    }

    /// <summary>
    /// 购买物品
    /// </summary>
    /// <param name="name"></param>
    public void shopGoods(string name)
    {
        // The check compares mpmax with the full money, but the charge is money/10. So money 50
        // needs mpmax of at least 50 and then calls PlayerMPUP(-5). A request that fails shows no
        // message.
        if (name == "shop1" && prop1 != null && BattleManagers.Instance.player._attribute.Config.mpmax >= prop1.money)
        {
            BattleManagers.Instance.PlayerMPUP(-prop1.money /10);

            PropManager.Instance.addProp(prop1.id, true);
            prop1 = null;
            updateShopData();

        }
        else if (name == "shop2" && prop2 != null && BattleManagers.Instance.player._attribute.Config.mpmax >= prop2.money)
        {
            BattleManagers.Instance.PlayerMPUP(-prop2.money / 10);
            PropManager.Instance.addProp(prop2.id, true);
            prop2 = null;
            updateShopData();
        }
        
    }
}
