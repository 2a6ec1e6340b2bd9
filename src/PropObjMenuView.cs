using UnityEngine;

public class PropObjMenuView : MonoBehaviour
{
    public int propid;
    [SerializeField]
    private SpriteRenderer propObj;
    public void Start()
    {
        PropConfig pro = null;
        // A propid of 0 means pick a random prop for the current room type, or normal room outside
        // a level.
        if (propid==0)
        {
            PropConfig GridConfig = new PropConfig();
            if (LevelManager.Instance != null)
            {
                GridConfig = PropManager.Instance.randomProps(1, LevelManager.Instance.map.GridData[0].roomType)[0];
            }
            else
            {
                GridConfig = PropManager.Instance.randomProps(1, RoomEnum.normal)[0];
            }
          
            pro = GridConfig;
            propid = pro.id;
        }
        else
        {
            pro = GameManager.Instance.config.GetPropData(propid);
        }

        // Forces z to 0 so the sprite sits on the 2D plane regardless of spawn depth.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        if (pro != null)
        {
            transform.position = new Vector2(transform.position.x, transform.position.y);
            propObj.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + pro.url);
        }
    }

}
