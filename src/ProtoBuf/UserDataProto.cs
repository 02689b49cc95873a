/*
 * The whole saved profile as one protobuf-net message: roles, items, equipment, shop, race,
 * challenge and story data, plus currencies and settings. Each field is identified in saved data
 * by its tag number, not its name. Renaming a field keeps old saves readable; changing or reusing
 * a tag does not.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>The saved profile (user_data.tbl).</summary>
    [ProtoContract]
    public class UserDataProto
    {
        [ProtoMember(1)] public string UserID = "";
        [ProtoMember(2)] public uint BattleRoleID;
        /// <summary>
        /// The list fields start as empty lists, so they can be added to at once. Nested messages
        /// such as ShopData and StoryData start null and must be checked before use.
        /// </summary>
        [ProtoMember(3)] public List<RoleProto> RoleList = new List<RoleProto>();
        [ProtoMember(4)] public List<ItemProto> ItemList = new List<ItemProto>();
        [ProtoMember(5)] public List<EquipProto> EquipList = new List<EquipProto>();
        [ProtoMember(6)] public List<KTplayProto> KTplayList = new List<KTplayProto>();
        [ProtoMember(7)] public List<GameCenterProto> GameCenterList = new List<GameCenterProto>();
        [ProtoMember(8)] public List<StrengthProto> StrengthList = new List<StrengthProto>();
        [ProtoMember(9)] public SceneUnlockData sceneUnlockData;
        [ProtoMember(10)] public ChallengeData ChallengeModeleData;
        [ProtoMember(11)] public ShopProto ShopData;
        [ProtoMember(12)] public RaceProto RaceData;
        /// <summary>
        /// Gold and Currency are unsigned and cannot hold negative amounts, unlike the int
        /// StoryGold.
        /// </summary>
        [ProtoMember(13)] public uint Gold;
        [ProtoMember(14)] public uint Currency;
        [ProtoMember(15)] public int BattleTimes;
        [ProtoMember(16)] public int RateTimes;
        [ProtoMember(17)] public int MaxWinTimes;
        [ProtoMember(18)] public int LanguageType;
        [ProtoMember(19)] public int ContolType;
        [ProtoMember(20)] public StoryDataProto StoryData;
        [ProtoMember(21)] public bool TriggerFirstEvent;
        [ProtoMember(22)] public bool FirstTimeEnterStory;
        [ProtoMember(23)] public int StoryGold;
        [ProtoMember(24)] public int StoryTroops;
    }
}
