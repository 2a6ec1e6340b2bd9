/*
 * Tunes the in-flight effect: both particle systems live for hptime seconds, the flight time
 * NormalBullet passes in. The halo turns green when the player has prop1014, and tailProp1031
 * shows only with prop1031.
 */
using UnityEngine;

    public class Player1001BulletObj : MonoBehaviour
    {
        public GameObject bulletObj;
        public GameObject bulletObjHalo;
        public GameObject tailProp1031;
        public void inif(PlayerManager player,float hptime)
        {

            bulletObj.GetComponent<ParticleSystem>().startLifetime = hptime;
            bulletObjHalo.GetComponent<ParticleSystem>().startLifetime = hptime;
            if (player.prop1014)
            {
                bulletObjHalo.GetComponent<ParticleSystem>().startColor = Color.green;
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
