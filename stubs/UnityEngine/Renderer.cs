// Stand-in for UnityEngine.Renderer: holds its enabled flag and materials (nothing is drawn).
namespace UnityEngine
{
    /// <summary>Draws a mesh with materials; here only the values are kept. A renderer starts with
    /// one blank material, as a renderer of the missing art would have.</summary>
    public class Renderer : Component
    {
        Material[] materials = { new Material((Shader)null) };
        bool ownMaterial;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                materials = new[] { value };
                ownMaterial = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materials.Clone(); }
        }

        /// <summary>This renderer's own copy of the first material (made on first use).</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    materials[0] = (Material)Instantiate(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }
}
