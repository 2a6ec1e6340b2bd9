/*
 * Looks up the object named BGCamera in Start and keeps it in sceneCamera; GameObject.Find returns
 * null when no active object has that name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SceneMenuView : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> imageList = new List<GameObject >();
    GameObject sceneCamera;
    void Start()
    {
      sceneCamera = GameObject.Find("BGCamera");
    }

    // Update is called once per frame
    public void Update()
    {
        
    }
}
