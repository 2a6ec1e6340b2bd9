/*
 * Version info panel spawned once from the pool under UICanvas/UInode; quit only hides it, so the
 * cached instance is shown again on the next access.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class VersionsUIMenuView : MonoBehaviour
{
    private static VersionsUIMenuView _instance;
    public static VersionsUIMenuView Instance
    {
        get
        {
            if (_instance == null)
                _instance = PoolBeManager.Instance.spawnObj("Prefab/UI", "VersionsUI", GameObject.Find("UICanvas/UInode").transform, Vector3.one, Vector3.zero).gameObject.GetComponent<VersionsUIMenuView>();
            return _instance;
        }
    }
    public void quit()
    {
        gameObject.SetActive(false);
    }
}
