/*
 * Full-screen mask used during the guide, whose click advances to the next guide step only when
 * the window was opened with a true flag.
 */
using UnityEngine;

public class FilterWindow : SingletonWindow<FilterWindow>
{
    private UILabel m_lab_instruction;
    private string m_value;
    private int m_step_id;
    private int m_guide_id;
    private bool m_endAction;
    private UIButton m_btn_mask;

    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_mask");
    }
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        // Parameters[0] must be a boxed bool. When it is false, clicks on the mask do nothing.
        m_endAction = (bool)Parameters[0];
    }
    protected override void OnInit()
    {
        base.OnInit();
        m_btn_mask = this.GetComponent<UIButton>("btn_mask");
    }
    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);
            if (path == "btn_mask")
            {
                if (m_endAction)
                {
                    Singleton<BattleNormalMgr>.instance.Guide.DoNextGuide();
                }
            }
    }
}
