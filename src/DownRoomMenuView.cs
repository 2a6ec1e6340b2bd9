/*
 * Stocks two pedestals in the down room with random props and sells them. Start calls randomGoods,
 * which takes two props for RoomEnum.down and then calls updateShopData. updateShopData draws each
 * pedestal's sprite and price and renames the pedestal "shop1", "shop2", or "shop" when it is
 * empty. shopGoods matches its argument against those names, charges through DownRoomShopProp,
 * grants the prop, clears the slot and redraws. Purchases depend on those names, so every change
 * to prop1 or prop2 must be followed by updateShopData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DownRoomMenuView : MonoBehaviour
{
    /// <summary>
    /// Only indices 0 and 1 are read, and each entry needs a shopObj component.
    /// </summary>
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
        // The list is read at 0 and 1, so it must hold at least two entries; a null entry is drawn
        // as an empty pedestal.
        List<PropConfig> list = PropManager.Instance.randomProps(2, RoomEnum.down);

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
            // Integer division sets the shown price, so money 95 gives 9. When hpmax is 0 or less,
            // the number is tripled (27) and drawn with 2 as inif's second argument instead of 1.
            int price = prop1.money / 10;
            taizi[0].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop1.url);
            if (BattleManagers.Instance.player._attribute.Config.hpmax <= 0)
            {
                taizi[0].GetComponent<shopObj>().numImg.inif(price * 3,2);
                taizi[0].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
                taizi[0].name = "shop1";
            }
            else
            {
                taizi[0].GetComponent<shopObj>().numImg.inif(price, 1);
                taizi[0].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
                taizi[0].name = "shop1";
            }
        }
        else
        {
            // An empty pedestal loses its sprite and price and is named "shop", which matches
            // neither branch in shopGoods.
            taizi[0].GetComponent<shopObj>().Img.sprite = null;
            taizi[0].GetComponent<shopObj>().numImg.gameObject.SetActive(false);
            taizi[0].name = "shop";
        }
        if (prop2 != null)
        {
            int price = prop2.money / 10;
            taizi[1].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop2.url);
            if (BattleManagers.Instance.player._attribute.Config.hpmax <= 0)
            {
                taizi[1].GetComponent<shopObj>().numImg.inif(price * 3, 2);
            }
            else
            {
                taizi[1].GetComponent<shopObj>().numImg.inif(price, 1);
            }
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
        if (name == "shop1" && prop1 != null)
        {
            //价格
            print("prop1.money" + prop1.money);
            // The full prop1.money is passed on here, not the money/10 figure drawn on the
            // pedestal.
            BattleManagers.Instance.DownRoomShopProp(prop1.money);
            PropManager.Instance.addProp(prop1.id, true);
            // prop1 is cleared before the redraw renames the pedestal "shop", so a repeated
            // "shop1" call matches nothing.
            prop1 = null;
            updateShopData();
        }
        // This is a plain if rather than else if, but a name can equal only one of the two
        // strings, so at most one branch runs.
        if (name == "shop2" && prop2 != null)
        {
            //价格
            print("prop1.money" + prop2.money);
            BattleManagers.Instance.DownRoomShopProp(prop2.money);

            PropManager.Instance.addProp(prop2.id, true);

                prop2 = null;
                updateShopData();



        }
    }
}
