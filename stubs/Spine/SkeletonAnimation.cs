// Stand-in for spine-unity (Spine's Unity components): SkeletonRenderer, SkeletonAnimation,
// SkeletonGraphic, SkeletonDataAsset and the bone and slot helpers. Nothing is drawn. A prefab
// describes the skeleton with "animations" (the names it has), "events" ({"animation": ["event",
// ...]}, raised half way through) and "length" (every animation's nominal length, 0.5 s). The
// skeleton and animation state are made on first use, one per component, and the state advances
// each frame by the scaled frame time times the component's timeScale.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
        readonly SkeletonData data;
        AnimationStateData stateData;
        internal SkeletonDataAsset(SkeletonData data) { this.data = data; }
        public AnimationStateData GetAnimationStateData() => stateData ??= new AnimationStateData(data);
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        [SerializeField] internal List<string> animations = new List<string>();
        [SerializeField] internal Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();
        [SerializeField] internal float length = 0.5f;
        /// <summary>The setup position of the bones the game reads, e.g. where a gun's muzzle is.</summary>
        [SerializeField] internal Dictionary<string, Vector2> bones = new Dictionary<string, Vector2>();
        Skeleton _skeleton;
        SkeletonDataAsset dataAsset;

        public Skeleton skeleton => _skeleton ??= new Skeleton(new SkeletonData(animations, events, length), bones);
        public Skeleton Skeleton => skeleton;
        public SkeletonDataAsset SkeletonDataAsset => dataAsset ??= new SkeletonDataAsset(skeleton.Data);
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public float timeScale = 1;
        AnimationState state;

        public AnimationState AnimationState => state ??= new AnimationState(skeleton.Data);

        /// <summary>Advances the animation by <paramref name="deltaTime"/> times timeScale.</summary>
        public void Update(float deltaTime) => state?.Update(deltaTime * timeScale);

        internal override void Tick(float dt) => Update(dt);
    }

    /// <summary>The UI form of a skeleton, described by the same prefab fields as SkeletonAnimation.</summary>
    public class SkeletonGraphic : Graphic
    {
        [SerializeField] internal List<string> animations = new List<string>();
        [SerializeField] internal Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();
        [SerializeField] internal float length = 0.5f;
        public bool startingLoop;
        public float timeScale = 1;
        AnimationState state;

        public AnimationState AnimationState => state ??= new AnimationState(new SkeletonData(animations, events, length));

        internal override void Tick(float dt) => state?.Update(dt * timeScale);
    }

    /// <summary>spine-unity's bone and slot helpers.</summary>
    public static class SkeletonExtensions
    {
        public static Vector2 GetLocalPosition(this Bone bone) => new Vector2(bone.x, bone.y);
        public static void SetLocalPosition(this Bone bone, Vector2 position) { bone.x = position.x; bone.y = position.y; }
        /// <summary>The bones sit at the root, so skeleton space is their local space.</summary>
        public static void SetPositionSkeletonSpace(this Bone bone, Vector2 skeletonSpacePosition) => bone.SetLocalPosition(skeletonSpacePosition);
        public static void SetColor(this Slot slot, Color color) => slot.color = color;
    }
}

namespace Spine.Unity.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        /// <summary>A copy of the attachment showing the sprite; the art is blank, so a plain copy.</summary>
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial,
            bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false) => new Attachment(o.name);
    }
}
