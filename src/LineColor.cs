using UnityEngine;

/// <summary>
/// The warning line drawn before a skill strikes along it.
/// </summary>
public class LineColor : MonoBehaviour
{
    public LineRenderer line;

    public void setline(Vector3 start, Vector3 end)
    {
        line.SetPositions(new Vector3[] { start, end });
    }
}
