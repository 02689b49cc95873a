/*
 * Side bar of function buttons: escape, rewarded ad, gift and settings. OnOpen hides all four,
 * then in most modes shows the ad button only when the main ad has no cooldown left. OnUpdate
 * counts that cooldown down and brings the button back at zero. ChangeDepth lifts or lowers the
 * window and its inner panel relative to another window.
 */
using UnityEngine;

public class FunctionWindow : SingletonWindow<FunctionWindow>
{
    GameObject m_btn_kt;                        //快逃
    GameObject m_btn_guanggao;                    //广告
    GameObject m_btn_gift;                      //福利礼包
    GameObject m_btn_set;                       //设置按键

    UIPanel m_panel;

    float m_adv_main_cd_time;
    int m_depth;

    int index = 0;
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_kt"); //快逃
        RegisterComponent("btn_guanggao");  //广告
        RegisterComponent("btn_gift");  //礼包
        RegisterComponent("btn_set");  //设置

    }
    protected override void OnInit()
    {
        base.OnInit();

        m_btn_kt = GetComponent("Panel/btn_kt");
        m_btn_guanggao = GetComponent("Panel/btn_guanggao");
        m_btn_gift = GetComponent("Panel/btn_gift");
        m_btn_set = GetComponent("Panel/btn_set");
        m_panel = this.GetComponent<UIPanel>("Panel");
    }
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        // Parameters[0] must be a boxed int. Modes 2 and 3 leave every button hidden and skip
        // reading the ad cooldown.
        index = (int)Parameters[0];
        m_btn_kt.SetActive(false);
        m_btn_gift.SetActive(false);
        m_btn_guanggao.SetActive(false);
        m_btn_set.SetActive(false);
        if(index == 3 || index ==2)
        {
            return;
        }

        m_adv_main_cd_time = AdvMgr.instance.GetCDTime(AdvMgr.MAINADVINDEX);
        ShowCDTime(m_adv_main_cd_time > 0.0f);
    }
    

    public void ChangeDepth(int depth,bool isAdd=true)
    {
        
        // Example: depth 10 puts the window panel at 11 and the inner Panel at 12 and records 10,
        // so a later call with isAdd false subtracts 10 and leaves them at 1 and 2.
        if(isAdd)
        {
            WindowObject.GetComponent<UIPanel>().depth = depth + 1;
            m_panel.depth = depth + 2;

            m_depth = depth;
        }
        else
        {
            WindowObject.GetComponent<UIPanel>().depth -= m_depth;
            m_panel.depth -= m_depth;
        }

        ShowSetBtn();
    }

    //设置按键状态
    public void ShowSetBtn()
    {
    }

    protected override void OnUpdate(float deltaTime)
    {
        // Example: with 0.5 s left, a 0.7 s frame reaches -0.2, which is clamped to 0 and shows
        // the ad button again.
        if(m_adv_main_cd_time > 0.0f)
        {
            m_adv_main_cd_time -= deltaTime;
            if(m_adv_main_cd_time <= 0.0f)
            {
                m_adv_main_cd_time = 0.0f;
                ShowCDTime(false);
            }
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
    }
    protected override void OnClick(string path, GameObject gameObj)
    {
        // The escape button matches any path containing "btn_kt", while the other buttons need an
        // exact path.
        if (path.Contains("btn_kt"))
        {
            GameSDK.SendShowKTplayMessage();
        }
        else if(path=="btn_guanggao")
        {
            // Taps during the cooldown are ignored, and the ad plays only when AdvMgr reports the
            // reward as available.
            if(m_adv_main_cd_time > 0.0f)
            {
                return;
            }
            if(AdvMgr.instance.GetReward(AdvMgr.MAINADVINDEX))
            {
                AdvMgr.instance.PlayAdv(AdvMgr.MAINADVINDEX);
            }
        }
        else if(path=="btn_gift")
        {
            // The gift window is opened in the creation callback, so Open runs only after
            // WindowManager has created it.
            SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.GiftWindow, () =>
            {
                SingletonWindow<GiftWindow>.Get().Open( );
            });
        }
        else if(path=="btn_set")
        {
        }
    }
    public void RefreshMainAdvReward(int advIndex)
    {
        // Re-reads the main ad cooldown, which restarts the OnUpdate countdown and hides or shows
        // the ad button to match.
        m_adv_main_cd_time = AdvMgr.instance.GetCDTime(AdvMgr.MAINADVINDEX);
        ShowCDTime(m_adv_main_cd_time > 0.0f);
    }

    //CD中显示
    private void ShowCDTime(bool isShow)
    {
        // A running cooldown hides the ad button and a finished one shows it.
        m_btn_guanggao.SetActive(!isShow);
    }
}
