/*
 * Unity component that stores a global integer ID and a player state.
 */
using NaughtyAttributes;
using Spine.Unity;
using UnityEngine;

public class IDAgent : MonoBehaviour
{
    public int globalID;
    public PlayerState PlayerState;
}
