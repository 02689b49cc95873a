/*
 * Offers the player a paid revive after a challenge failure, or a give-up that opens the count
 * panel. OnOpen reads global setup row 0, picks the cost entry whose times equals ReviveCount + 1,
 * and caches it in _table for the revive click. The revive click pays with Stone, Gold or an
 * inventory item, depending on the item's type. Only after payment succeeds does it reset HP, set
 * the ChallengeDataManage flags, raise ReviveCount and change back to the challenge stage.
 */
using UnityEngine;

public class ReviveWindow : SingletonWindow<ReviveWindow>
{
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_giveup");
        RegisterComponent("btn_fuhuo");
        
    }
    UILabel _label;
    protected override void OnInit()
    {
        _label = GetComponent<UILabel>("lab_store_tips");
       
    }
    protected override void OnOpen(params object[] Parameters)
    {
        data_GlobalSetup gTable = data_GlobalSetupManager.instance.Find(0);
        if (gTable == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误，data_GlobalSetup 没有0 这个数据！\n");
            return;
        }
        // Example: after two revives ReviveCount is 2, so the entry with times 3 is wanted; if the
        // list defines only times 1 and 2, the last entry is used, so its cost applies to every
        // later revive.
        int times = Singleton<ChallengeDataManage>.instance.ReviveCount + 1;
        data_GlobalSetup.ChallengeResurgenceCostItemData temp = gTable.challengeResurgenceCostItemLs.list.Find(
            (lhs) => { return lhs.times == times; });
        if (temp == null)
        {
            temp = gTable.challengeResurgenceCostItemLs.list[gTable.challengeResurgenceCostItemLs.list.Count - 1];
        }
        _table = temp;
        if (_label != null)
        {
            _label.text = string.Format(Utility.GetWordString("消耗{0}魂石复活"),temp.count);
        }

        // When the revive must be declined automatically, the flag is cleared first so that it
        // acts only once. The count panel then opens with the saved IsWinExit value and this
        // window closes at once.
        if (Singleton<ChallengeDataManage>.instance.IsNeedCancelRevive)
        {
            Singleton<ChallengeDataManage>.instance.IsNeedCancelRevive = false;
            SingletonWindow<ChallengeModeWindow>.Get().OpenCountPanel(Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsWinExit, false);
            Close();
           
        }
    }
    /// <summary>
    /// Cost entry chosen in OnOpen; the revive click reads its itemID and count.
    /// </summary>
    data_GlobalSetup.ChallengeResurgenceCostItemData _table;
    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path == "btn_giveup")
        {
            
            if (Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null)
            {
                // Clearing IsException stops the mode select window from offering to resume this
                // run.
                Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsException = false;
            }
            SingletonWindow<ChallengeModeWindow>.Get().OpenCountPanel(false, true);
            Close();
        }
        else if (path == "btn_fuhuo")
        {
            data_ItemBase itemtable = data_ItemBaseManager.instance.Find(_table.itemID);
            if (itemtable == null)
            {
                SingletonMonoBehavior<Logger>.instance.Error("错误，data_ItemBase 没有 {0} 这个数据！\n", _table.itemID);
                return;
            }
            // mainType 1 is currency: subType 0 is paid as Stone and subType 1 as Gold. Any other
            // item is taken from the inventory with DecItem. Each failed payment shows a tip and
            // returns before any revive state changes.
            if (itemtable.mainType == 1 && itemtable.subType == 0)
            {
               
                bool paid = Singleton<MainPackage>.instance.UseCurrency(_table.count, GameDef.EMoneyType.Stone,null,false);
                if (!paid)
                {
                    string str = Utility.GetWordString(73);
                    TipsWindow.ShowTips(str, string.Empty, (int)TipsWindow.ShowType.TipsWindow);
                    return;
                }
                // The third argument uses integer division, so a cost of 25 is logged as 2.
                GameSDK.SendExpendLogMessage(1009, 1, _table.count / 10, _table.count, Global.LogMessageList[6], 0, 1);
            }
            else if (itemtable.mainType == 1 && itemtable.subType == 1)
            {

                bool paid = Singleton<MainPackage>.instance.UseCurrency(_table.count, GameDef.EMoneyType.Gold,null,false);
                if (!paid)
                {
                    string str = Utility.GetWordString(70);
                    TipsWindow.ShowTips(str, string.Empty, (int)TipsWindow.ShowType.TipsWindow);
                    return;
                }
            }
            else
            {
                bool paid = Singleton<MainPackage>.instance.DecItem(_table.itemID, (int)_table.count);
                if (!paid)
                {
                    // The shortage text shows the item name, then the needed count and the held
                    // count, so needing 3 while holding 1 reads 3/1.
                    string str = Utility.GetWordString("道具不足 " + string.Format("{0} {1}/{2}",
                        Utility.GetWordString(itemtable.nameIndex),
                        _table.count,
                        Singleton<MainPackage>.instance.GetItemCount(_table.itemID)));
                    TipsWindow.ShowTips(str, string.Empty, (int)TipsWindow.ShowType.TipsWindow);
                    return;
                }
            }
            // ReviveCount grows below, so the next OnOpen picks the cost entry for the following
            // revive.
            Singleton<ChallengeDataManage>.instance.DoResetHp();
            if (Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData != null)
            {
                Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData.IsWinExit = true;
            }
            Singleton<ChallengeDataManage>.instance.IsWinExit = true;
            Singleton<ChallengeDataManage>.instance.IsShowTips = false;
            Singleton<ChallengeDataManage>.instance.Revive = true;
            Singleton<ChallengeDataManage>.instance.ReviveCount++;
            Global.ChangeGameStage(GameDef.EGameStage.challenge_stage);
        }
    }
}
