// Stand-in for what Unity draws with: LineRenderer, MeshRenderer and MaterialPropertyBlock,
// ParticleSystem, CanvasGroup and the immediate-mode GUI. Nothing is drawn; each keeps the values
// the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Component
    {
        [SerializeField] internal Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] positions) => this.positions = (Vector3[])positions.Clone();
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class MeshRenderer : Component
    {
        Material own;
        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material => own ?? (own = new Material { name = name + " (Instance)" });
        internal MaterialPropertyBlock block;
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = properties;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5;
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The texts the labels drew this frame, for whoever looks at the screen.</summary>
        internal static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
