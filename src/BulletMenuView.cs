/*
 * Forwards skill ids to a subscriber and returns its own object to PoolBeManager when finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletMenuView : MonoBehaviour
{
    public List<GameObject> bulletObj = new List<GameObject>();
    public Action<int> skillAct;

    public void playskill(int skill)
    {
        // Does nothing when no handler is assigned.
        skillAct?.Invoke(skill);
    }

    public void end()
    {
        PoolBeManager.Instance.unSpawn(this.gameObject);
    }
}
