/*
 * Shows a timed hint whose sprite fills from empty over a duration given at open. It also shows an
 * optional skill button whose press and release are forwarded to the input manager as the
 * skill-attack key.
 */
using UnityEngine;

public class BattleQteTipsWindow : SingletonWindow<BattleQteTipsWindow>
{
    private GameObject mbutton;
    private float mDuration;
    private float mCurTime;
    private UISprite mhintSpr;

    //------------------------------------------------------------------------
    public BattleQteTipsWindow()
    {
    }

    //------------------------------------------------------------------------
    protected override void OnRegisterComponents()
    {
        RegisterComponent("button_skill");
    }


    //------------------------------------------------------------------------
    protected override void OnInit()
    {
        base.OnInit();
        mbutton = GetComponent("button_skill");
        mhintSpr = GetComponent<UISprite>("hint");
    }

    //------------------------------------------------------------------------
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);

        if(mbutton)
        {
            // Parameters[0] is a bool that shows or hides the skill button. Parameters[1] must be
            // a boxed float: the fill duration, in the same units as deltaTime.
            mbutton.SetActive((bool)Parameters[0]);
        }

        mDuration = (float)Parameters[1];
        mCurTime = 0;
    }

    //------------------------------------------------------------------------
    protected override void OnUpdate(float deltaTime)
    {
        mCurTime += deltaTime;
        if (mhintSpr != null)
        {
            // Fill grows linearly with elapsed time. With mDuration 2 and 0.5 elapsed it is 0.25,
            // and it reaches 1 when elapsed time equals mDuration.
            mhintSpr.fillAmount = mCurTime / mDuration;
        }
    }

    //------------------------------------------------------------------------
    protected override void OnPress(string path, GameObject gameObj, bool bPress)
    {
        if (path == "button_skill")
        {
            // Press maps to key down and release to key up, so holding the button holds the key.
            if(bPress)
            {
                InputMgr.Instance.OnKeyDown(EKeyList.KL_SkillAttack);
            }
            else
            {
                InputMgr.Instance.OnKeyUp(EKeyList.KL_SkillAttack);
            }
        }
    }
}
