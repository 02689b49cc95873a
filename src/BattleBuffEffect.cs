/*
 * Turns a buff script command of the form name(params) into an effect that can be applied to an
 * actor and later undone. Init splits the command once. ActiveEffect then handles the two built-in
 * commands in EffectCmd and sends any other name to ExeScript. BreakEffect undoes only the
 * built-in ones, and only when AutoReset is set. It works on the actor recorded by the last
 * ActiveEffect, so it must come after at least one activation. The pool's Delete clears the parsed
 * command and flags so the object can be reused.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using static GameDef;

public class BattleBuffEffect :IPoolable
{
    #region Attri
    public string ParamStr
    {
        get { return mParamStr; }
    }
    public string Scriptname
    {
        get { return mScriptname; }
    }
    public GameActor RealActor
    {
        get { return mRealActor; }
    }
    public GameActor Owner
    {
        get { return mOwner; }
        set { mOwner = value; }
    }
    public EBuffEffectActiveType ActiveType
    {
        get { return mActiveType; }
        set { mActiveType = value; }
    }
    public bool AutoReset
    {
        get { return mAutoReset; }
        set { mAutoReset = value; }
    }
    #endregion
    #region Method
    /// <summary>
    /// Expects a '(' and a closing character after the parameters. For example, "add_attr(3, 1, 0,
    /// 10)" gives the name "add_attr" and the parameters "3, 1, 0, 10". A null or empty command
    /// leaves the previous values untouched.
    /// </summary>
    public void Init(string scriptCmd)
    {
        if(string.IsNullOrEmpty(scriptCmd))
            return;

        string[] strs = scriptCmd.Split('(');
        mScriptname = strs[0];

        string pstr = strs[1];
        mParamStr = pstr.Remove(pstr.Length-1);
    }
    
    public void ActiveEffect(GameActor other,BattleBuff parentBuff)
    {
        // The effect lands on the given actor when there is one, and otherwise on Owner.
        // BreakEffect later reverts on this same actor.
        mRealActor =  (other!=null)?other:Owner;

        switch (mScriptname)
        {
            case EffectCmd.CMD_01:
                // Splitting on both ',' and ' ' and dropping empty entries makes "3, 1" and "3,1"
                // parse the same.
                string[] pstrs = mParamStr.Split(", ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                EAttrType type = (EAttrType)(int.Parse(pstrs[0]));
                // The parameters are attribute type, auto-reset flag, percentage flag and amount.
                // The two flags count as on when they are above zero.
                AutoReset = int.Parse(pstrs[1]) > 0 ? true : false;
                bool isscale = int.Parse(pstrs[2]) > 0 ? true : false;
                int para = int.Parse(pstrs[3]);

                // For a percentage, take an attribute of 200, an amount of 10 and AddtiveLevel 2:
                // 200*10*0.01*2 gives 40. As a flat amount the same numbers give 10*2 = 20.
                float value = (isscale) ? (RealActor.Attribute.GetAttribute(type) * para * 0.01f * parentBuff.AddtiveLevel) : (para*parentBuff.AddtiveLevel);

                if(AutoReset)
                {
                    // The negated amounts are accumulated so BreakEffect can undo everything that was added.
                    mResetVal -= value;
                }
                else
                    mResetVal = 0;

                // Morale goes through AddMorale rather than the attribute table.
                if(type == EAttrType.TypeMorale)
                {
                    RealActor.AddMorale(value);
                }
                else
                {
                    RealActor.Attribute.AddAttribute(type, value);
                }
                
                break;
            case EffectCmd.CMD_02:
                string[] pstrs1 = mParamStr.Split(", ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                float lerpval = float.Parse(pstrs1[0]);
                // The material value is always put back to zero when the buff ends.
                AutoReset = true;
                
                SkinnedMeshRenderer obj = Utility.FindNode<SkinnedMeshRenderer>(RealActor.Get_Model(), "niu_01");
                if(obj)
                {
                    // This writes to sharedMaterial, so every renderer using that material sees
                    // the new value.
                    obj.sharedMaterial.SetFloat("_m2lerp", lerpval);
                }

                break;
            default:
                // The last argument is null. Commands handled here have nothing for BreakEffect to
                // undo.
                Singleton<ExeScript>.instance.ExeScriptCmd(mScriptname, mParamStr, RealActor, null);
                break;
        }
    }

    public void BreakEffect()
    {
        if(AutoReset)
        {
            switch(mScriptname)
            {
                case EffectCmd.CMD_01:
                    string[] pstrs = mParamStr.Split(", ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    EAttrType type = (EAttrType)(int.Parse(pstrs[0]));

                    // Reverts on the actor ActiveEffect applied to.
                    RealActor.Attribute.AddAttribute(type, mResetVal);
                    mResetVal = 0;
                    
                    break;
                case EffectCmd.CMD_02:

                    string[] pstrs1 = mParamStr.Split(", ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    float lerpval = float.Parse(pstrs1[0]);
                   
                    SkinnedMeshRenderer obj = Utility.FindNode<SkinnedMeshRenderer>(RealActor.Get_Model(), "niu_01");
                    if(obj)
                    {
                        obj.sharedMaterial.SetFloat("_m2lerp", 0);
                    }

                    break;
                default:
                    // Reached only when AutoReset was set for a command other than the two
                    // built-in ones.
                    SingletonMonoBehavior<Logger>.instance.Error("错误的重置BUFF效果 : {0}!\n",mScriptname);
                    break;
            }
        }
    }

    private void _Clear()
    {
        mOwner = null;
        mResetVal = 0;
        mAutoReset = false;
        mScriptname = string.Empty;
        mParamStr = string.Empty;
        mActiveType = EBuffEffectActiveType.TypeNone;
    }

    void IPoolable.Create()
    {
    }
    void IPoolable.New()
    {
    }
    void IPoolable.Delete()
    {
        _Clear();
    }
    #endregion
    /// <summary>
    /// These names are matched in both ActiveEffect and BreakEffect, so renaming one changes both
    /// paths.
    /// </summary>
    public static class EffectCmd
    {
        public const string CMD_01 = "add_attr";
        public const string CMD_02 = "niu_01_mat";
    }
    #region Member
    EBuffEffectActiveType mActiveType = EBuffEffectActiveType.TypeNone;
    string mScriptname = string.Empty;
    string mParamStr = string.Empty;
    bool mAutoReset = false;
    /// <summary>
    /// Holds the running sum of negated amounts. Two activations of 40 leave -80 here, which
    /// BreakEffect adds back in one call.
    /// </summary>
    float mResetVal = 0;

    GameActor mOwner = null; 
    GameActor mRealActor = null;
    #endregion
}
