/*
 * Connects the game to a native SDK by exchanging JSON text in both directions. Each outgoing
 * request is a Send method that builds a JsonData object with a numeric "type" code and hands its
 * text to GameSendMessageToSDK, which forwards it to NativeSDK.Bridge.Send. Each incoming reply
 * enters through PlatformMessage, which reads "type", turns it into an ESdkMessageID and calls the
 * matching Parse method from message_sdk_map; the Parse methods then set the public static flags
 * or call game managers. Static fields carry state between calls: ParseSystemInforMsg fills the
 * device and channel fields that the log builders read, SendRecharge stores Currency for
 * ParseRechargeMsg, and ParseRechargeMsg stores orderid and BillNu for SendRechargeLogMessage.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

/// <summary>
/// GameSDK class
/// </summary>
public class GameSDK
{
    //发送消息到SDK
    public static void GameSendMessageToSDK(string param)
    {
        // Every outgoing message passes through this one call, so it is the single place where the
        // game's traffic reaches the native side.
        NativeSDK.Bridge.Send(param);
    }

    #region Parse From SDK Message
    /// <summary>
    /// Set by ParseRePlayKitMsg. It starts true, so the game treats replay as usable until a reply
    /// says otherwise.
    /// </summary>
    public static bool canUseReplay = true;
    /// <summary>
    /// Replaced by ParseKTplayNewMsg from a JSON boolean. It stays false until the first such reply
    /// arrives.
    /// </summary>
    public static bool hasNewActivity = false;
    /// <summary>
    /// Set by ParseSupersonicMsg. Only the exact text TRUE makes it true, so "true" or "True" leave
    /// it false.
    /// </summary>
    public static bool hasAvailableAds = false;
    /// <summary>
    /// Only ParseReplayStartMsg turns this on and only ParseReplayStopMsg turns it off. Each one
    /// changes it only when its flag is TRUE, so any other reply leaves the value as it was.
    /// </summary>
    public static bool hasReplay = false;

    /// <summary>
    /// The enum values are the numeric "type" codes of incoming replies, and PlatformMessage parses
    /// the type text directly into them. Some codes match outgoing requests: SendRechargeProduct
    /// sends "1007", which is RechargeProduct, and SendPlayAdvertisement sends "1301", which is
    /// AdvertisementReward.
    /// </summary>
    enum ESdkMessageID
    {
        Recharge = 1000,        //充值 
        GameCeterLogin = 1001,     //登陆
        RePlayKit = 110,
        Advertisement = 1300,
        AdvertisementReward = 1301,
        KTplayNewActivity = 1022,
        ReplayStart = 111,
        ReplayStop = 113,
        Supersonic = 1302,
        SystemInformation = 1005,
        KTplayReward = 1023,
        LinkScheme = 1025,
        RechargeProduct = 1007
    }

    /// <summary>
    /// 解析SDK消息委托
    /// </summary>
        /// <param name="msg">消息json数据</param>
    private delegate void SdkParseFunDelegate(string msg);

    /// <summary>
    /// Maps each incoming type code to its handler. Every enum member has exactly one entry here,
    /// so adding a new reply type takes both a new enum member and a new entry in this map; without
    /// the entry, PlatformMessage cannot dispatch it.
    /// </summary>
    private static Dictionary<ESdkMessageID, SdkParseFunDelegate> message_sdk_map = new Dictionary<ESdkMessageID, SdkParseFunDelegate>
    {
        { ESdkMessageID.Recharge, ParseRechargeMsg },
        { ESdkMessageID.GameCeterLogin, ParseLoginMsg },
        { ESdkMessageID.RePlayKit, ParseRePlayKitMsg },
        { ESdkMessageID.Advertisement, ParseAdvertisementMsg},
        { ESdkMessageID.AdvertisementReward, ParseAdvertisementRewardMsg},
        { ESdkMessageID.KTplayNewActivity,ParseKTplayNewMsg},
        { ESdkMessageID.ReplayStart,ParseReplayStartMsg},
        { ESdkMessageID.ReplayStop,ParseReplayStopMsg},
        { ESdkMessageID.Supersonic,ParseSupersonicMsg},
        { ESdkMessageID.SystemInformation,ParseSystemInforMsg},
        { ESdkMessageID.KTplayReward,ParseKTplayRewardMsg},
        { ESdkMessageID.LinkScheme,ParseKTplayLinkMsg},
        { ESdkMessageID.RechargeProduct,ParseRechargeProductMsg},
    };

    //接收SDK消息
    public static void PlatformMessage(string msg)
    {
        // The reply is parsed here only to read its "type". The handler gets the raw string and
        // parses it again itself.
        JsonData jsonObject = JsonMapper.ToObject(msg);

        SingletonMonoBehavior<Logger>.instance.Log("------------ PlatformMessage");

        // "type" must be a JSON string holding a name or number. Enum.Parse turns numeric text
        // such as "1000" into Recharge. A number with no named member still parses, but the map
        // indexer below then throws KeyNotFoundException.
        ESdkMessageID typeID = (ESdkMessageID)Enum.Parse(typeof(ESdkMessageID), (string)jsonObject["type"]);

        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ PlatformMessage msg = {0} , typeID = {1}", msg, (int)typeID));

        // The handler runs at once on the caller's thread, so any exception it throws comes back
        // up through PlatformMessage.
        message_sdk_map[typeID](msg);
    }    
    //------------------------------------充值-------------------------------------
    public static void SendRechargeProduct()
    {
        data_Recharge data = null;

        // The array is sized from the table before the loop, so every slot is filled. Whitespace
        // is trimmed from each product ID, so " p1 " is sent as "p1".
        string[] productlist = new string[data_RechargeManager.instance.Size];
        for(int i = 0; i < data_RechargeManager.instance.Size; i++)
        {
            data = data_RechargeManager.instance.Get(i);
            productlist[i] = data.productID.Trim();
        }

        // Turning the array into JSON text and reading it back gives a JsonData array that can be
        // set as a field. An empty table gives [].
        string arrayStr = JsonMapper.ToJson(productlist);
        JsonData data_content = JsonMapper.ToObject(arrayStr);

        JsonData jsonObject = new JsonData();
        jsonObject["arrayProductID"] = data_content;
        jsonObject["type"] = "1007";

        GameSendMessageToSDK(jsonObject.ToJson());
        Debug.Log("------------ send recharge Product msg" + jsonObject.ToJson());
    }

    /// <summary>
    /// Each call records one product. The price in the dictionary stays the first one seen for that
    /// ID, while Recharge_sign is replaced on every call, so the last message decides it.
    /// </summary>
    public static void ParseRechargeProductMsg(string msg)
    {
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string productID = jsonObject["productIdentifier"].ToString();
        float productprice = float.Parse(jsonObject["productprice"].ToString());
        Global.Recharge_sign = string.Empty;
        // Keeps only the first character of "price". For "$0.99", Remove(1, 4) leaves "$", which
        // becomes the sign shown before prices.
        Global.Recharge_sign = jsonObject["price"].ToString().Remove(1, jsonObject["price"].ToString().Length - 1);

        // Duplicate product IDs are ignored, so a later reply cannot change a price that is
        // already stored.
        if (!Global.Recharge_dict.ContainsKey(productID))
        {
            Global.Recharge_dict.Add(productID, productprice);
        }

        Debug.Log(string.Format("------------ parse recharge Product msg = {0}", Global.Recharge_dict.Count));

    }
    //充值回调
    public static void ParseRechargeMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse recharge msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);
        

        // orderid and BillNu are kept in static fields so that SendRechargeLogMessage and
        // GetRechargeJsonStr can attach them to a later recharge log.
        orderid = (string)jsonObject["orderID"];
		BillNu = (string)jsonObject["billNu"];
        // The game-side order number is the text before the first underscore. For "42_abc",
        // orderIDs[0] is "42", so DoPay receives 42.
        string[] orderIDs = orderid.Split('_');

         // Currency comes from the most recent SendRecharge call, not from this reply. The
         // callback is therefore only correct when its own SendRecharge came last before it.
         UserSettings.DoPay(int.Parse(orderIDs[0]), Currency);

		//充值完之后KT关注
		Singleton<NoticeMgr>.instance.PlayKTplayLink(NoticeMgr.EnoticeType.recharge_type);

        SingletonMonoBehavior<Logger>.instance.Log("orderID : " + orderid);
    }
    //调用充值
    public static void SendRecharge(string productID, string orderID, string money)
    {

        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1000";
        jsonObject["productID"] = productID;
        jsonObject["orderID"] = orderID;
        jsonObject["roleName"] = string.Empty;//名字
        jsonObject["gameParame"] = string.Empty;//游戏状态 暂定
        jsonObject["money"] = money;
		// Stored before the request is sent, because ParseRechargeMsg reads this amount when the
		// reply arrives. If money is not a number, float.Parse throws here and nothing is sent.
		Currency = float.Parse(money);
        // The current role must already be loaded, because its RoleID is read here.
        jsonObject["userId"] = Singleton<UserMgr>.instance.CurRole.RoleID.ToString();//玩家账号id
        jsonObject["actorid"] = string.Empty;//玩家角色id
        jsonObject["actorlevel"] = string.Empty;//玩家角色等级
        jsonObject["areaid"] = string.Empty;
        jsonObject["edition"] = string.Empty;
        jsonObject["language"] = "china";

        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send recharge msg");
    }
    //------------------------------------GameCenter登录-------------------------------------
    //发送GC登录请求
    public static void SendGameCenterLoginMessage()
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1001";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send login msg");
    }
    //GC登录回调
    public static void ParseLoginMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse login msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string playerId = jsonObject["playerid"].ToString();

        // Once login succeeds, the current user's MaxWinTimes is submitted as the score through
        // SendRankingMessage.
        SendRankingMessage(Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes.ToString());
    }
    //------------------------------------Supersonic-------------------------------------
    public static void ParseSupersonicMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse Supersonic msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string strFlag = jsonObject["hasAvailableAds"].ToString();
        // The value is compared as text and is case sensitive, so only TRUE sets the flag.
        hasAvailableAds = (strFlag == "TRUE") ? true : false;
    }
    //------------------------------------横屏Supersonic-------------------------------------
    public static void SendPlayAdvertisement(int advIndex)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1301";
        // Every request asks for video type "1", and advIndex plays no part in the message. The
        // reply has code 1301 and goes to ParseAdvertisementRewardMsg.
        jsonObject["videoType"] = "1";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send play adv msg");
    }
    //------------------------------------Advertisement-------------------------------------
    public static void ParseAdvertisementMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse Advertisement msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string strState = (string)jsonObject["FetchCompleted"];
        // A FetchCompleted of "0" counts as success. Any other value makes stateFlag false and
        // empties AdvMgr's AdvList.
        bool stateFlag = (strState == "0") ? true : false;

        

        SingletonMonoBehavior<Logger>.instance.Log("replaykit :: " + stateFlag);

        if (!stateFlag)
        {
            Singleton<AdvMgr>.instance.AdvList.Clear();
        }
    }

    //------------------------------------Advertisement-------------------------------------
    public static void ParseAdvertisementRewardMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse Advertisement Reward msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string rewardName = (string)jsonObject["rewardName"];

        SingletonMonoBehavior<Logger>.instance.Log("rewardName :: " + rewardName);
        // The rewardName is only logged. The reward itself is handled by AdvMgr.RefreshAdvReward.
        Singleton<AdvMgr>.instance.RefreshAdvReward();
    }

    //------------------------------------RePlay-------------------------------------
    public static void SendRePlayInit()
    {
        JsonData jsonObject = new JsonData();
        // No member of ESdkMessageID is 101, so a reply with this type could not be dispatched by
        // PlatformMessage.
        jsonObject["type"] = "101";
        jsonObject["ReplayInit"] = "TRUE";
        jsonObject["State"] = "Normal";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send replay msg");
    }


    //------------------------------------RePlayKit-------------------------------------
    public static void SendRePlayMeg(bool isStart)
    {
        JsonData jsonObject = new JsonData();
        // isStart false sends type "15" and true sends "16". Neither code is in ESdkMessageID.
        if (!isStart)
        {
            jsonObject["type"] = "15";
        }
        else
        {
            jsonObject["type"] = "16";
        }
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send replay msg : " + isStart);
    }

    //------------------------------------RePlayKit-------------------------------------
    public static void ParseReplayStartMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse Replay start msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string strFlag = (string)jsonObject["StartRecord"];
        // Equals throws if "StartRecord" is missing or null, because strFlag would then be null.
        if (strFlag.Equals("TRUE"))
        {
            hasReplay = true;
        }

        SingletonMonoBehavior<Logger>.instance.Log("Replay start :: " + hasReplay);
    }

    //------------------------------------RePlayKit-------------------------------------
    public static void ParseReplayStopMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse Replay stop msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string strFlag = (string)jsonObject["StopRecord"];
        if (strFlag.Equals("TRUE"))
        {
            hasReplay = false;
        }

        SingletonMonoBehavior<Logger>.instance.Log("Replay stop :: " + hasReplay);
    }

    //------------------------------------RePlayKit-------------------------------------
    public static void ParseRePlayKitMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse replaykit msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        string strState = (string)jsonObject["ReplayKit"];
        // This is assigned on every reply, unlike hasReplay, so any text other than TRUE switches
        // replay off.
        canUseReplay = strState.Equals("TRUE");

        SingletonMonoBehavior<Logger>.instance.Log("replaykit :: " + canUseReplay);
    }

    //------------------------------------KTplay-------------------------------------
    public static void ParseKTplayLinkMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse kt play link msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        // "linkScheme" must be numeric text. For "3", NoticeMgr.KTLink receives 3, and int.Parse
        // throws on anything that is not a number.
        int strLink = int.Parse((string)jsonObject["linkScheme"]);

		Singleton<NoticeMgr>.instance.KTLink(strLink);

        SingletonMonoBehavior<Logger>.instance.Log("kt play new notice :: " + hasNewActivity);
    }

    //------------------------------------KTplay-------------------------------------
    public static void ParseKTplayNewMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse kt play new notice msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        // Unlike the other flags, this is cast straight from a JSON boolean, so a string value
        // such as "TRUE" makes the cast throw.
        hasNewActivity = (bool)jsonObject["hasNewActivity"];

        SingletonMonoBehavior<Logger>.instance.Log("kt play new notice :: " + hasNewActivity);
    }
    //------------------------------------KTplay-------------------------------------
    public static void ParseKTplayRewardMsg(string msg)
    {
        data_ItemBase itemData = null;
        List<AwardManage.awardItemData> mList = new List<AwardManage.awardItemData>();
        AwardManage.awardItemData itemData_0;
        
        // An empty msg skips parsing entirely and grants a fixed award of 20 of item 10001.
        if (msg == string.Empty)
        {
            itemData = data_ItemBaseManager.instance.Find(10001);
            itemData_0 = new AwardManage.awardItemData();
            itemData_0.m_ItemID = itemData.baseID;
            itemData_0.m_Count = 20;
            mList.Add(itemData_0);
            Singleton<AwardManage>.instance.GetAward(mList);

            return;
        }

        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse kt play new notice msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);

        // "rewardsID" and "rewardsValue" are parsed from their text forms as unsigned numbers, so
        // a negative value makes uint.Parse throw. The count is then cast to int for the award.
        uint rewardsID = uint.Parse(jsonObject["rewardsID"].ToString());
        uint rewardsValue = uint.Parse(jsonObject["rewardsValue"].ToString());
        string rewardsName = jsonObject["rewardsName"].ToString();

        // The item is looked up by rewardsID, and its baseID, not the raw ID, goes into the award
        // list.
        itemData = data_ItemBaseManager.instance.Find(rewardsID);
        itemData_0 = new AwardManage.awardItemData();
        itemData_0.m_ItemID = itemData.baseID;
        itemData_0.m_Count = (int)rewardsValue;
        mList.Add(itemData_0);
        Singleton<AwardManage>.instance.GetAward(mList);

        Debug.Log("kt play reward msg :: " + rewardsID + ":: number ::" + rewardsValue + ":: item id ::" + itemData.baseID);
    }
    //------------------------------------------------------------
    //发送显示KTplay请求
    public static void SendShowKTplayMessage()
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1021";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send Show KT play msg");
    }
    //发送显示KTplay请求
    public static void SendKTplayRewardMessage()
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1023";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send KT play reward msg");
    }

    //发送显示KTplay提示请求
    public static void SendNoticeKTplayMessage()
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1022";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send notice KT play msg");
    }

    //发送显示KTplay提示请求
    public static void SendKTNoticeMessage(int ktID)
    {
		// The notice request is sent only when the language is ChineseSimplified. For every other
		// language the method returns before building the message.
		bool notShow = (UserSettings.LanguageType != GameDef.ELanguage.ChineseSimplified);
		if(notShow) return;

        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1024";
        jsonObject["ktID"] = ktID.ToString();
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send notice KT play msg");
    }
    //发送显示KTplay提示请求
    public static void SendKTLinkMessage(int linkScheme)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1025";
        // linkScheme is sent as text. Replies of type 1025 come back to ParseKTplayLinkMsg, which
        // parses it as an int again.
        jsonObject["linkScheme"] = linkScheme.ToString();
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send notice KT play msg");
    }


    //发送显示KTplay提示请求
    public static void SendKTAddFriendMessage(int linkScheme)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1026";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send notice KT add friend msg");
    }
    //------------------------------------Ranking-------------------------------------
    public static void SendRankingMessage(string score)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1002";
        jsonObject["score"] = score;
        string categoryRanking = string.Empty;
        // When key 1 is missing, TryGetValue sets categoryRanking to null and replaces the
        // empty-string start value, so "category" is null.
        Singleton<GameSetupXmlClass>.instance.GameCenterRankDict.TryGetValue(1, out categoryRanking);
        jsonObject["category"] = categoryRanking;

        GameSendMessageToSDK(jsonObject.ToJson());



        SingletonMonoBehavior<Logger>.instance.Log("------------ send rank msg");
    }
    //------------------------------------Receive Life-------------------------------------
    private static int Channel = 0;
    private static int SubChannel = 0;
    private static string AdChannelId = string.Empty;
    private static string AdSubChannelId = string.Empty;
    private static string Deviceid = string.Empty;
    private static string Opersys = string.Empty;
    private static string Osversion = string.Empty;
	private static int PlatformId = 0;
    private static int Netsp = 0;

    /// <summary>
    /// The recharge state shared between calls. SendRecharge writes Currency, while
    /// ParseRechargeMsg writes BillNu and orderid.
    /// </summary>
    private static float Currency = 0;
    private static string BillNu = string.Empty;
    private static string orderid = string.Empty;
    public static void ParseSystemInforMsg(string msg)
    {
        SingletonMonoBehavior<Logger>.instance.Log(string.Format("------------ parse system information  msg = {0}", msg));
        JsonData jsonObject = JsonMapper.ToObject(msg);
        

        // Every field must be present. The numeric ones go through int.Parse on their text form,
        // so a missing or non-numeric value throws before the logs below are sent.
        Channel = int.Parse((jsonObject["Channel"]).ToString());
        SubChannel = int.Parse((jsonObject["SubChannel"]).ToString());
        AdChannelId = jsonObject["adChannelId"].ToString();
        AdSubChannelId = jsonObject["adSubChannelId"].ToString();
        Deviceid = (jsonObject["deviceid"]).ToString();
        Netsp = int.Parse((jsonObject["netsp"]).ToString());
        Opersys = jsonObject["opersys"].ToString();
        Osversion = jsonObject["osversion"].ToString();
		PlatformId = int.Parse(jsonObject["platformId"].ToString());

        // Log 1010 goes out only while the stored "sendLog" value is 0 or less. Setting it to 1
        // first keeps it from being sent again while that value is kept.
        if (PreviewLabs.PlayerPrefs.GetInt("sendLog") <= 0)
        {
            PreviewLabs.PlayerPrefs.SetInt("sendLog", 1);
            SendLogMessage(1010);
        }

        // Log 1007 is sent on every system-info reply and after log 1010. The recharge
        // initialization request (type "1040") follows next.
        SendLogMessage(1007);

        SendRechargeResolveMsg();
    }
    //发送充值初始化
    public static void SendRechargeResolveMsg()
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1040";

        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send Recharge Resolve msg");
    }
    //发送系统信息
    public static void SendSystemInforMessage()
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1005";
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send System infor msg");
    }
    //------------------------------------Log Info-------------------------------------
    public static void SendLogMessage(int logtype)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "10";
        // GetJsonStr returns serialized JSON, so "CustomGameLog" holds the whole log as one string
        // value inside the outer message, not as a nested object.
        jsonObject["CustomGameLog"] = GetJsonStr(logtype);
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send log msg"+jsonObject.ToJson());
    }

    public static void SendRechargeLogMessage(int logtype, float money, int count)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "10";
        jsonObject["CustomGameLog"] = GetRechargeJsonStr(logtype, money, count);

        // billNu and orderid come from the last ParseRechargeMsg. They go at the top level here,
        // and orderid also goes inside the log, so both stay empty if no recharge reply has
        // arrived.
        jsonObject["billNu"] = BillNu;
        jsonObject["orderid"] = orderid;
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send log msg" + jsonObject.ToJson());
    }

    /// <summary>
    /// Returns the log's JSON text wrapped as a JsonData string, so the caller's "CustomGameLog"
    /// field is text, not an object.
    /// </summary>
    private static JsonData GetRechargeJsonStr(int logtype, float money, int count)
    {
        JsonData jo_CustomLog = new JsonData();
        jo_CustomLog["gameid"] = Singleton<GameSetupXmlClass>.instance.GameID;
        jo_CustomLog["logtype"] = logtype;
        // The date is taken from the device's local clock when the log is built.
        jo_CustomLog["logdate"] = DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss");

        jo_CustomLog["uid"] = Deviceid;
        jo_CustomLog["actorid"] = "-1";
        jo_CustomLog["actorlevel"] = 1;
        jo_CustomLog["channel"] = Channel;
        jo_CustomLog["subchannel"] = SubChannel;
        // money is stored as a double, so the float amount becomes a JSON number.
        jo_CustomLog["money"] = (double)money;
        jo_CustomLog["packname"] = "";
        jo_CustomLog["paychannel"] = 36;
        jo_CustomLog["currency"] = 1;
        jo_CustomLog["areaid"] = -1;
        jo_CustomLog["opersys"] = Opersys;
        jo_CustomLog["orderid"] = orderid;
        jo_CustomLog["count"] = count;
        jo_CustomLog["adchannel"] = AdChannelId;
        jo_CustomLog["adsubchannel"] = AdSubChannelId;
        jo_CustomLog["deviceid"] = Deviceid;
        jo_CustomLog["imei"] = "";
        jo_CustomLog["edition"] = Singleton<GameSetupXmlClass>.instance.GameVersion;
        jo_CustomLog["terminal"] = SystemInfo.deviceModel;
        
        // Language index 1 is the default. A LanguageType above 0 picks its own index, so a
        // LanguageType of 3 gives LanguageList[3], and 0 also falls back to LanguageList[1].
        string language = Global.LanguageList[1];
        if ((int)UserSettings.LanguageType > 0)
        {
            language = Global.LanguageList[(int)UserSettings.LanguageType];
        }
        
        jo_CustomLog["language"] = language;

        return jo_CustomLog.ToJson();
    }
    // 扣除虚拟货币或道具日志
    public static void SendExpendLogMessage(int logtype, int moneyType, float money, uint count, string approach, int itemID, int itemCount)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "10";
        jsonObject["CustomGameLog"] = GetExpendJsonStr(logtype, moneyType, money, count, approach, itemID, itemCount);
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send log msg" + jsonObject.ToJson());
    }
    /// <summary>
    /// Which fields are added depends on logtype. Type 1015 adds "type" from moneyType and
    /// "approach". Type 1009 adds money, a fixed "type" of 1, approach as "item", itemid and
    /// itemcount. Any other logtype leaves all of these out, and moneyType, money, itemID and
    /// itemCount are then unused.
    /// </summary>
    private static JsonData GetExpendJsonStr(int logtype, int moneyType, float money, uint count, string approach, int itemID, int itemCount)
    {
        JsonData jo_CustomLog = new JsonData();
        jo_CustomLog["gameid"] = Singleton<GameSetupXmlClass>.instance.GameID;
        jo_CustomLog["logtype"] = logtype;
        jo_CustomLog["logdate"] = DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss");
        jo_CustomLog["uid"] = Deviceid;
        jo_CustomLog["actorid"] = "-1"; 
        jo_CustomLog["actorlevel"] = 1;
        jo_CustomLog["channel"] = Channel;
        jo_CustomLog["subchannel"] = SubChannel;
        jo_CustomLog["areaid"] = -1;
        if (logtype == 1015)
        {
            jo_CustomLog["type"] = moneyType;
            jo_CustomLog["approach"] = approach;
        }
        else if (logtype == 1009)
        {
            jo_CustomLog["money"] = (double)money;
            jo_CustomLog["type"] = 1;
            jo_CustomLog["item"] = approach;
            jo_CustomLog["itemid"] = itemID;
            jo_CustomLog["itemcount"] = itemCount;
        }
        jo_CustomLog["deviceid"] = Deviceid;
        jo_CustomLog["subtype"] = "";
        jo_CustomLog["opersys"] = Opersys;
        // The unsigned count is widened to long, so values above int.MaxValue stay correct in the
        // JSON.
        jo_CustomLog["count"] = (long)count;
        jo_CustomLog["imei"] = "";

        string language = Global.LanguageList[1];
        if ((int)UserSettings.LanguageType > 0)
        {
            language = Global.LanguageList[(int)UserSettings.LanguageType];
        }
        jo_CustomLog["language"] = language;
        
        jo_CustomLog["edition"] = Singleton<GameSetupXmlClass>.instance.GameVersion;
        return jo_CustomLog.ToJson();
    }

    /// <summary>
    /// Builds the general event log from the stored system-info fields. Like the other builders, it
    /// returns the log as serialized JSON text for the "CustomGameLog" field.
    /// </summary>
    private static string GetJsonStr(int logtype)
    {
        JsonData jo_CustomLog = new JsonData();
        jo_CustomLog["gameid"] = Singleton<GameSetupXmlClass>.instance.GameID;
        jo_CustomLog["logtype"] = logtype;
        jo_CustomLog["logdate"] = DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss");
        jo_CustomLog["channel"] = Channel;
        jo_CustomLog["subchannel"] = SubChannel;
        jo_CustomLog["adchannel"] = AdChannelId;
        jo_CustomLog["adsubchannel"] = AdSubChannelId;
        jo_CustomLog["terminal"] = SystemInfo.deviceModel;
        jo_CustomLog["deviceid"] = Deviceid;
        jo_CustomLog["imei"] = "";
        jo_CustomLog["netsp"] = Netsp;
        jo_CustomLog["opersys"] = Opersys;
        jo_CustomLog["osversion"] = Osversion;
        jo_CustomLog["edition"] = Singleton<GameSetupXmlClass>.instance.GameVersion;
        string language = Global.LanguageList[1];
        if ((int)UserSettings.LanguageType > 0)
        {
            language = Global.LanguageList[(int)UserSettings.LanguageType];
        }
        jo_CustomLog["language"] = language; 
        // Log 1010 is sent with uid "-1" and without actorid, actorlevel, areaid or ip. Every
        // other logtype sends uid as the device ID along with those fixed values.
        if (logtype != 1010)
        {
            jo_CustomLog["actorid"] = "-1";
            jo_CustomLog["actorlevel"] = 1;
            jo_CustomLog["areaid"] = -1;
            jo_CustomLog["ip"] = "";
            jo_CustomLog["uid"] = Deviceid;
            
        }
        else
        {
            jo_CustomLog["uid"] = "-1";
        }
        return jo_CustomLog.ToJson();
    }

    //------------------------------------------------------------
    //发送分享请求
    public static void SendShareMessage(string shareType)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "2001";
        jsonObject["shareType"] = shareType;
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send share msg");
    }
    //------------------------------------------------------------
    //发送推送
    public static void SendPushMessage()
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1004";
        // The push tag is the language name, chosen with the same rule as the log builders: index
        // 1 unless LanguageType is above 0.
        string language = Global.LanguageList[1];
        if ((int)UserSettings.LanguageType > 0)
        {
            language = Global.LanguageList[(int)UserSettings.LanguageType];
        }
        jsonObject["tags"] = language;
        GameSendMessageToSDK(jsonObject.ToJson());

        SingletonMonoBehavior<Logger>.instance.Log("------------ send push msg:" + jsonObject.ToJson());
    }
    //------------------------------------------------------------
    //KT开关
    public static void SendOpenKtMessage(bool enable)
    {
        JsonData jsonObject = new JsonData();
        jsonObject["type"] = "1029";
        // The request is always sent, but enable is combined with the language check, so any
        // language other than ChineseSimplified sends "False" even when true is passed.
        enable &= UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified;
        string isEnable = enable ? "True" : "False";
        jsonObject["isEnable"] = isEnable;
        GameSendMessageToSDK(jsonObject.ToJson());
        SingletonMonoBehavior<Logger>.instance.Log("------------ send open kt msg");
    }
    #endregion
}
