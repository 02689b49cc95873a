// Stand-in for FMOD.ATTRIBUTES_3D: where a 3D event sounds from.
namespace FMOD
{
    /// <summary>3D position of a sound.</summary>
    public struct ATTRIBUTES_3D
    {
        public UnityEngine.Vector3 position;
    }
}
