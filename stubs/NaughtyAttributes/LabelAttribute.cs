// Stand-in for NaughtyAttributes' Label: renames a field in the inspector; nothing here.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class LabelAttribute : Attribute
    {
        public LabelAttribute(string label) { }
    }
}
