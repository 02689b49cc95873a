/*
 * Drives a level-selection screen. Scene IDs come from a comma-separated setup string and are
 * shown seven per page on pooled buttons. Picking a button or one of six enemy slots writes the
 * scene ID, enemy character ID and enemy AI tree name into Global.SelectedInfo. OnOpen resets to
 * page one and calls OnCloenScenes, which fills buttons through BindingSceneList and selects the
 * page's first scene via _SwitchLevel, which in turn resets the enemy with _SwitchAi(0). Paging
 * happens through the arrow buttons or a drag trigger, both changing m_scene_cur_page and
 * rebuilding, and the confirm button requests the battle stage once, guarded by mEnterGame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 描    述：选关窗口
/// </summary>
public class SelectLevelWindow : SingletonWindow<SelectLevelWindow>
{
    /// <summary>
    /// Scene IDs from the setup config, kept as strings in config order; a button's global index
    /// (page offset plus position) indexes into this array.
    /// </summary>
    string[] mStrLevelIDs;
    /// <summary>
    /// Scene record for the current selection; null until _SwitchLevel finds a known ID, and
    /// _SwitchAi returns early while it is null.
    /// </summary>
    SceneBase mselectScene = null;
    int mSelectedIndex;
    /// <summary>
    /// One-based enemy slot number (1 to 6), used to build the "slot"+n path the AI marker is
    /// parented under.
    /// </summary>
    int mAiIndex;
    /// <summary>
    /// Set once the battle stage has been requested, so further confirm clicks do nothing and exit
    /// is ignored; reset to false in OnOpen.
    /// </summary>
    bool mEnterGame;

    GameObject mob_role;            //角色头像
    GameObject mPrevLevelTex;      //上一个通关地图
    GameObject mSelectScene;        //关卡选择标
    GameObject mSelectAI;           //AI选择标

    List<UITexture> mtex_role = new List<UITexture>();
    /// <summary>
    /// Pooled buttons named level_0 upward; position i on the current page always maps to element
    /// i.
    /// </summary>
    List<GameObject> mSceneBtnList = new List<GameObject>();    //地图按钮List

    int m_scene_cur_page = 1;       //场景当前页码
    int m_scene_max_page;           //场景最大页码
    /// <summary>
    /// Page size used by all paging math here and by the pool fill in OnInit, so the number of
    /// level_N widgets must match it.
    /// </summary>
    int m_scene_page_count = 7;     //每页场景个数


    public SelectLevelWindow()
    {
        
    }

    /// <summary>
    /// Level buttons are not listed here; OnCloenScenes registers each shown one by name.
    /// </summary>
    protected override void OnRegisterComponents()
    {
        RegisterComponent("slot1");
        RegisterComponent("slot2");
        RegisterComponent("slot3");
        RegisterComponent("slot4");
        RegisterComponent("slot5");
        RegisterComponent("slot6");
        RegisterComponent("btn_sure");
        RegisterComponent("btn_exit");
        RegisterComponent("btn_right");
        RegisterComponent("btn_left");
    }

    protected override void OnInit()
    {
        base.OnInit();
        // Splits the configured list on commas, e.g. "101,102,103" gives three entries in display
        // order.
        mStrLevelIDs = Singleton<GameSetupXmlClass>.instance.select.sceneIDs.Split(',');

        mob_role = GetComponent("tex_role");
        foreach (Transform children in mob_role.transform)
        {
            mtex_role.Add(children.gameObject.GetComponent<UITexture>());
        }
        mSelectScene = GetComponent("select_spr");
        mSelectAI = GetComponent("choose_spr");

        // The pool is filled only while it holds fewer than six entries, so a repeated OnInit does
        // not append duplicate buttons; one fill adds m_scene_page_count lookups, level_0 to
        // level_6.
        if (mSceneBtnList.Count < 6)
        {
            for (int i = 0; i < m_scene_page_count; i++)
            {
                mSceneBtnList.Add(GetComponent("level_" + i));
            }
        }
        
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);

        foreach (UITexture s in mtex_role)
        {
            s.gameObject.SetActive(false);
        }
        mEnterGame = false;

        //关卡重置
        m_scene_cur_page = 1;

        // Passing true also replays the fade-in tweens; the rebuild selects the first scene of
        // page one, which already resets the AI choice before the explicit _SwitchAi(0) below.
        OnCloenScenes(true);

        //选择AI
        _SwitchAi(0);

        //注册长按事件
        GetComponent<UIDirDragScroll>("back_ground").OnReverseTrigger = InfoPointTrigger;

        //选择特效
        SelectEffectScal();
    }

    //方法名：SelectEffectScal()
    //功  能：选择特效缩放动画
    //参  数：无
    //返回值：无
    private void SelectEffectScal()
    {
        // Scales the scene selection marker from zero to 30 over one second; it is started only on
        // open, not on later selections.
        TweenScale tp = UITweener.Begin<TweenScale>(mSelectScene, 1.0f);
        tp.from = Vector3.zero;
        tp.to = Vector3.one * 30;
    }

    /// <summary>
    /// Handles level buttons, enemy slots, confirm, exit and paging; base.OnClick runs after this
    /// window's own handling.
    /// </summary>
    protected override void OnClick(string path, GameObject gameObj)
    {
        for (int i = 0; i < Singleton<GameSetupXmlClass>.instance.select.sceneIDs.Length; i++)
        {
            if (path == "level_" + i)
            {
                mSelectScene.transform.localPosition = gameObj.transform.localPosition;
                mSelectScene.GetComponent<Animator>().Play(0);

                // Converts the on-page position to a global index: on page 3, level_2 gives 2 + 7
                // * (3 - 1) = 16; page 1 adds 0.
                int _index = i + (m_scene_cur_page <= 1 ? 0 : m_scene_page_count * (m_scene_cur_page - 1));   //第一页index不变，其他偏移

                _SwitchLevel(_index);
            }
        }
        // Slots slot1 to slot6 map to zero-based AI indices 0 to 5.
        if (path == "slot1")
        {
            _SwitchAi(0);
        }
        else if (path == "slot2")
        {
            _SwitchAi(1);
        }
        else if (path == "slot3")
        {
            _SwitchAi(2);
        }
        else if (path == "slot4")
        {
            _SwitchAi(3);
        }
        else if (path == "slot5")
        {
            _SwitchAi(4);
        }
        else if (path == "slot6")
        {
            _SwitchAi(5);
        }
        else if (path == "btn_sure")
        {
            _EnterGame();
        }
        else if (path == "btn_exit")
        {
            // Exit is ignored once battle entry has started, so character selection is not
            // reopened during the stage change.
            if (mEnterGame == false)
            {
                Close();
                SingletonWindow<SelectCharacterWindow>.Get().Open();
            }
        }
        else if (path == "btn_left")
        {
            // BindingSceneList hides the arrows at the bounds, and these checks keep the page
            // within 1 to m_scene_max_page as well.
            if (m_scene_cur_page > 1)
            {
                m_scene_cur_page--;
                OnCloenScenes();
            }
        }
        else if (path == "btn_right")
        {
            if (m_scene_cur_page < m_scene_max_page)
            {
                m_scene_cur_page++;
                OnCloenScenes();
            }
        }
        base.OnClick(path, gameObj);
	}

    /// <summary>
    /// Sets normal battle mode and requests the battle stage; scene and enemy fields must already
    /// be filled by _SwitchLevel and _SwitchAi. A second call returns at once.
    /// </summary>
    private void _EnterGame()
    {
        if (mEnterGame)
        {
            return;
        }
        Global.SelectedInfo.BattleMode = BattleInfo.EBattleMode.normal;
        Global.ChangeGameStage(GameDef.EGameStage.battle_stage);
        mEnterGame = true;
    }

    /// <summary>
    /// Checks the index first; after that it writes the index and SelectedSceneID before the scene
    /// lookup, so an unknown ID leaves SelectedSceneID set to it and mselectScene null, which makes
    /// later _SwitchAi calls return early.
    /// </summary>
    private void _SwitchLevel(int idx)
    {
        if (idx >= mStrLevelIDs.Length)
        {
            // Logs idx + 1 as the number of IDs needed, e.g. index 9 needs ten configured IDs.
            SingletonMonoBehavior<Logger>.instance.Error("xml 没有配置{0}个场景ID！\n", idx + 1);
            return;
        }
        mSelectedIndex = idx;
        // int.Parse throws on a non-numeric entry.
        Global.SelectedInfo.SelectedSceneID = int.Parse(mStrLevelIDs[idx]);
        mselectScene = SceneBaseManager.instance.Find((uint) Global.SelectedInfo.SelectedSceneID);
        if (mselectScene == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误的场景ID ：{0}!\n", Global.SelectedInfo.SelectedSceneID);
            return;
        }

        if (mPrevLevelTex != null)
        {
            mPrevLevelTex.SetActive(false);
        }

        // Every level change resets the enemy to the scene's first enemy.
        _SwitchAi(0);
    }

    /// <summary>
    /// Maps a zero-based slot index to the scene's enemy1 to enemy6 field, stores that ID and its
    /// monster's AI tree name, and moves the AI marker under the matching slot. Any idx above 4
    /// falls to enemy6 and slot 6.
    /// </summary>
    private void _SwitchAi(int idx)
    {
        if (mselectScene == null)
        {
            return;
        }
        int _aiid = (int)mselectScene.enemy1;
        if (idx == 0)
        {
            _aiid = (int)mselectScene.enemy1;
            mAiIndex = 1;
        }
        else if (idx == 1)
        {
            _aiid = (int)mselectScene.enemy2;
            mAiIndex = 2;
        }
        else if (idx == 2)
        {
            _aiid = (int)mselectScene.enemy3;
            mAiIndex = 3;
        }
        else if (idx == 3)
        {
            _aiid = (int)mselectScene.enemy4;
            mAiIndex = 4;
        }
        else if (idx == 4)
        {
            _aiid = (int)mselectScene.enemy5;
            mAiIndex = 5;
        }
        else
        {
            _aiid = (int)mselectScene.enemy6;
            mAiIndex = 6;
        }

        Global.SelectedInfo.EnemyCharacterID = _aiid;
        // The lookup result is dereferenced without a check, so each enemy ID on a scene must
        // exist in data_MonsterManager.
        data_Monster d = data_MonsterManager.instance.Find((uint)_aiid);

        Global.SelectedInfo.EnemyAITreeName = d.aI;
        // Reparenting and zeroing localPosition centers the marker on the slot; mAiIndex is
        // one-based, so idx 2 gives "slot3".
        mSelectAI.transform.parent = GetComponent("slot"+mAiIndex).transform;
        mSelectAI.transform.localPosition = Vector3.zero;
        mSelectAI.GetComponent<Animator>().Play(0);
    }

    /// <summary>
    /// 创建场景按钮,并绑定数据
    /// </summary>
    /// <param name="isOpen">是否调用打开方法</param>
    void OnCloenScenes(bool isOpen = false)
    {
        int _offset = 50;//偏移量

        // Also updates m_scene_max_page and the arrow visibility.
        string[] array = BindingSceneList();

        // Hides pooled buttons past the page's item count, from the end back; a last page of 3 IDs
        // hides level_3 to level_6.
        if (mSceneBtnList.Count > array.Length)
        {
            int count = mSceneBtnList.Count;
            for (; count > array.Length; )
            {
                count--;
                mSceneBtnList[count].SetActive(false);
            }
        }

        for (int i = 0; i < array.Length; i++)
        {
            GameObject go = null;

            go = mSceneBtnList[i];
            go.SetActive(true);

            // Same conversion as in OnClick: page 2, i = 0 gives global index 7.
            int _index = i + (m_scene_cur_page <= 1 ? 0 : m_scene_page_count * (m_scene_cur_page - 1));   //第一页index不变，其他偏移
            
            Vector3 temp = go.transform.localPosition;
            Vector3 endV3 = Vector3.zero;
            endV3 = new Vector3(temp.x, temp.y - _offset, temp.z);
            if (isOpen) SetAlpha(go);
            // Registering by name routes the button's clicks to OnClick as "level_i".
            RegisterComponent(go.name);
            SetSceneTex(go, uint.Parse(array[i]));
            
            // The first button of each shown page becomes the selection, so paging also changes
            // the selected scene and resets the enemy.
            if (i == 0)
            {
                mSelectScene.transform.localPosition = temp;
                _SwitchLevel(_index);
            }
            // Buttons get the same drag handler as the background, so a drag starting on a button
            // also pages.
            go.GetComponent<UIDirDragScroll>().OnReverseTrigger = InfoPointTrigger;
        }
    }


    private void SetAlpha(GameObject btn)
    {
        // Restarts every TweenAlpha under the button from its start state so the fade replays on
        // each open.
        TweenAlpha[] alphas = btn.GetComponentsInChildren<TweenAlpha>();
        for (int j = 0; j < alphas.Length; j++)
        {
            alphas[j].ResetToBeginning();
            alphas[j].enabled = true;
            alphas[j].PlayForward();

        }
    }

    /// <summary>
    /// 设置图片和标题
    /// </summary>
    /// <param name="go"></param>
    /// <param name="sceneId"></param>
    void SetSceneTex(GameObject go, uint sceneId)
    {
        // The lookup is used unchecked, so each configured ID must exist in SceneBaseManager; the
        // icon comes from fightScnIcon and the title from the localized nameIndex.
        SceneBase _temp = SceneBaseManager.instance.Find(sceneId);
        Utility.SetUITex(Utility.FindNode<UITexture>(go, "scenes"), _temp.fightScnIcon, false);
        Utility.FindNode<UILabel>(go, "lab_map").text = Utility.GetWordString(_temp.nameIndex);
    }

    /// <summary>
    /// 长按执行方法
    /// </summary>
    /// <param name="dir"></param>
    private void InfoPointTrigger(UIDirDragScroll.Dir dir)
    {
        // A leftward drag goes to the next page and a rightward drag to the previous one, with the
        // same bounds as the arrow buttons.
        if (dir == UIDirDragScroll.Dir.Left )
        {
            if (m_scene_cur_page < m_scene_max_page)
            {
                m_scene_cur_page++;
                OnCloenScenes();
            }
        }
        else if (dir == UIDirDragScroll.Dir.Right)
        {
            if (m_scene_cur_page > 1)
            {
                m_scene_cur_page--;
                OnCloenScenes();
            }
        }
    }


    /// <summary>
    /// 绑定显示按钮数据
    /// </summary>
    /// <returns></returns>
    private string[] BindingSceneList()
    {
        List<string> lists = new List<string>();

        for (int i = 0; i < mStrLevelIDs.Length; i++)
        {
            lists.Add(mStrLevelIDs[i]);
        }

        // Ceiling division: 15 IDs at 7 per page gives (15 + 6) / 7 = 3 pages; 14 gives 2.
        m_scene_max_page = (mStrLevelIDs.Length + m_scene_page_count - 1) / m_scene_page_count;
        string[] data = null;

        int count = lists.Count;
        // Returns null when the page starts past the last ID; otherwise a slice of at most seven,
        // e.g. page 3 of 15 IDs starts at 14 and holds 15 - 14 = 1.
        if (count > (m_scene_cur_page - 1) * m_scene_page_count)
        {
            int startIndex = (m_scene_cur_page - 1) * m_scene_page_count;//每页开始Index

            int Pagecount = count - startIndex > m_scene_page_count ? m_scene_page_count : count - startIndex;

            data = new string[Pagecount];
            lists.CopyTo(startIndex, data, 0, Pagecount);
        }
        // Arrow visibility is recomputed on every rebuild from the page bounds.
        GetComponent("btn_left").SetActive(m_scene_cur_page > 1);
        GetComponent("btn_right").SetActive(m_scene_cur_page < m_scene_max_page);

        return data;
    }
}
