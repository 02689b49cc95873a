// Stand-in for behaviac.MethodMetaInfoAttribute: marks a method the trees may call.
using System;

namespace behaviac
{
    /// <summary>Marks a method the trees may call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MethodMetaInfoAttribute : Attribute
    {
        public MethodMetaInfoAttribute()
        {
        }

        public MethodMetaInfoAttribute(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; }
        public string Description { get; }
    }
}
