/*
 * A story event that checks the player's story gold or troops against thresholds from its table
 * parameters and stores the result in Success. Parameters come in triples of asset type, change
 * type and signed value, and the sign of the value picks the direction of the comparison.
 */
using UnityEngine;

public class StoryAssetCompareEvent : StoryEventBase {

    public StoryAssetCompareEvent():base()
    {

    }

    public override EStoryTargetType StoryTargetType
    {
        get
        {
            return EStoryTargetType.AssetCompare;
        }
    }

    protected override void _DoEvent()
    {
        data_StoryEvent.TargetTypeData tDT = EventTable.targetTypeDt;
        // More than three parameters means two triples, at 0–2 and 3–5, so such a list must hold
        // six. A triple whose asset type is none passes, and both triples must pass.
        if (tDT.paramLs.list.Count > 3)//如果大于3 代表有两对对比参数，我们默认为前后俩比较  其他情况不予考虑
        {
            EStoryAssetType style = (EStoryAssetType)tDT.paramLs.list[0];
            EStoryChangeType changeType = (EStoryChangeType)tDT.paramLs.list[1];
            float val = (float)tDT.paramLs.list[2];
            bool Result1 = style == EStoryAssetType.none ? true : _CheckAsset(style, changeType, val);

            style = (EStoryAssetType)tDT.paramLs.list[3];
            changeType = (EStoryChangeType)tDT.paramLs.list[4];
            val = (float)tDT.paramLs.list[5];
            bool Result2 = style == EStoryAssetType.none ? true : _CheckAsset(style, changeType, val);

            Success = (Result1 && Result2);

        }
        else
        {
            // A single triple is checked directly, even when its type is none, which _CheckAsset
            // answers with true.
            EStoryAssetType style = (EStoryAssetType)tDT.paramLs.list[0];
            EStoryChangeType changeType = (EStoryChangeType)tDT.paramLs.list[1];
            float val = (float)tDT.paramLs.list[2];
            Success = _CheckAsset(style, changeType, val);

        }

        SingletonMonoBehavior<Logger>.instance.Log("事件执行 : 资源对比 {0} !\n", Success);
    }

    private bool _CheckAsset(EStoryAssetType ast, EStoryChangeType ctt, float val)
    {
        // The sign of val picks at-least or at-most, and its magnitude is the threshold: 300
        // requires StoryGold >= 300 and -300 requires StoryGold <= 300. A val of 0 falls to the
        // at-most branch.
        float persent = Mathf.Abs(val);

        //金币的情况
        if (ast == EStoryAssetType.gold)
        {
            SingletonMonoBehavior<Logger>.instance.Log("金币{0}  数值{1}", Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold, persent);
            if (val > 0)
            {
                //是否大于等于persent
                return Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold >= persent;
            }
            else // 是否小于等于 persent
            {
                return Singleton<UserMgr>.instance.CurrentUser.UserData.StoryGold <= persent;
            }
        }
        //兵力的情况
        if (ast == EStoryAssetType.solider)
        {
            SingletonMonoBehavior<Logger>.instance.Log("兵力{0}  数值{1}", Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops, persent);
            if (val > 0)
            {
                //是否大于等于persent
                return Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops >= persent;
            }
            else // 是否小于等于 persent
            {
                return Singleton<UserMgr>.instance.CurrentUser.UserData.StoryTroops <= persent;
            }
        }
        // Asset types other than gold and soldier always pass.
        return true;
    }

    protected override void _UpdateEvent(float deltaTime)
    {

    }

    protected override void _EndEvent()
    {
    }
}
