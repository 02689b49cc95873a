// Stand-in for FMOD.Studio.UnityUtil: converts Unity positions to FMOD 3D attributes.
namespace FMOD.Studio
{
    public static class UnityUtil
    {
        public static ATTRIBUTES_3D to3DAttributes(UnityEngine.Vector3 pos) => new ATTRIBUTES_3D { position = pos };
    }
}
