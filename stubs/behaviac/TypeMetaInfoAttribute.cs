// Stand-in for behaviac.TypeMetaInfoAttribute: marks an agent type for the tree editor.
using System;

namespace behaviac
{
    /// <summary>Marks an agent type for the editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TypeMetaInfoAttribute : Attribute
    {
        public TypeMetaInfoAttribute(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; }
        public string Description { get; }
    }
}
