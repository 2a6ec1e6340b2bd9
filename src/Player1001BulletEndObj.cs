/*
 * End-of-flight effect variant: inif enables bulletObj, swaps it for the Prop1014 object when the
 * player has prop1014, and shows tailProp1031 only when the player has prop1031.
 */
using UnityEngine;

    public class Player1001BulletEndObj : MonoBehaviour
    {
        public GameObject bulletObj;
        public GameObject Prop1014;
        public GameObject tailProp1031;
        public void inif(PlayerManager player)
        {
            bulletObj.SetActive(true);
            if (player.prop1014)
            {
                bulletObj.SetActive(false);
                Prop1014.SetActive(true); 
            }
            else
            {
                Prop1014.SetActive(false);   
            }

            if (player.prop1031)
            {
                tailProp1031.SetActive(true);
            }
            else
            {
                tailProp1031.SetActive(false);
            }
        }
    }
