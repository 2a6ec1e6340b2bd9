// Stand-in for Spine's runtime (the Esoteric Software animation library): the skeleton, its data,
// bones, slots, skins and attachments. The art is blank: the data holds only the animations a prefab
// lists, and FindBone/FindSlot/FindSkin answer any name with a blank one, the same object each time.
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace Spine
{
    /// <summary>A list whose backing array the callers read directly, as Spine's does.</summary>
    public class ExposedList<T>
    {
        public readonly T[] Items;
        public readonly int Count;
        internal ExposedList(IEnumerable<T> items) { Items = items.ToArray(); Count = Items.Length; }
    }

    public class Animation
    {
        internal readonly float duration;
        internal readonly List<string> events;
        public string Name { get; }
        internal Animation(string name, float duration, List<string> events)
        {
            Name = name;
            this.duration = duration;
            this.events = events ?? new List<string>();
        }
    }

    public class SkeletonData
    {
        readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
        public ExposedList<Animation> Animations { get; }

        /// <summary>Every animation lasts <paramref name="length"/> s and raises its events half way.</summary>
        internal SkeletonData(List<string> animations, Dictionary<string, List<string>> events, float length)
        {
            Animations = new ExposedList<Animation>((animations ?? new List<string>()).Distinct().Select(name =>
                new Animation(name, length, events != null && events.TryGetValue(name, out var e) ? e : null)));
        }

        /// <summary>Null when the skeleton has no animation of that name.</summary>
        public Animation FindAnimation(string animationName) => Animations.Items.FirstOrDefault(a => a.Name == animationName);

        public Skin FindSkin(string skinName) =>
            skins.TryGetValue(skinName, out var skin) ? skin : skins[skinName] = new Skin(skinName);
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        readonly List<Slot> slots = new List<Slot>();
        internal Skin skin;

        public SkeletonData Data { get; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        /// <summary>A flipped skeleton is one with a negative ScaleX.</summary>
        public bool FlipX
        {
            get => ScaleX < 0;
            set => ScaleX = value ? -Math.Abs(ScaleX) : Math.Abs(ScaleX);
        }

        internal Skeleton(SkeletonData data, Dictionary<string, Vector2> setup)
        {
            Data = data;
            foreach (var (name, at) in setup) FindBone(name).SetLocalPosition(at);
        }

        /// <summary>Bones the prefab places start there; any other name answers a blank bone at the root.</summary>
        public Bone FindBone(string boneName) =>
            bones.TryGetValue(boneName, out var bone) ? bone : bones[boneName] = new Bone(boneName, this);

        public Slot FindSlot(string slotName) => slots[FindSlotIndex(slotName)];

        public int FindSlotIndex(string slotName)
        {
            int i = slots.FindIndex(s => s.name == slotName);
            if (i >= 0) return i;
            slots.Add(new Slot(slotName));
            return slots.Count - 1;
        }

        public void SetSkin(Skin newSkin) => skin = newSkin;

        /// <summary>Back to the setup pose: every slot shows in white again.</summary>
        public void SetSlotsToSetupPose()
        {
            foreach (var s in slots) s.color = Color.white;
        }
    }

    /// <summary>A bone at the skeleton's root: its world position is its local one, scaled by the skeleton.</summary>
    public class Bone
    {
        internal readonly string name;
        readonly Skeleton skeleton;
        internal float x, y;
        internal Bone(string name, Skeleton skeleton) { this.name = name; this.skeleton = skeleton; }
        public float WorldX => x * skeleton.ScaleX;
        public float WorldY => y * skeleton.ScaleY;
    }

    public class Slot
    {
        internal readonly string name;
        internal Color color = Color.white;
        internal Slot(string name) { this.name = name; }
    }

    public class Attachment
    {
        internal readonly string name;
        internal Attachment(string name) { this.name = name; }
    }

    public class Skin
    {
        readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();
        internal readonly string name;
        public Skin(string name) { this.name = name; }

        /// <summary>The attachment set for that slot and name, or a blank one.</summary>
        public Attachment GetAttachment(int slotIndex, string name) =>
            attachments.TryGetValue((slotIndex, name), out var a) ? a : attachments[(slotIndex, name)] = new Attachment(name);

        public void SetAttachment(int slotIndex, string name, Attachment attachment) => attachments[(slotIndex, name)] = attachment;
    }
}
