using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Unlocked scene difficulties per group.</summary>
    [ProtoContract]
    public class SceneUnlockData
    {
        [ProtoMember(1)] public List<SceneInfo> sceneInfos = new List<SceneInfo>();
    }
}
