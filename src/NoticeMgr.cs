/*
 * Decides when to send a notice through GameSDK for a given screen or event type. PlayKTplayLink
 * loads the type's data_KTplayer row and keeps a show count for that type in UserMgr, for all time
 * when showType is 1 and per day when it is 2. It then sends the kTPlayerLs entry whose functionLs
 * count equals the stored count, if the matching targetUserLs condition holds. KTLink only checks
 * that a menu row exists.
 */
using UnityEngine;

public class NoticeMgr:Singleton<NoticeMgr>
{
    public enum EnoticeType
    {
        select_type = 0,            //选角界面
        challenge_fail_type = 1,    //挑战失败
        recharge_type = 2,          //充值后出提醒
        unlock_role_type = 3,       //解锁主角
        on_challenge = 4,           //每天挑战出现提示
        on_battle = 5,              //闯关界面
    }


    public enum EnoticeTargetUserType
    {
        all_type = 0,               //全部展示 
        win_times = 1,              //云顶之巅连胜N场   Param:     连胜次数
        recharge_number = 2,        //充值次数大于N次   //param:    充值次数
        money_number = 3,           //金币数量大于N个   //param:    对应金币个数
        show_adv_time = 4,          //弹窗广告时间间隔大于N秒   

    }

    /// <summary>
    /// Shared by PlayKTplayLink and GetShowType, which reloads it for the same type on each call.
    /// </summary>
    data_KTplayer m_table;

    public void PlayKTplayLink(EnoticeType type)
    {
        int index = 0;
        m_table = data_KTplayerManager.instance.Find((byte)type);

        if (m_table == null)
        {
            Logger.instance.Log(string.Format("没有此类型的插屏条件"));
            return;
        }

        int curTime = 0;
        // The last functionLs count acts as the cap; a stored count above it stops the method
        // before updating, unless the cap is 0.
        int maxTime = m_table.functionLs.list[m_table.functionLs.list.Count - 1];
        if (Singleton<UserMgr>.instance.GetKTplayData(type) != null)
        {
            // A showType of 0 or less turns notices off for this type once its data exists; a
            // value above 2 skips the counter and runs the match loop with curTime 0.
            if (GetShowType(type) <= 0)
            {
                return;
            }

            if (GetShowType(type) == 1)
            {
                curTime = Singleton<UserMgr>.instance.GetKTplayData(type).Times;
                if (curTime > maxTime && maxTime!=0)
                {
                    return;
                }
                Singleton<UserMgr>.instance.UpdateKTplayData(type);
            }
            else if (GetShowType(type) == 2)
            {
                // For daily counting, data from an earlier day is reset first, so the count starts
                // over each day.
                System.DateTime time = Utility.GetTime(Singleton<UserMgr>.instance.GetKTplayData(type).DateTime);
                if (Utility.IsToday(time))
                {
                    curTime = Singleton<UserMgr>.instance.GetKTplayData(type).Times;
                    if (curTime > maxTime && maxTime != 0)
                    {
                        return;
                    }
                    Singleton<UserMgr>.instance.UpdateKTplayData(type);
                }
                else
                {
                    Singleton<UserMgr>.instance.ResetKTplayData(type);
                    curTime = Singleton<UserMgr>.instance.GetKTplayData(type).Times;
                    if (curTime > maxTime && maxTime != 0)
                    {
                        return;
                    }
                    Singleton<UserMgr>.instance.UpdateKTplayData(type);
                }
            }
        }
        else
        {
            // The first call only creates the data and counts from its initial value, without the
            // showType or cap checks.
            Singleton<UserMgr>.instance.InitKTplayData(type);
            curTime = Singleton<UserMgr>.instance.GetKTplayData(type).Times;
            Singleton<UserMgr>.instance.UpdateKTplayData(type);
        }
        // curTime is read before UpdateKTplayData runs, so matching uses the count as stored on
        // entry: with functionLs 1, 3, 5 and a stored count of 3, the entry at index 1 is sent.
        foreach (int time in m_table.functionLs.list)
        {
           

            if (curTime == time)
            {
                if (GetTargetUser(m_table, index))
                {
                    Logger.instance.Log("发送ktplay请求" + type);
                    GameSDK.SendKTNoticeMessage(m_table.kTPlayerLs.list[index]);    
                }
            }

            index++;
        }

        
    }

    int GetShowType(EnoticeType type)
    {
        m_table = data_KTplayerManager.instance.Find((byte)type);
        if (m_table == null)
        {
            Logger.instance.Log(string.Format("没有此类型的插屏条件"));
            return -1;
        }
        return m_table.showType;
    }

    bool GetTargetUser(data_KTplayer table,int index)
    {
        bool result = false;
        // An index past the end of targetUserLs falls back to its first condition.
        if (index >= table.targetUserLs.list.Count)
        {
            index = 0;
        }
        switch ((EnoticeTargetUserType)table.targetUserLs.list[index].type)
        {

            case EnoticeTargetUserType.all_type:
                {
                    result = true;
                    break;
                }
            case EnoticeTargetUserType.money_number:
                {
                    result = Singleton<UserMgr>.instance.CurrentUser.Gold >= table.targetUserLs.list[index].param;
                    break;
                }
            // The recharge count and ad interval conditions always pass here; an unknown type
            // fails.
            case EnoticeTargetUserType.recharge_number:
                {
                    result = true;
                    break;
                }
            case EnoticeTargetUserType.show_adv_time:
                {
                    result = true;
                    break;
                }
            case EnoticeTargetUserType.win_times:
                {
                    result = Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes >= table.targetUserLs.list[index].param;
                    break;
                }
        }

        return result;
    }

    //股利链接跳转
    public void KTLink(int linkID)
    {
        // Logs an error when no menu row has this ID.
        data_Menu data = data_MenuManager.instance.Find((uint)linkID);
        if (data == null)
        {
            Logger.instance.Error("没有此深度链接ID  : " + linkID);
            return;
        }
    }

}
