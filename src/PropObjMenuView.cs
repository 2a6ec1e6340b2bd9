/*
 * On Start, resolves the config of a placed prop. It rolls one at random when propid is 0 and
 * otherwise looks the prop up by id. It then flattens z to 0 and shows the prop's sprite.
 */
using UnityEngine;

public class PropObjMenuView : MonoBehaviour
{
    public int propid;
    [SerializeField]
    private SpriteRenderer propObj;
    public void Start()
    {
        PropConfig prop = null;
        // propid 0 means random. The roll uses the room type of the first map grid entry, or the
        // normal room type when no level manager exists, and the chosen id is written back to
        // propid.
        if (propid==0)
        {
            PropConfig randomProp = new PropConfig();
            if (LevelManager.Instance != null)
            {
                randomProp = PropManager.Instance.randomProps(1, LevelManager.Instance.map.GridData[0].roomType)[0];
            }
            else
            {
                randomProp = PropManager.Instance.randomProps(1, RoomEnum.normal)[0];
            }
          
            prop = randomProp;
            propid = prop.id;
        }
        else
        {
            prop = GameManager.Instance.config.GetPropData(propid);
        }

        // Forcing z to 0 keeps the sprite on the 2D plane whatever its spawn depth.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        if (prop != null)
        {
            transform.position = new Vector2(transform.position.x, transform.position.y);
            propObj.sprite = PoolBeManager.Instance.loadImage(GameManager.Instance.PropObjURL + "/" + prop.url);
        }
    }

}
