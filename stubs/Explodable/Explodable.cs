// Stand-in for the open-source 2D destruction add-on's Explodable and ExplosionForce: an explodable
// object breaks into a few falling pieces and is removed; an explosion pushes the bodies near it
// away.
using System.Linq;
using StandIn;
using UnityEngine;

public class Explodable : MonoBehaviour
{
    [SerializeField] internal int pieces = 4;

    public void explode(Vector2 from)
    {
        var away = ((Vector2)transform.position - from).normalized;
        for (int i = 0; i < pieces; i++)
        {
            var piece = new GameObject(name + "_piece" + i);
            piece.transform.position = transform.position;
            piece.AddComponent<Rigidbody2D>().velocity = (away + new Vector2((i - pieces / 2f) * 0.5f, 1)) * 4;
            Destroy(piece, 1);
        }
        Destroy(gameObject);
    }
}

public class ExplosionForce : MonoBehaviour
{
    public float force = 8;
    public float radius = 4;

    public void doExplosion(Vector3 position)
    {
        foreach (var body in Engine.FindAll(typeof(Rigidbody2D)).Cast<Rigidbody2D>())
        {
            var offset = (Vector2)(body.transform.position - position);
            if (body.bodyType == RigidbodyType2D.Dynamic && offset.magnitude <= radius)
                body.velocity += offset.normalized * force;
        }
    }
}
