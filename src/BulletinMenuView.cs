/*
 * Shows a popup panel with an item's name, effect text and picture. The Instance getter creates
 * the panel lazily from the pool under the battle UI and keeps it hidden. Either inifData overload
 * fills the panel and shows it, and inifDataEnd hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletinMenuView : MonoBehaviour
{ 
    //单例每次都要判断
    private static BulletinMenuView _instance;
    /// <summary>
    /// On first access this spawns the BulletinDataObj prefab under the battle UI's transform,
    /// caches its component and hides it. It returns null while no battle UI exists, so callers
    /// must check the result.
    /// </summary>
    public static BulletinMenuView Instance
    {
        get
        {
            if (_instance == null)
            {
                if (BattleUIMenuView.Instance != null)
                {
                  var panel  = PoolBeManager.Instance.spawnObj("Prefab/UI", "BulletinDataObj", BattleUIMenuView.Instance.transform, Vector3.one, Vector3.zero);
                    _instance = panel.gameObject.GetComponent<BulletinMenuView>();
                    panel.gameObject.SetActive(false);
                }
                else
                {
                    return null;
                }
            }
            return _instance;
        }
    }
    public Text _name;
    public Text _data;
    public Transform GoodsImg;
    private Transform propObj;
    public void Start()
    {
        if (_instance != null)
        {
            _instance = GetComponent<BulletinMenuView>();
        }
        else
        {
            PoolBeManager.Instance.unSpawn(transform);
        }
      
    }
    /// <summary>
    /// Fills the name and effect text from the config and loads the sprite from the prop image
    /// folder joined with config.url.
    /// </summary>
    public void inifData(PropConfig config,float time=3)
    {
        print("inifData");
        if (propObj!=null)
        {
            PoolBeManager.Instance.unSpawn(propObj);
        }
        gameObject.SetActive(true);
        _name.text = config.name;
        _data.text = config.effect;
        GoodsImg.GetComponent<Image>().sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + config.url);

        // SetNativeSize runs after the new sprite is assigned, so pictures of different sizes are
        // not drawn in the previous sprite's rect.
        GoodsImg.GetComponent<Image>().SetNativeSize();
    }
    /// <summary>
    /// Same display as the config overload, but it takes a complete image path and the texts
    /// directly.
    /// </summary>
    public void inifData(string imageURL,string name, string effect)
    {
        print("inifData");
        if (propObj != null)
        {
            PoolBeManager.Instance.unSpawn(propObj);
        }
        gameObject.SetActive(true);
        _name.text = name;
        _data.text = effect;
        GoodsImg.GetComponent<Image>().sprite = PoolBeManager.Instance.loadImage(imageURL);

        GoodsImg.GetComponent<Image>().SetNativeSize();
    }
    /// <summary>
    /// Only hides the panel; the cached instance stays, so the next inifData call reuses it.
    /// </summary>
    public void inifDataEnd()
    {
        gameObject.SetActive(false);
    }

}
