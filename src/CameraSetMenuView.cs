/*
 * Applies two saved display settings to scene components: "ispost" toggles the object v, and
 * "shake" toggles the Cinemachine impulse listener.
 */
using Cinemachine;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class CameraSetMenuView : MonoBehaviour
{
    private Camera mainCamera;
    [SerializeField]private GameObject v;
    [SerializeField]private CinemachineImpulseListener cin;

    void Start()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        // Both setters are public, so other code can call them again after the saved flags change.
        setPost();
        setShake();
    }

    public void setPost()
    {
        // A missing key counts as off, so a save without "ispost" leaves v inactive.
        if (PlayerSaveManager.Instance.GameData["ispost"] != null && PlayerSaveManager.Instance.GameData["ispost"].Value<bool>())
        {
            v.SetActive(true);
        }
        else
        {
            v.SetActive(false);
        }
    }
    
    public void setShake()
    {
        Debug.Log(PlayerSaveManager.Instance.GameData["shake"]);
        // As with setPost, a missing "shake" key disables the listener, so impulses no longer move
        // this camera.
        if (PlayerSaveManager.Instance.GameData["shake"] != null && PlayerSaveManager.Instance.GameData["shake"].Value<bool>())
        {
            cin.enabled = true;
        }
        else
        {
            cin.enabled = false;
        }
    }
}
