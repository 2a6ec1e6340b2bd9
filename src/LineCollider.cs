using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a line through world points and gives each of its segments a collider, so that what the
/// line crosses is hit.
/// </summary>
public class LineCollider : MonoBehaviour
{
    public LineRenderer drawingLine;
    public GameObject colliderLinePrefab;
    public float lineWidth = 0.3f;

    public void CreateColliderLine(List<Vector3> points)
    {
        drawingLine.SetPositions(points.ToArray());
        for (int i = 1; i < points.Count; i++)
        {
            Vector3 dir = points[i] - points[i - 1];
            GameObject segment = new GameObject("line" + i);
            segment.layer = colliderLinePrefab.layer;
            segment.transform.SetParent(colliderLinePrefab.transform);
            segment.transform.position = (points[i] + points[i - 1]) / 2;
            segment.transform.rotation = Quaternion.FromToRotation(Vector3.right, dir);
            segment.transform.localScale = Vector3.one;
            segment.AddComponent<BoxCollider2D>().size = new Vector2(dir.magnitude, lineWidth);
        }
    }
}
