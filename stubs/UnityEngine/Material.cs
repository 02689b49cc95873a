// Stand-in for UnityEngine.Material: a shader and its property values, kept only.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader with named property values.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        /// <summary>The "_Color" property (white until set).</summary>
        public Color color
        {
            get { return values.TryGetValue("_Color", out object c) ? (Color)c : Color.white; }
            set { values["_Color"] = value; }
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            values[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            values[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            values[name] = value;
        }
    }
}
