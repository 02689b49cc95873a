// Stand-in for UnityEngine.CameraClearFlags: what a camera clears to.
namespace UnityEngine
{
    /// <summary>What a camera clears the screen to.</summary>
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }
}
