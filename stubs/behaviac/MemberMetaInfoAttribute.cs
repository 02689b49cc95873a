// Stand-in for behaviac.MemberMetaInfoAttribute: marks a field or property the trees may read.
using System;

namespace behaviac
{
    /// <summary>Marks a field or property the trees may read.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class MemberMetaInfoAttribute : Attribute
    {
        public MemberMetaInfoAttribute(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; }
        public string Description { get; }
    }
}
