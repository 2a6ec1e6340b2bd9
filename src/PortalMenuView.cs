/*
 * Opening the portal sets isPortal on every grid entry of the current level map, then shows the
 * light and particle objects and starts the particles.
 */
using UnityEngine;

public class PortalMenuView : MonoBehaviour
{
    [SerializeField]
    private GameObject light;
    [SerializeField]
    private GameObject lizi;
    public void openPortal()
    {
        for (int i = 0; i < LevelManager.Instance.map.GridData.Count; i++)
        {
            LevelManager.Instance.map.GridData[i].isPortal = true;
        }
        light.SetActive(true);
        lizi.SetActive(true);
        lizi.GetComponent<ParticleSystem>().Play();
    }
}
