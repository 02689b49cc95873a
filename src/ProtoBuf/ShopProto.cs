/*
 * Saves the shop: its refresh count, an end time and a refresh date as strings, the item-shop
 * shelf and three exchange lists.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Saved shop state.</summary>
    [ProtoContract]
    public class ShopProto
    {
        [ProtoMember(1)] public int RefreshNum;
        [ProtoMember(2)] public string OverTimes = "";
        [ProtoMember(3)] public List<ShopItemProto> ItemList = new List<ShopItemProto>();
        /// <summary>
        /// RaceList, SoldierList and GoldList all hold RaceItemProto entries but are kept apart
        /// under tags 4 to 6.
        /// </summary>
        [ProtoMember(4)] public List<RaceItemProto> RaceList = new List<RaceItemProto>();
        [ProtoMember(5)] public List<RaceItemProto> SoldierList = new List<RaceItemProto>();
        [ProtoMember(6)] public List<RaceItemProto> GoldList = new List<RaceItemProto>();
        /// <summary>
        /// RefreshDate sits at tag 7, after the lists, so its tag does not follow its position
        /// among the string fields.
        /// </summary>
        [ProtoMember(7)] public string RefreshDate = "";
    }
}
