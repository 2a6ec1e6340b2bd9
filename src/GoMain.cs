/*
 * Button handler that starts an async load of the scene named main.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoMain : MonoBehaviour
{
    public void GoMianScene()
    {
        SceneManager.LoadSceneAsync("main");
    }
}
