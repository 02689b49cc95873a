/*
 * Guide step window whose init and open hooks only defer to the SingletonWindow base, adding no
 * behaviour of their own.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GuideWindow : SingletonWindow<GuideWindow>
{
    GuideXmlClass.StepData m_step_data;
    private UnityEngine.GameObject m_arrow;
    private UnityEngine.GameObject m_effect_hint;
    private UnityEngine.GameObject m_obj_text;
    private UILabel m_lab_text;

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
    }
}
