// Stand-in for UnityEngine.RangeAttribute: an editor hint giving a field's slider range.
using System;

namespace UnityEngine
{
    /// <summary>Editor hint: the field's value range.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
