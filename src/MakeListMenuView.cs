/*
 * Crafting-list panel spawned once from the pool under UICanvas/UInode; quit only hides it, so the
 * cached instance is reused when it is shown again.
 */
using UnityEngine;

public class MakeListMenuView : MonoBehaviour
{
    private static MakeListMenuView _instance;
    public static MakeListMenuView Instance
    {
        get
        {
            if (_instance == null)
                _instance = PoolBeManager.Instance.spawnObj("Prefab/UI", "MakeListUI", GameObject.Find("UICanvas/UInode").transform, Vector3.one, Vector3.zero).gameObject.GetComponent<MakeListMenuView>();
            return _instance;
        }
    }

    public void quit()
    {
        this.gameObject.SetActive(false);
    }
}
