/*
 * Hosts the battle's quick-time prompts. AddButton turns a table row into a pooled QTEButton
 * subtype, which clones the matching hidden template found in OnInit, and keeps it in mBtnList.
 * Each OnUpdate ticks every live prompt. Once a prompt reports OutOfData after its success or
 * failure, it goes back to the object pool and leaves the list. OnOpen must run before AddButton,
 * since it stores the actor each prompt acts on and clears the list. OnClose returns every
 * remaining prompt to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleQteControlWindow : SingletonWindow<BattleQteControlWindow>
{
    /// <summary>
    /// Live prompts in the order they were added. Entries leave only through OnUpdate or OnClose,
    /// each after being handed back to ObjectPool.
    /// </summary>
    private List<QTEButton> mBtnList = new List<QTEButton>();

    private GameActor mActor;
    private int mTotalCount = 0;
    /// <summary>
    /// Counts prompts that reported success through _OnSuccess since the last OnOpen.
    /// </summary>
    private int mCompeletedCount = 0;

    /// <summary>
    /// Templates, one per prompt kind, looked up by node name under WindowObject. AddButton picks
    /// one and QTEButton.Init clones it.
    /// </summary>
    private GameObject mBtn1;
    private GameObject mBtn2;
    private GameObject mBtn3;
    private GameObject mBtn4;
    private GameObject mBtn5;
    private GameObject mBtn6;

    //------------------------------------------------------------------------
    public BattleQteControlWindow()
    {
    }

    //------------------------------------------------------------------------
    protected override void OnRegisterComponents()
    {
    }

    //------------------------------------------------------------------------
    protected override void OnInit()
    {
        mBtn1 = Utility.FindNode(WindowObject, "click_once");
        mBtn2 = Utility.FindNode(WindowObject, "click_loop");
        mBtn3 = Utility.FindNode(WindowObject, "click_once_limited");
        mBtn4 = Utility.FindNode(WindowObject, "slide_once");
        mBtn5 = Utility.FindNode(WindowObject, "slide_loop");
        mBtn6 = Utility.FindNode(WindowObject, "slide_once_limited");
    }

    //------------------------------------------------------------------------
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);

        // OnClose has already pooled the prompts from an earlier open, so the list only needs
        // clearing here.
        mTotalCount = 0;
        mCompeletedCount = 0;
        mBtnList.Clear();

        // Parameters[0] must be the GameActor. It is passed to every prompt created by later
        // AddButton calls.
        mActor = (GameActor)Parameters[0];
    }

    //------------------------------------------------------------------------
    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);
    }

    //------------------------------------------------------------------------
    protected override void OnUpdate(float deltaTime)
    {
        // The loop is index-based so an entry can be removed mid-pass. Stepping i back after
        // RemoveAt keeps the element that slid into slot i from being skipped. With three prompts
        // where the first expires, index 0 is removed, i becomes -1 and then 0 again, which is now
        // the former second prompt.
        for (int i = 0; i < mBtnList.Count; ++i)
        {
            QTEButton btn = mBtnList[i];
            btn.OnUpdate(deltaTime);

            // OutOfData turns true inside OnSuccess or OnFailed. These may run during btn.OnUpdate
            // or earlier from a UI click handler; either way the prompt is pooled on this pass.
            if (btn.OutOfData)
            {
                _RemoveQTEButton(btn);
                mBtnList.RemoveAt(i);
                --i;
            }
        }
    }

    //------------------------------------------------------------------------
    protected override void OnClose()
    {
        for (int i = 0; i < mBtnList.Count; ++i)
        {
            QTEButton btn = mBtnList[i];
            _RemoveQTEButton(btn);
        }
        mBtnList.Clear();
    }

    //------------------------------------------------------------------------
    private void _RemoveQTEButton(QTEButton btn)
    {
        // ObjectPool.Delete is typed, so the prompt is cast back to the concrete class AddButton
        // created for its ControlType. The default branch matches AddButton's fallback to
        // QTEClickButton.
        switch (btn.ControlType)
        {
            case QTEButton.EType.Btn_Click:
                ObjectPool.Delete(btn as QTEClickButton);
                break;
            case QTEButton.EType.Btn_ClickCount:
                ObjectPool.Delete(btn as QTEClickButtonCount);
                break;
            case QTEButton.EType.Btn_TimeLimit:
                ObjectPool.Delete(btn as QTEClickButtonTimeLimit);
                break;
            case QTEButton.EType.Sld_Click:
                ObjectPool.Delete(btn as QTESliderClick);
                break;
            case QTEButton.EType.Sld_Count:
                ObjectPool.Delete(btn as QTESliderCountClick);
                break;
            case QTEButton.EType.Sld_TimeLimit:
                ObjectPool.Delete(btn as QTESliderTimeLimit);
                break;
            default:
                ObjectPool.Delete(btn as QTEClickButton);
                break;
        }
    }

    //------------------------------------------------------------------------
    public void AddButton(QTEBase table)
    {
        QTEButton qte = null;
        GameObject template = null;
        QTEButton.EType type = QTEButton.EType.Btn_Click;

        //类型见表格说明
        if (table.kind == 1)
        {
            type = QTEButton.EType.Btn_Click;
        }
        else if (table.kind == 2)
        {
            type = QTEButton.EType.Btn_ClickCount;
        }
        else if (table.kind == 3)
        {
            type = QTEButton.EType.Btn_TimeLimit;
        }
        else if (table.kind == 4)
        {
            type = QTEButton.EType.Sld_Click;
        }
        else if (table.kind == 5)
        {
            type = QTEButton.EType.Sld_Count;
        }
        else if (table.kind == 6)
        {
            type = QTEButton.EType.Sld_TimeLimit;
        }

        // Table values are in hundredths: a buttonPos of [150, -200, 0] becomes local position
        // (1.5, -2, 0). A list without exactly three entries yields zero. Rotation follows the
        // same rule and is used as Euler degrees by Init.
        Vector3 pos = table.buttonPos.list.Count == 3 ? new Vector3(table.buttonPos.list[0] * 0.01f, table.buttonPos.list[1] * 0.01f, table.buttonPos.list[2] * 0.01f) : Vector3.zero;
        Vector3 rot = table.buttonRot.list.Count == 3 ? new Vector3(table.buttonRot.list[0] * 0.01f, table.buttonRot.list[1] * 0.01f, table.buttonRot.list[2] * 0.01f) : Vector3.zero;

        switch (type)
        {
            case QTEButton.EType.Btn_Click:
                {
                    qte = ObjectPool.New<QTEClickButton>();
                    template = mBtn1;
                    break;
                }
            case QTEButton.EType.Btn_ClickCount:
                {
                    qte = ObjectPool.New<QTEClickButtonCount>();
                    template = mBtn2;
                    break;
                }
            case QTEButton.EType.Btn_TimeLimit:
                {
                    qte = ObjectPool.New<QTEClickButtonTimeLimit>();
                    template = mBtn3;
                    break;
                }
            case QTEButton.EType.Sld_Click:
                {
                    qte = ObjectPool.New<QTESliderClick>();
                    template = mBtn4;
                    break;
                }
            case QTEButton.EType.Sld_Count:
                {
                    qte = ObjectPool.New<QTESliderCountClick>();
                    template = mBtn5;
                    break;
                }
            case QTEButton.EType.Sld_TimeLimit:
                {
                    qte = ObjectPool.New<QTESliderTimeLimit>();
                    template = mBtn6;
                    break;
                }
            default:
                {
                    qte = ObjectPool.New<QTEClickButton>();
                    template = mBtn1;
                    break;
                }
        }

        // Init must come before SetParam. Init clones the template into GameObj, and each
        // subtype's _SetParam looks up its child nodes inside that clone. Init leaves GameObj
        // unset when mActor or the template is null.
        qte.Init(mActor, template, pos, rot);
        qte.SetParam(table);

        // Each lambda captures this qte, so the callback reports the prompt that fired it.
        qte.SuccessCallBack = () =>
        {
            _OnSuccess(qte);
        };

        qte.FailedCallBack = () =>
        {
            _OnFailed(qte);
        };

        mBtnList.Add(qte);
    }

    //------------------------------------------------------------------------
    private void _OnSuccess(QTEButton btn)
    {
        mCompeletedCount++;
    }

    //------------------------------------------------------------------------
    private void _OnFailed(QTEButton btn)
    {
    }
}
