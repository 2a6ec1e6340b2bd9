/*
 * Player stats panel driven by UIManager through the UIBase overrides. inifData turns each
 * attribute of the current player into a level from 1 to 10 and fills a grid of pooled-by-index
 * prop icons. Clicking an icon shows that prop's name and effect from the config table. The panel
 * plays camera animator triggers on open and close and offers buttons to return to the main scene
 * or switch to the settings panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDataUIMenuView : UIBase
{
    public Text hp;
    public Text mp;
    public Text atk;
    public Text speed;
    public Text atkspeed;
    public Text range;
    public Text buttle_speed;
    public Text luck;
    public GameObject Propimage;
    public Transform Content;

    /// <summary>
    /// 道具列表
    /// </summary>
    List<GameObject> propObjList = new List<GameObject>();
    /// <summary>
    /// 道具相关数据
    /// </summary>
    public Text propName;
    public Text propData;

    public Button quitMainScene;
    public void Start()
    {
        // The listener is added in Start, which Unity runs once per component, so the button gets
        // a single handler.
        quitMainScene.onClick.AddListener(() => { quitMainScenedown(); });
    }
    /// <summary>
    /// 返回主菜单
    /// </summary>
    public void quitMainScenedown()
    {
        // Battle and prop data are cleared before the scene load so the main scene starts fresh.
        BattleManagers.Instance.clearData();
        PropManager.Instance.clearData();
        GameTool.loadScene("main");
    }
    public void imageDown(int id)
    {
        // The id comes from the clicked icon's object name and indexes _PropsConfigs directly.
        propName.text = GameManager.Instance.config._PropsConfigs[id].name;
        propData.text = GameManager.Instance.config._PropsConfigs[id].effect;
    }
    public override void inifData()
    {
        // Each stat is scaled and clamped to 1..10; hp 35 gives 35/10 = 3, and hp 5 gives 0, which
        // is raised to 1.
        int level = Mathf.Clamp(BattleManagers.Instance.player._attribute.Config.hp / 10, 1, 10);
        hp.text = "红心" + level.ToString();
        level = Mathf.Clamp(BattleManagers.Instance.player._attribute.Config.mp / 10, 1, 10);
        mp.text = "能量" + level.ToString();
        level = Mathf.Clamp(BattleManagers.Instance.player._attribute.Config.atk / 10, 1, 10);
        atk.text = "攻击" + level.ToString();
        level = Mathf.Clamp((int)BattleManagers.Instance.player._attribute.Config.speed, 1, 10);
        speed.text = "移速" + level.ToString();

        // Attack cooldown maps inversely: cd 0.55 gives (0.55-0.50)/0.05 = 1, shorter cooldowns
        // give higher levels, and cd 0.05 or less gives 11 or more, capped at 10.
        var num = BattleManagers.Instance.player._attribute.Config.cd - 0.05f;
        level = Mathf.Clamp((int)((0.55f - num) / 0.05f), 1, 10);

        atkspeed.text = "攻速" + level.ToString();
        level = Mathf.Clamp(BattleManagers.Instance.player._attribute.Config.atk_distance / 2, 1, 10);
        range.text = "射程" + level.ToString();
        // The cast to int happens before the division, so bullet_speed 20.7 becomes 20 and then
        // level 5.
        level = Mathf.Clamp((int)BattleManagers.Instance.player._attribute.Config.bullet_speed / 4, 1, 10);
        buttle_speed.text = "弹速" + level.ToString();
        level = Mathf.Clamp(BattleManagers.Instance.player._attribute.Config.luck / 10, 1, 10);
        luck.text = "幸运" + level.ToString();
        // Existing icon objects are reused in order and new ones are created only when the prop
        // count grows; entries past the current count are left as they are.
        int index = 0;
        foreach (PropConfig prop in BattleManagers.Instance._playerAttribute.PropList.Values)
        {
            if (propObjList.Count > index)
            {
                propObjList[index].transform.Find("Image").GetComponent<Image>().sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop.url);
                propObjList[index].SetActive(true);
                propObjList[index].transform.Find("Image").GetComponent<Image>().SetNativeSize();
            }
            else
            {
                var itemcon = UnityEngine.Object.Instantiate(Propimage);
                itemcon.transform.SetParent(Content);
                itemcon.transform.localScale = Vector3.one;
                // The prop id is stored in the object name so the click handler can parse it back
                // later.
                itemcon.name = prop.id.ToString();
                propObjList.Add(itemcon);
                propObjList[index].SetActive(true);
                propObjList[index].transform.Find("Image").GetComponent<Image>().sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop.url);
                propObjList[index].transform.Find("Image").GetComponent<Image>().SetNativeSize();
                // The listener is attached only when the icon is created and reads the object's
                // name at click time.
                itemcon.GetComponent<Button>().onClick.AddListener(() => { imageDown(int.Parse(itemcon.name)); });
            }
            index++;
        }
        GameTool.ContentSizeY(propObjList.Count, 5, Content.gameObject);
        // The camera animator's isplay trigger pairs with the isend trigger fired in quitUI.
        Camera.main.GetComponent<Animator>().SetTrigger("isplay");
    }
    public override void quitUI()
    {
        Camera.main.GetComponent<Animator>().SetTrigger("isend");
    }
    public void quit()
    {
        UIManager.Instance.quitUI("playerdata");
    }
    public void GameSet()
    {
        // Closes this panel (which un-pauses) first, so the settings window's pause holds.
        UIManager.Instance.quitUI("playerdata");
        GameSetingUIMenuView.Instance.gameObject.SetActive(true);
    }
}
