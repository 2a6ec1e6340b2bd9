/*
 * init turns the required BoxCollider2D into a trigger and makes the Rigidbody2D kinematic.
 * addRole creates a child at the local origin, names it after x, stores x in its
 * RoleObjBaseMenuView.num, and records it in rolelist.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D))]
public class RoleTriggerMenuView : MonoBehaviour
{
    [SerializeField] public List<GameObject> rolelist = new List<GameObject>();

    [Header("当前批次"), SerializeField] private int x;

    public void init()
    {
        GetComponent<BoxCollider2D>().isTrigger = true;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
    }

    public void addRole()
    {
        GameObject go = new GameObject();
        go.transform.SetParent(this.transform);
        go.AddComponent<RoleObjBaseMenuView>();
        go.transform.localPosition = Vector3.zero;
        // x isn't changed here, so every child added while x keeps one value shares that name and
        // num.
        go.name = x.ToString();
        go.GetComponent<RoleObjBaseMenuView>().num = x;
        rolelist.Add(go);
    }
}
