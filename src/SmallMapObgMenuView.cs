/*
 * Holds Inspector-assigned references: two right/left object pairs, bg, portal, mesh, tagImg,
 * Content, and a private serialized tagimages list, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SmallMapObgMenuView : MonoBehaviour
{
    public GameObject right1;
    public GameObject left1;
    
    public GameObject right2;
    public GameObject left2;
    public GameObject bg;
    public GameObject portal;
    public GameObject mesh;
    public Image tagImg;
    public Transform Content;

    [SerializeField] private List<Image> tagimages = new List<Image>();
}
