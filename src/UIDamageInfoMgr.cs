/*
 * Singleton front end for floating combat text. Each call takes a UIDamageInfo from the object
 * pool, initializes it on the actor, tracks it in a list and shows it. Its finish callback
 * untracks it and returns it to the pool.
 */
using System.Collections.Generic;

public class UIDamageInfoMgr : Singleton<UIDamageInfoMgr>
{
    private List<UIDamageInfo> damageInfoList = new List<UIDamageInfo>();

    public void ShowDamage(GameActor owner, float damage, UIDamageInfo.EDamageType type)
    {
        UIDamageInfo dam = ObjectPool.New<UIDamageInfo>();
        dam.Init(owner);
        damageInfoList.Add(dam);
        dam.Show(damage, type, delegate()
        {
            damageInfoList.Remove(dam);
            ObjectPool.Delete<UIDamageInfo>(dam);
        });
    }

    public void ShowText(GameActor owner, string text, UIDamageInfo.EDamageType type)
    {
        UIDamageInfo dam = ObjectPool.New<UIDamageInfo>();
        dam.Init(owner);
        damageInfoList.Add(dam);
        dam.Show(text, type, delegate ()
        {
            damageInfoList.Remove(dam);
            ObjectPool.Delete<UIDamageInfo>(dam);
        });
    }
}
