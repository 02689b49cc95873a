/*
 * Handles rewarded video ads by slot index, looked up in the video ad table. PlayAdv records the
 * slot, asks GameSDK to play it and pauses background music when ads are available.
 * RefreshAdvReward, run afterwards, restores the music of an open duel or challenge window, grants
 * the slot's award for every slot but 2, and refreshes the window tied to slot 2 or 4. GetReward
 * checks a slot's condition.
 */
using System.Collections.Generic;
using Network;
using UnityEngine;

public class AdvMgr : Singleton<AdvMgr>
{
    private enum EAdvRewardType
    {
        None,
        MaxWinTimes,//最大连胜
    }
    public static int MAINADVINDEX = 1;
    public static int CHESTADVINDEX = 2;//宝箱广告
    public static int RECHARGEADVINDEX = 3;//物品铺广告
    public static int CHALLENGLEADVINDEX = 4;

    private data_VideoAD mTable;

    /// <summary>
    /// Holds only the slot of the latest PlayAdv, which RefreshAdvReward reads back.
    /// </summary>
    public List<int> AdvList = new List<int>();

    public void InitAdv()
    {
    }

    public bool GetReward(int advIndex)
    {
        bool result = true;
        mTable = data_VideoADManager.instance.Find((byte)advIndex);
        if (mTable == null)
        {
            SingletonMonoBehavior<Logger>.instance.Log("没有此广告位");
            return false;
        }
        switch ((EAdvRewardType)mTable.conditionDt.type)
        {
            case EAdvRewardType.MaxWinTimes:
                TipsWindow.ShowTips(Utility.GetWordString(42u, mTable.conditionDt.param), string.Empty);
                // The slot passes only while the user's best win streak does not exceed the table
                // parameter. Example: parameter 5 passes at streaks 0 to 5. The tip shows either
                // way.
                result = mTable.conditionDt.param >= Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes;
                break;
            default:
                result = true;
                break;
        }
        return result;
    }

    public void SaveAdvCDTime(int advIndex)
    {
        mTable = data_VideoADManager.instance.Find((byte)advIndex);
    }

    public void AddAdvAward(int advIndex)
    {
        mTable = data_VideoADManager.instance.Find((byte)advIndex);
        Singleton<AwardManage>.instance.GetAward(mTable.awardID);
    }

    public float GetCDTime(int advIndex)
    {
        return 0f;
    }

    public void RefreshAdvReward()
    {
       ResertAudio();
       
        // Reads the slot PlayAdv stored. If PlayAdv was never called, the list is empty and
        // indexing throws.
        int advIndex = AdvList[0];
        SaveAdvCDTime(advIndex);
        if (advIndex != 2)
        {
            UnityEngine.Debug.Log("unity advert log : 观看的广告ID==" + advIndex);
            AddAdvAward(advIndex);
        }
        switch (advIndex)
        {
            case 1:
                break;
            case 2:
                SingletonWindow<ChallengeModeWindow>.Get().RefreshChallengeAdvReward(advIndex);
                break;
            case 4:
                SingletonWindow<RechargeWindow>.Get().RefreshHunShi();
                break;
        }
    }

    public void PlayAdv(int advIndex)
    {
        AdvList.Clear();
        AdvList.Add(advIndex);
        GameSDK.SendPlayAdvertisement(advIndex);
        if (GameSDK.hasAvailableAds)
        {
            Singleton<FModAudioManager>.instance.StopBgm();
        }
    }

    private void ResertAudio()
    {
        if (SingletonWindow<DuelModelWindow>.Get() != null && SingletonWindow<DuelModelWindow>.Get().IsOpened == true)
        {
            Singleton<FModAudioManager>.instance.PlayBgm(SingletonWindow<DuelModelWindow>.Get().WindowObject.GetComponent<FMOD_PlayBgm>().SoundName);
        }
        if (SingletonWindow<ChallengeModeWindow>.Get() != null && SingletonWindow<ChallengeModeWindow>.Get().IsOpened == true)
        {
            Singleton<FModAudioManager>.instance.PlayBgm(SingletonWindow<ChallengeModeWindow>.Get().WindowObject.GetComponent<FMOD_PlayBgm>().SoundName);
        }
    }

    public void Update(float deltaTime)
    {
    }
}
