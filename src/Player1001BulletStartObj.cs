/*
 * Muzzle effect variant for the player's shot: bulletObj shows by default and is swapped for the
 * Prop1014 object when the player has prop1014.
 */
using UnityEngine;

    public class Player1001BulletStartObj : MonoBehaviour
    {
        public GameObject bulletObj;
        public GameObject Prop1014;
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
            
        }
    }
