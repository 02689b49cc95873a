/*
 * Runs tutorials step by step from GuideXmlClass data. StartGuide moves a counter to the next step
 * of a section. A type 1 step puts a FilterWindow mask over the guided window, raises and animates
 * the step's children, and copies hint widgets from GuideWindow into it. Any other type opens an
 * AlertDialogueWindow with the type as its id and dims the guided window. DoNextGuide, or
 * CloseDialogue(true), tears down the current step and calls StartGuide again, so the state in
 * m_data, m_section, m_step and the counter must stay set between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class GuideMgr
{
    private GuideXmlClass.GuideData m_data;
    private GuideXmlClass.SectionData m_section;
    private GuideXmlClass.StepData m_step;
    /// <summary>
    /// Hint copies parented under the guided window; they are destroyed whenever a step closes or
    /// the guide window redraws.
    /// </summary>
    private List<GameObject> m_guide_clone_list = new List<GameObject>();
    /// <summary>
    /// True after a TimeScale effect, so that CloseGuideWindow sets Time.timeScale back to 1.
    /// </summary>
    private bool m_lock_guide = false;
    private GuideInfoProto m_guide_proto = null;
    /// <summary>
    /// Index of the current step in m_section; -1 means none, so the first StartGuide shows step 0.
    /// </summary>
    private int m_lock_number = -1;

    /// <summary>
    /// With a 3-step section the counter goes -1 to 0, 1, 2. A fourth call reaches 3, which is at
    /// least the count, so StopGuide resets it to -1 and it is then set to 0, showing step 0 again.
    /// </summary>
    public void StartGuide(int guideID, int sectionID)
    {
        m_lock_number++;
        m_data = Singleton<GuideXmlClass>.instance.GetGuideData(guideID);
        // The Dictionary indexer throws KeyNotFoundException for a section id that isn't present.
        m_section = m_data.sectionDataDict[sectionID];
        if (m_lock_number >= m_section.stepDataList.Count)
        {
            StopGuide();
            m_lock_number = 0;
        }
        m_step = m_section.stepDataList[m_lock_number] ;
        if (m_step.type != 1)
        {
            ShowDialogue(m_step.type);
        }
        else
        {
            ApplyGuide();
        }
    }

    public void DoNextGuide()
    {
        // Closes the current step before StartGuide moves the counter, because closing reads
        // m_step.
        CloseGuideWindow();
        StartGuide(m_data.id, m_section.id);
    }

    public void StopGuide()
    {
        CloseGuideWindow();

        CloseDialogue();

        m_lock_number = -1;
    }

    private void ApplyGuide()
    {
        OpenFilterWindow();
    }

    private void CloseGuideWindow()
    {
        if (m_lock_guide == true)
        {
            Time.timeScale = 1;
            m_lock_guide = false;
        }

        if (SingletonWindow<FilterWindow>.Get() != null)
        {
            SingletonWindow<FilterWindow>.Get().Close();
        }

        foreach (GameObject go in m_guide_clone_list)
        {
            Utility.Destroy(go);
        }
        m_guide_clone_list.Clear();

        // Enum.Parse takes the windowID text as an EWindowType name or number, and throws
        // ArgumentException when nothing matches.
        WindowBase guidedWindow = SingletonMonoBehavior<WindowManager>.instance.GetWindow<WindowBase>((EWindowType)System.Enum.Parse(typeof(EWindowType), m_data.windowID.ToString()));
        if (guidedWindow != null)
        {
            // Undoes the depth and effect changes that OpenFilterWindow made to each of this
            // step's children.
            for (int i = 0; i < m_step.childName.Count; i++)
            {
                guidedWindow.ResetDepth(m_step.childName[i]);
                StopEffect(Utility.FindNode(guidedWindow.WindowObject, m_step.childName[i]));
            }
        }

    }

    private void OpenGuideWindow(WindowBase targetWindow)
    {
        // Old copies are cleared inside the callback as well, so a redraw never leaves two sets.
        SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.GuideWindow, () =>
        {
            //清空
            foreach (GameObject go in m_guide_clone_list)
            {
                Utility.Destroy(go);
            }
            m_guide_clone_list.Clear();

            //绘制
            foreach (GuideXmlClass.HintChild child in m_step.hintChildList)
            {
                GameObject go = Utility.FindNode(SingletonWindow<GuideWindow>.Get().WindowObject, child.name);
                // The template node in GuideWindow is copied into the target window; the template
                // itself stays in GuideWindow.
                GameObject targetGo = NGUITools.AddChild(targetWindow.WindowObject, go);
                targetGo.SetActive(true);

                ResetGuideWindow(targetGo, child.name, child.param, targetWindow);
                m_guide_clone_list.Add(targetGo);
            }
        });
    }

    private void ResetGuideWindow(GameObject go, string childName, string param, WindowBase targetWindow)
    {
        GameObject child = Utility.FindNode(go, childName);
        child.SetActive(true);
        // Splitting on both comma and space with RemoveEmptyEntries turns "90, 0, 10, -20, btn"
        // into five entries. Entry 0 is the z rotation, entries 2 and 3 are an x, y offset and
        // entry 4 is an optional anchor node; entry 1 is not read. Fewer than four entries throw
        // IndexOutOfRangeException.
        string[] list = param.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        if (list.Length >= 5)
        {
            // With an anchor, the copy becomes a sibling of that node: in the example it lands at
            // btn's local position plus (10, -20), turned 90 degrees.
            GameObject parent = Utility.FindNode(targetWindow.WindowObject, list[4]);
            go.transform.parent = parent.transform.parent;
            go.transform.localPosition = new Vector3(parent.transform.localPosition.x + float.Parse(list[2]), parent.transform.localPosition.y + float.Parse(list[3]), 0);
        }
        else
            go.transform.localPosition = new Vector3(float.Parse(list[2]), float.Parse(list[3]), 0);
        
        go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, float.Parse(list[0])));
        switch (childName)
        {
            case "text":
                Utility.FindNode<UILabel>(child, childName).text = String.Empty;
                // The table stores line breaks as a backslash and n, which become real newlines
                // here.
                Utility.FindNode<UILabel>(child, childName).text = Utility.GetWordString(m_step.label).Replace("\\n", "\n");
                break;
            default:
                break;
        }
    }

    private void OpenFilterWindow()
    {
        SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.FilterWindow, () =>
        {
            // The mask is told the step's endAction.
            SingletonWindow<FilterWindow>.Get().Open(m_step.endAction);
            WindowBase guidedWindow = SingletonMonoBehavior<WindowManager>.instance.GetWindow<WindowBase>((EWindowType)System.Enum.Parse(typeof(EWindowType), m_data.windowID.ToString()));
            if (guidedWindow != null)
            {
                // Children in hiddenChild are hidden on every guided step, while those in
                // onceHiddenChild are hidden only on the window's first guide, after which
                // FirstGuide records it.
                for (int i = 0; i < m_data.hiddenChild.Count; i++)
                {
                    guidedWindow.ShowOrHideChild(m_data.hiddenChild[i], false);
                }

                if (guidedWindow.FirstGuide == false)
                {
                    for (int i = 0; i < m_data.onceHiddenChild.Count; i++)
                    {
                        guidedWindow.ShowOrHideChild(m_data.onceHiddenChild[i], false);
                    }
                    guidedWindow.FirstGuide = true;
                }

                for (int i = 0; i < m_step.childName.Count; i++)
                {
                    guidedWindow.ShowOrHideChild(m_step.childName[i], true);
                    guidedWindow.ChangeDepth(m_step.childName[i]);
                    // The step's children are shown above the mask; all but the one named "hint"
                    // also get the step's effects.
                    if (!m_step.childName[i].Equals("hint"))
                        ApplyEffect(Utility.FindNode(guidedWindow.WindowObject, m_step.childName[i]));
                }
            }
            OpenGuideWindow(guidedWindow);
        });
    }

    public void Clear()
    {
        m_guide_clone_list.Clear();
        m_lock_number = -1;
        m_data = null;
        m_step = null;
        m_section = null;
        if (SingletonWindow<FilterWindow>.Get() != null)
        {
            // These windows are destroyed rather than closed, so the next guide creates them anew.
            SingletonWindow<FilterWindow>.Get().Destroy();
        }
        if (SingletonWindow<GuideWindow>.Get() != null)
        {
            SingletonWindow<GuideWindow>.Get().Destroy();
        }
        if (SingletonWindow<AlertDialogueWindow>.Get() != null)
        {
            SingletonWindow<AlertDialogueWindow>.Get().Destroy();
        }
    }

    private void ApplyEffect(GameObject go)
    {
        for (int i = 0; i < m_step.effectFunc.Count; i++)
        {
            // Each entry has the form Name(args): splitting at '(' gives the name, and removing
            // the last character drops the ')'. For example, "ChangeAlpha(0.3, 1, 0.5, true)"
            // becomes a looping fade from 0.3 to 1 over 0.5 seconds.
            string[] list = m_step.effectFunc[i].Split('(');
            string func = list[0];
            string param = list[1];
            param = param.Remove(param.Length - 1);
            switch (func)
            {
                case "ChangeAlpha":
                    string[] str = param.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (go == null)
                        return;
                    TweenAlpha boom = go.GetComponent<TweenAlpha>();
                    // An existing TweenAlpha is reused, so repeated steps don't stack tweens on
                    // one node.
                    if (boom == null)
                        boom = go.AddComponent<TweenAlpha>();
                    boom.from = float.Parse(str[0]);
                    boom.to = float.Parse(str[1]);
                    boom.duration = float.Parse(str[2]);
                    boom.style = str[3].Equals("true") ? UITweener.Style.Loop : UITweener.Style.Once;
                    boom.ResetToBeginning();
                    boom.PlayForward();
                    break;
                case "TimeScale":
                    string[] st = param.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    Utility.SetTimeScale(float.Parse(st[0]));
                    m_lock_guide = true;
                    break;
                default:
                    break;
            }
        }
    }

    private void StopEffect(GameObject go)
    {
        for (int i = 0; i < m_step.effectFunc.Count; i++)
        {
            string[] list = m_step.effectFunc[i].Split('(');
            string func = list[0];
            string param = list[1];
            param = param.Remove(param.Length - 1);
            switch (func)
            {
                case "ChangeAlpha":
                    // A zero-duration tween to alpha 1 restores full opacity, and its finish
                    // handler then removes the tween component.
                    TweenAlpha.Begin(go, 0, 1);
                    go.GetComponent<TweenAlpha>().onFinished.Clear();
                    go.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(delegate {
                        UnityEngine.Object.Destroy(go.GetComponent<TweenAlpha>());
                    }));
                    break;
                default:
                    break;
            }
        }
    }

    private void ShowDialogue(uint dialogID)
    {
        SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.AlertDialogueWindow, () =>
        {
            SingletonWindow<AlertDialogueWindow>.Get().Open(dialogID);
        });

        WindowBase guidedWindow = SingletonMonoBehavior<WindowManager>.instance.GetWindow<WindowBase>((EWindowType)System.Enum.Parse(typeof(EWindowType), m_data.windowID.ToString()));
        // Dims the guided window to half alpha while the dialogue is open; CloseDialogue restores
        // it to 1.
        SingletonMonoBehavior<WindowManager>.instance.ChangePanelAlpha(guidedWindow,0.5f);
        // The step's effects run with no node, so a TimeScale holds the fight while it is read.
        ApplyEffect(null);
    }

    public void CloseDialogue(bool goNext = false)
    {
        // Undoes the dialogue step's TimeScale as a masked step's close does.
        CloseGuideWindow();
        WindowBase guidedWindow = SingletonMonoBehavior<WindowManager>.instance.GetWindow<WindowBase>((EWindowType)System.Enum.Parse(typeof(EWindowType), m_data.windowID.ToString()));
        SingletonMonoBehavior<WindowManager>.instance.ChangePanelAlpha(guidedWindow, 1f);

        if (SingletonWindow<AlertDialogueWindow>.Get() != null)
        {
            SingletonWindow<AlertDialogueWindow>.Get().Close();
        }

        if (goNext)
        {
            // A section with more than one step advances (StartGuide loops back to step 0 after
            // the last one); a section with a single step ends the guide.
            if (m_section.stepDataList.Count>1)
            {
                StartGuide(m_data.id, m_section.id);
            }
            else
            {
                StopGuide();
            }
        }
    }
}
