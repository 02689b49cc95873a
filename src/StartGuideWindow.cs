/*
 * Runs a paged tutorial before the first battle. OnInit gathers the page objects named "1", "2", …
 * under the panel and hooks a double-click on each page's Collider_mask. OnOpen resets to the
 * first page. A click on "_Collider" or a double-click on a mask calls _NextPage, which either
 * shows the next page or, past the last one, destroys the window and switches to the battle stage.
 */
using UnityEngine;
using System.Collections.Generic;

// 新手教程
public class StartGuideWindow : SingletonWindow<StartGuideWindow>
{
    GameObject mPanel;      // 控制页面用的panel
    int mIndex;             // 第几个引导页面
    bool mEnd;              // 是否已经引导完毕
    /// <summary>
    /// Guide pages in display order; mIndex indexes this list, not the child names.
    /// </summary>
    List<GameObject> mGuides = new List<GameObject>();

    protected override void OnRegisterComponents()
    {
        RegisterComponent("_Collider");
    }

    protected override void OnInit ()
	{
		base.OnInit ( );
        mGuides.Clear();
        mPanel = GetComponent("Panel/tweenObject");
        // Names are tried as "1" to childCount. With three children where "2" is not found, the
        // list holds "1" and "3", so those two pages show back to back.
        for (int i = 0; i < mPanel.transform.childCount; ++i )
        {
            GameObject go = GetComponent((i + 1).ToString());
            if (go == null)
                continue;

            var child = go.transform.Find("Collider_mask");
            if (child != null)
            {
                var uel = UIEventListener.Get(child.gameObject);
                // Double-clicking a page's mask advances just like clicking "_Collider".
                uel.onDoubleClick = delegate(GameObject eventGo)
                {
                    _NextPage();
                };
            }
            mGuides.Add(go);
        }
	}

	protected override void OnOpen (params object [ ] Parameters )
	{
		base.OnOpen ( Parameters );
        if (ClientRoot.instance.LoadingBGM != null)
        {
            ClientRoot.instance.LoadingBGM.enabled = false;
        }
        // Each opening restarts at the first page and clears the finished flag, so the guide can
        // be replayed.
        mIndex = 0;
        mEnd = false;
        _SetPage( mIndex );
	}

    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);

        if (path == "_Collider")
        {
            _NextPage();
        }
    }

   void _SetPage( int idx )
    {
        // An out-of-range index leaves the current page showing.
        if (idx < 0 || idx >= mGuides.Count)
            return;

        for (int i = 0; i < mGuides.Count; ++i )
            mGuides[i].SetActive(false);

        mGuides[idx].SetActive(true);

        UITweener [ ] UiTweens = mGuides[idx].GetComponentsInChildren<UITweener>(true);
        if (UiTweens != null)
        {
            foreach (UITweener ten in UiTweens)
            {
                // Rewinding before playing makes a page's tweens replay from the start every time
                // it is shown.
                ten.ResetToBeginning();
                ten.PlayForward();
            }
        }
    }

  void _NextPage()
    {
        // Once the last page has been passed, further clicks before the window goes away cannot
        // trigger _EnterGame again.
        if (mEnd)
            return;
        mIndex++;
        if (mIndex >= mGuides.Count)
        {
            mEnd = true;
            _EnterGame();
            return;
        }

        _SetPage(mIndex);
    }

   void _EnterGame()
   {
       // The window is destroyed before the battle stage is requested.
       Destroy();
       Global.ChangeGameStage(GameDef.EGameStage.battle_stage, true, null);   
   }
}
