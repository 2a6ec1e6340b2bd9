/*
 * Hit-counting vending machine: every fourth call to atk spawns a bluehp5 or bluehp10 object from
 * the pool at the machine's position.
 */
using UnityEngine;

public class VendingMachineMenuView : MonoBehaviour
{
    private int beAtkNum = 0;
    public void atk()
    {
        beAtkNum++;
        // The count must exceed 3, so hits 1 to 3 do nothing and the fourth resets it to 0. Rolls
        // 51..99 (49 of 100) pick bluehp5, and 0..50 (51 of 100) pick bluehp10.
        if (beAtkNum>3)
        {
            beAtkNum = 0;
          
            int roll = UnityEngine.Random.Range(0, 100);
            Transform g = null;
            if (roll>50)
            {
                g = PoolBeManager.Instance.spawnObj(GameManager.Instance.PropObjURL + "/goods", "bluehp5");
                g.name = "bluehp5";
                g.transform.position = transform.position;
                g.transform.localScale = Vector3.one;

            }
            else
            {
                g = PoolBeManager.Instance.spawnObj(GameManager.Instance.PropObjURL + "/goods", "bluehp10");
                g.name = "bluehp10";
                g.transform.position = transform.position;
                g.transform.localScale = Vector3.one;

            }
            // The layer change is not undone here, and atk keeps counting, so every further fourth
            // call drops again.
            gameObject.layer = LayerMask.NameToLayer("PlayerNOCollide");
           
            
        }
    }
}
