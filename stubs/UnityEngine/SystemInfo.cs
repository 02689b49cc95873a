// Stand-in for UnityEngine.SystemInfo: facts about the device.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>Device facts.</summary>
    public static class SystemInfo
    {
        /// <summary>The device model; a desktop reports its OS and architecture.</summary>
        public static string deviceModel
        {
            get { return RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture; }
        }

        /// <summary>An id for this device: the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return System.Environment.MachineName; }
        }
    }
}
