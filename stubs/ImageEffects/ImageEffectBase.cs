// Stand-in for UnityStandardAssets.ImageEffects.ImageEffectBase: holds an effect's shader and the material made from it.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Base of a full-screen effect; nothing is rendered.</summary>
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        private Material mMaterial;

        /// <summary>Material of shader, made on first use.</summary>
        protected Material material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material(shader);
                }
                return mMaterial;
            }
        }

        /// <summary>Turns the effect off when it has no shader.</summary>
        protected virtual void Start()
        {
            if (shader == null)
            {
                enabled = false;
            }
        }

        /// <summary>Drops the material.</summary>
        protected virtual void OnDisable()
        {
            if (mMaterial != null)
            {
                DestroyImmediate(mMaterial);
                mMaterial = null;
            }
        }
    }
}
