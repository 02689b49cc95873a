/*
 * Game event that stores a weapon type and a material type for a hit sound, is marked ignorable,
 * and does nothing when executed.
 */
using UnityEngine;
/// <summary>
/// 命中声音事件
/// </summary>
public class HitSoundEvent : GameEvent
{
    private int mWeaponType = 0;
    private int mMaterialType = 0;


    public HitSoundEvent(int wt ,int mt)
    { 
        CanIgnore = true;
        mWeaponType = wt;
        mMaterialType = mt;
    }

    override public void Execute()
    {
    }
}
