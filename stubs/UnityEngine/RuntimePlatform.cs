// Stand-in for UnityEngine.RuntimePlatform: the platforms the code tests for (Unity's numbers).
namespace UnityEngine
{
    /// <summary>Platform the application runs on.</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}
