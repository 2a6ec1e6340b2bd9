// Stand-in for Cinemachine's CinemachineImpulseListener: the camera part that would shake on an
// impulse; here only its on/off state is kept.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineImpulseListener : Behaviour { }
}
