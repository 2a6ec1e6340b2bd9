/*
 * Holds three serialized integers per object: time, num, and roleID, which defaults to 10005.
 */
using UnityEngine;

public class RoleObjBaseMenuView : MonoBehaviour
{
    [SerializeField] public int time;
    [SerializeField] public int num;
    [SerializeField] public int roleID = 10005;
}
