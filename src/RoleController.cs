/*
 * Each addRole call creates an empty child at this object's origin, gives it a RoleTriggerMenuView
 * and calls init, names it after its index in roleTriggerList, puts it on the isTriggerEnemy
 * layer, and records it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleController : MonoBehaviour
{
    [SerializeField] private List<GameObject> roleTriggerList = new List<GameObject>();

    public void addRole()
    {
        GameObject go = new GameObject();
        go.transform.SetParent(this.transform);
        go.transform.localPosition = Vector3.zero;
        go.AddComponent<RoleTriggerMenuView>();
        // AddComponent also adds the BoxCollider2D and Rigidbody2D that RoleTriggerMenuView
        // requires, which init then configures.
        go.GetComponent<RoleTriggerMenuView>().init();
        go.name = "trigger" + roleTriggerList.Count;
        go.layer = LayerMask.NameToLayer("isTriggerEnemy");
        roleTriggerList.Add(go);
    }
}
