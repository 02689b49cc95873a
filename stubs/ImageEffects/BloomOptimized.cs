// Stand-in for UnityStandardAssets.ImageEffects.BloomOptimized: holds the bloom settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Bloom settings of a camera.</summary>
    public class BloomOptimized : MonoBehaviour
    {
        public enum BlurType
        {
            Standard,
        }

        public float threshold = 0.25f;
        public float intensity = 0.75f;
        public float blurSize = 1.0f;
        public int blurIterations = 1;
        public BlurType blurType = BlurType.Standard;
    }
}
