/*
 * Runs a four-pedestal shop. Two goods from randomGoods go on pedestals 0 and 1, and two shop-room
 * props go on pedestals 2 and 3. updateShopData draws each pedestal with its price after the
 * prop1042 discount and names it shop1 to shop4, or "shop" when empty. shopGoods works out the
 * same discounted price for the named pedestal and checks the player's coins. On a sale it charges
 * with Money(-price), hands the item over, clears the slot and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuView : MonoBehaviour
{
    /// <summary>
    /// Four entries are needed at indices 0 to 3, each with a shopObj component.
    /// </summary>
    [SerializeField]
    private List<GameObject> taizi = new List<GameObject>();
    /// <summary>
    /// 商品对象
    /// </summary>
    private PropConfig goods1;
    private PropConfig goods2;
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
        // Both lists are read at 0 and 1, so each must hold two entries; a null entry shows as an
        // empty pedestal.
        List<PropConfig> goods = PropManager.Instance.randomGoods(2, false);

        goods1 = goods[0];
        goods2 = goods[1];
        List<PropConfig> props = PropManager.Instance.randomProps(2, RoomEnum.shop);

        prop1 = props[0];
        prop2 = props[1];

        updateShopData();
    }
    /// <summary>
    /// 通过脚本实例化数据
    /// </summary>
    private void updateShopData()
    {
        if (goods1 != null)
        {
            int price = goods1.money;
            // With prop1042 at 1, the price is halved by integer division, so 15 becomes 7. At 2
            // or more the item is free, and any other value keeps the full price. shopGoods
            // applies the same rule, so the shown price is the charged price.
            if (BattleManagers.Instance.player.prop1042 == 1)
            {
                price /= 2;
            }
            else if (BattleManagers.Instance.player.prop1042 >= 2)
            {
                price = 0;
            }
            taizi[0].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + goods1.url);
            // All four pedestals in this shop pass 0 as inif's second argument.
            taizi[0].GetComponent<shopObj>().numImg.inif(price, 0);
            taizi[0].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
            taizi[0].name = "shop1";
        }
        else
        {
            // The name "shop" matches no branch in shopGoods, so touching an empty pedestal only
            // shows the missing-coins message.
            taizi[0].GetComponent<shopObj>().Img.sprite = null;
            taizi[0].GetComponent<shopObj>().numImg.gameObject.SetActive(false);
            taizi[0].name = "shop";
        }
        if (goods2 != null)
        {
            int price = goods2.money;
            if (BattleManagers.Instance.player.prop1042 == 1)
            {
                price /= 2;
            }
            else if (BattleManagers.Instance.player.prop1042 >= 2)
{
                price = 0;
            }

            taizi[1].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + goods2.url);
            taizi[1].GetComponent<shopObj>().numImg.inif(price, 0);
            taizi[1].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
            taizi[1].name = "shop2";
        }
        else
        {
            taizi[1].GetComponent<shopObj>().Img.sprite = null;
            taizi[1].GetComponent<shopObj>().numImg.gameObject.SetActive(false);
            taizi[1].name = "shop";
        }
        if (prop1 != null)
        {
            // Props use the same discount and go on pedestals 2 and 3 as shop3 and shop4.
            int price = prop1.money;
            if (BattleManagers.Instance.player.prop1042 == 1)
            {
                price /= 2;
            }
            else if (BattleManagers.Instance.player.prop1042 >= 2)
            {
                price = 0;
            }
            taizi[2].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop1.url);
            taizi[2].GetComponent<shopObj>().numImg.inif(price, 0);
            taizi[2].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
            taizi[2].name = "shop3";
        }
        else
        {
            taizi[2].GetComponent<shopObj>().Img.sprite = null;
            taizi[2].GetComponent<shopObj>().numImg.gameObject.SetActive(false);
            taizi[2].name = "shop";
        }
        if (prop2 != null)
        {
            int price = prop2.money;
            if (BattleManagers.Instance.player.prop1042 == 1)
            {
                price /= 2;
            }
            else if (BattleManagers.Instance.player.prop1042 >= 2)
            {
                price = 0;
            }
            taizi[3].GetComponent<shopObj>().Img.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop2.url);
            taizi[3].GetComponent<shopObj>().numImg.inif(price, 0);
            taizi[3].GetComponent<shopObj>().numImg.gameObject.SetActive(true);
            taizi[3].name = "shop4";
        }
        else
        {
            taizi[3].GetComponent<shopObj>().Img.sprite = null;
            taizi[3].GetComponent<shopObj>().numImg.gameObject.SetActive(false);
            taizi[3].name = "shop";
        }
    }

    /// <summary>
    /// 购买物品
    /// </summary>
    /// <param name="name"></param>
    public void shopGoods(string name)
    {
        // price stays 0 when the name matches no stocked slot. No branch below then matches, and the
        // missing-coins message is shown.
        int price = 0;
        if (name == "shop1" && goods1 != null)
        {
            price = goods1.money;
        }
        if (name == "shop2" && goods2 != null)
        {
            price = goods2.money;
        }
        if (name == "shop3" && prop1 != null)
        {
            price = prop1.money;
        }
        if (name == "shop4" && prop2 != null)
        {
            price = prop2.money;
        }

        // This repeats the display discount so the charge matches the number on the pedestal.
        if (BattleManagers.Instance.player.prop1042 == 1)
        {
            price /= 2;
        }
        else if (BattleManagers.Instance.player.prop1042 >= 2)
        {
            price = 0;
        }

        // money ≥ price, so a free item (price = 0) can always be bought.
        if (name == "shop1" && goods1 != null && BattleManagers.Instance._playerAttribute.money >= price)
        {
            // Coins are taken before the item is handed over. Goods go through addGoods with the
            // whole config, while props go through addProp by id.
            BattleManagers.Instance.Money(-price);
            PropManager.Instance.addGoods(goods1);
            goods1 = null;
            updateShopData();
        }
        else if (name == "shop2" && goods2 != null && BattleManagers.Instance._playerAttribute.money >= price)
        {
            BattleManagers.Instance.Money(-price);
            PropManager.Instance.addGoods(goods2);
            goods2 = null;
            updateShopData();
        }
        else if (name == "shop3" && prop1 != null && BattleManagers.Instance._playerAttribute.money >= price)
        {
            BattleManagers.Instance.Money(-price);
            PropManager.Instance.addProp(prop1.id, true);
            prop1 = null;
            updateShopData();
        }
        else if (name == "shop4" && prop2 != null && BattleManagers.Instance._playerAttribute.money >= price)
        {
            BattleManagers.Instance.Money(-price);
            PropManager.Instance.addProp(prop2.id, true);
            prop2 = null;
            updateShopData();
        }
        else
        {
            
            // When this branch runs, the slot keeps its item and nothing is charged.
            BattleManagers.Instance.player.InformationData("缺少金币");
        }
    }
}
