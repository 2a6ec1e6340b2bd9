// Stand-in for the Cinemachine camera package: the virtual camera keeps what it follows, the
// confiner its bounding shape, the impulse listener only its on/off state, and an impulse source records the impulses it raised.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineImpulseListener : Behaviour { }

    public class CinemachineVirtualCamera : Behaviour
    {
        public Transform Follow;
    }

    public class CinemachineConfiner : Behaviour
    {
        public Collider2D m_BoundingShape2D;
        public void InvalidatePathCache() { }
    }

    public class CinemachineImpulseSource : Behaviour
    {
        internal readonly List<Vector3> impulses = new List<Vector3>();
        public void GenerateImpulse() => GenerateImpulse(Vector3.one);
        public void GenerateImpulse(Vector3 velocity) => impulses.Add(velocity);
    }
}
