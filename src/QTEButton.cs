/*
 * Base for the quick-time prompts. It owns a cloned UI object, a lifetime timer and the table row,
 * and turns the outcome into buffs, an action change, an optional effect and a callback. The
 * expected order is Init, which clones the template, then SetParam, which starts the timer and
 * lets a subtype wire its input in _SetParam. OnUpdate then advances time, calls UpdateTimer and
 * ends the prompt at timeout. Completed reports a win; End reports a loss unless a win came first.
 * Either outcome sets OutOfData so the owner can pool the object.
 */
using UnityEngine;

/// <summary>
/// 快速反应按钮基类
/// </summary>
public abstract class QTEButton : IPoolable
{
    private Utility.VoidDelegate OnSuccessCallBack;
    private Utility.VoidDelegate OnFailedCallBack;

    /// <summary>
    /// Set by OnSuccess or OnFailed once an outcome has been applied. The owner polls it to know
    /// when to pool the prompt.
    /// </summary>
    private bool mOutOfData = false;
    /// <summary>
    /// Done marks the timer stopped by End, and Success records a win from Completed. Completed
    /// counts as a win only while Done is false.
    /// </summary>
    private bool mDone = false;
    private bool mSuccess = false;
    private EType mControlType = EType.Btn_Click;
    private GameObject mGameObj = null;
    /// <summary>
    /// Lifetime in seconds, taken from the table's lifetime in milliseconds. mCurTime is the time
    /// elapsed since SetParam.
    /// </summary>
    private float mTotalTime;
    private float mCurTime;

    private GameActor mActor;
    private QTEBase mTable;

    public enum EType
    {
        Btn_Click = 0,      //单人单击按钮
        Btn_ClickCount = 1, //单人多击按钮
        Btn_TimeLimit = 2,  //在指定时间内单击按钮
        Sld_Click = 3,      //单人单击滑动条
        Sld_Count = 4,      //单人多击滑动条
        Sld_TimeLimit = 5,  //在指定时间内滑动滑动条
    }

    //-----------------------------------------------
    protected QTEButton()
    {
    }

    //------------------------------------------------------------------------
    public QTEBase Table
    {
        get
        {
            return mTable;
        }
    }

    //------------------------------------------------------------------------
    public bool OutOfData
    {
        get
        {
            return mOutOfData;
        }
    }

    //------------------------------------------------------------------------
    public Utility.VoidDelegate SuccessCallBack
    {
        get
        {
            return OnSuccessCallBack;
        }
        set
        {
            OnSuccessCallBack = value;
        }
    }

    //------------------------------------------------------------------------
    public Utility.VoidDelegate FailedCallBack
    {
        get
        {
            return OnFailedCallBack;
        }
        set
        {
            OnFailedCallBack = value;
        }
    }

    //------------------------------------------------------------------------
    public GameActor Actor
    {
        get
        {
            return mActor;
        }
    }

    //------------------------------------------------------------------------
    public float TotalTime
    {
        get
        {
            return mTotalTime;
        }
        set
        {
            mTotalTime = value;
        }
    }

    //------------------------------------------------------------------------
    public GameObject GameObj
    {
        get
        {
            return mGameObj;
        }
    }

    //------------------------------------------------------------------------
    public EType ControlType
    {
        get
        {
            return mControlType;
        }
        set
        {
            mControlType = value;
        }
    }

    //------------------------------------------------------------------------
    public bool Success
    {
        get
        {
            return mSuccess;
        }
        set
        {
            mSuccess = value;
        }
    }

    //------------------------------------------------------------------------
    public bool Done
    {
        get
        {
            return mDone;
        }
        set
        {
            mDone = value;
        }
    }

    //------------------------------------------------------------------------
    public void Init(GameActor actor, GameObject go, Vector3 pos, Vector3 rot)
    {
        // With a null template or actor the method returns before setting anything, leaving
        // GameObj and Actor as they were.
        if (go == null || actor == null)
        {
            return;
        }

        mActor = actor;
        mGameObj = Utility.Instantiate(go) as GameObject;
        // The clone is attached under the template's own parent, so pos and rot are local to the
        // same node that holds the hidden templates.
        Utility.SetIdentityChild(go.transform.parent.gameObject, mGameObj);
        mGameObj.SetActive(true);
        mGameObj.transform.localPosition = pos;
        mGameObj.transform.localRotation = Quaternion.Euler(rot);
    }

    //------------------------------------------------------------------------
    public void SetParam(QTEBase table)
    {
        mTable = table;
        // The table's lifetime is in milliseconds, so 3000 gives a TotalTime of 3 seconds.
        // Resetting mCurTime here restarts the timer on a pooled instance.
        TotalTime = table.lifetime * 0.001f;
        mCurTime = 0;
        _SetParam(table);
    }

    //------------------------------------------------------------------------
    public virtual void OnUpdate(float deltaTime)
    {
        if (!Done)
        {
            // Time advances by the clock manager's real delta time, not by the deltaTime argument.
            mCurTime += Singleton<ClockMgr>.instance.RealDeltaTime;
            UpdateTimer(mCurTime);
            // When elapsed time reaches TotalTime the prompt ends. End sets Done, so the timer
            // stops advancing on later updates.
            if (mCurTime >= TotalTime)
            {
                End();
            }
        }
    }

    //---------------------------------------------
    protected virtual void _SetParam(QTEBase table)
    {
    }

    //------------------------------------------------------------------------
    protected virtual void Completed()
    {
        // A completion counts only while the timer is still running. Once End has set Done, a late
        // Completed leaves Success false and applies nothing.
        Success = !Done;
        if (Success)
        {
            OnSuccess();
        }
    }

    //------------------------------------------------------------------------
    protected virtual void End()
    {
        Done = true;
        TotalTime = 0;
        // If Completed already won, End only stops the timer; otherwise the prompt fails.
        if (!Success)
        {
            OnFailed();
        }
    }

    //------------------------------------------------------------------------
    protected void OnSuccess()
    {
        // Buffs, the action change and the effect apply only when an actor was given to Init. The
        // callback runs and OutOfData is set either way.
        if (Actor != null)
        {
            for (int i = 0; i < Table.successBuff.list.Count; ++i)
            {
                Actor.AddBuff(Table.successBuff.list[i]);
            }

            Actor.SimpleChangeAction(Table.successAction);

            if (!string.IsNullOrEmpty(Table.successEffect))
            {
                // The effect is a child node of the prompt's clone, named by the table. A copy is
                // unparented and placed at the child's world position and rotation, so it is
                // outside GameObj's hierarchy when Delete destroys that.
                GameObject effect = Utility.FindNode(GameObj, Table.successEffect);
                if (effect)
                {
                    GameObject inst = Utility.Instantiate(effect) as GameObject;
                    inst.transform.parent = null;
                    inst.transform.position = effect.transform.position;
                    inst.transform.rotation = effect.transform.rotation;
                    inst.SetActive(true);
                }
            }
        }

        if (SuccessCallBack != null)
        {
            SuccessCallBack();
        }

        mOutOfData = true;
    }

    //------------------------------------------------------------------------
    protected void OnFailed()
    {
        if (Actor != null)
        {
            for (int i = 0; i < Table.failedBuff.list.Count; ++i)
            {
                Actor.AddBuff(Table.failedBuff.list[i]);
            }

            Actor.SimpleChangeAction(Table.failedAction);

            if (!string.IsNullOrEmpty(Table.failedEffect))
            {
                GameObject effect = Utility.FindNode(GameObj, Table.failedEffect);
                if (effect)
                {
                    GameObject inst = Utility.Instantiate(effect) as GameObject;
                    inst.transform.parent = null;
                    inst.transform.position = effect.transform.position;
                    inst.transform.rotation = effect.transform.rotation;
                    inst.SetActive(true);
                }
            }
        }

        if (FailedCallBack != null)
        {
            FailedCallBack();
        }

        mOutOfData = true;

    }

    //------------------------------------------------------------------------
    protected virtual void UpdateTimer(float curTime)
    {
    }

    //------------------------------------------------------------------------
    public void Create()
    {

    }

    //------------------------------------------------------------------------
    public void New()
    {

    }

    //------------------------------------------------------------------------
    public void Delete()
    {
        // Resets the flags for pool reuse. The table, timer and callbacks are replaced on the next
        // use through SetParam and the callback setters.
        Utility.Destroy(GameObj);
        Success = false;
        Done = false;
        mActor = null;
        mOutOfData = false;
    }
}
