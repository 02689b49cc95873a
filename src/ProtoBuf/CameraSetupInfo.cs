/*
 * Wraps the camera groups in one message; each CameraGroup so far carries only an ID.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>All camera groups (action_camera.tbl).</summary>
    [ProtoContract]
    public class CameraSetupInfo
    {
        /// <summary>
        /// The list starts empty, so a table without tag 1 yields no groups.
        /// </summary>
        [ProtoMember(1)] public List<CameraGroup> Cameras = new List<CameraGroup>();
    }
}
