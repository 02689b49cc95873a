/*
 * Shows duel groups one page at a time and starts a battle from the difficulty the player picks.
 * OnOpen rebuilds the group list sorted by sortIndex. It keeps DuelManager.SelectPage only when
 * coming back from a battle and the page is still in range. The arrows move that page, and
 * _ShowPage redraws it. Difficulty buttons are cloned from a hidden template when needed and
 * reused across pages, so a click is matched to its duel by its position in m_diff_btns.
 * _IsUnlocked decides both the lock icon and whether a click counts.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Duel mode picker (EWindowType.SelectLevelWindow, prefab "duel_model_windows"): one duel group
/// per page (scene picture, name, info) with a button per difficulty of the group, each against its
/// own monster. A difficulty opens once the one before it in the group has been won (the unlock
/// saved by UserMgr.SaveSceneUnlock). Picking one fills DuelManager's selection and
/// Global.SelectedInfo and starts the battle; back from the battle (DuelManager.FromFlg) the same
/// page shows again.
/// </summary>
public class DuelModelWindow : SingletonWindow<DuelModelWindow>
{
    /// <summary>
    /// Sorted by sortIndex in OnOpen; DuelManager.SelectPage indexes into it.
    /// </summary>
    private readonly List<data_DuelGroup> m_groups = new List<data_DuelGroup>();
    /// <summary>Difficulties of the shown group, easiest first.</summary>
    private readonly List<data_Duel> m_duels = new List<data_Duel>();
    /// <summary>
    /// Clones of the template. Entry i shows m_duels[i]. The list only grows; buttons beyond the
    /// shown group's count are hidden, never destroyed.
    /// </summary>
    private readonly List<GameObject> m_diff_btns = new List<GameObject>();
    private UILabel m_lab_name;
    private UILabel m_lab_info;
    private UITexture m_tex_scene;
    private GameObject m_btn_left;
    private GameObject m_btn_right;
    private GameObject m_diff_template;
    private bool m_enter_game;

    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_exit");
        RegisterComponent("btn_left");
        RegisterComponent("btn_right");
    }

    protected override void OnInit()
    {
        m_lab_name = GetComponent<UILabel>("lab_group_name");
        m_lab_info = GetComponent<UILabel>("lab_group_info");
        m_tex_scene = GetComponent<UITexture>("tex_scene");
        m_btn_left = GetComponent("btn_left");
        m_btn_right = GetComponent("btn_right");
        m_diff_template = GetComponent("Grid/btn_difficulty");
        // Hides the template so only its clones appear; it stays as the source for AddChild.
        m_diff_template.SetActive(false);
    }

    protected override void OnOpen(params object[] parameters)
    {
        m_enter_game = false;
        m_groups.Clear();
        m_groups.AddRange(data_DuelGroupManager.instance.List);
        m_groups.Sort((a, b) => a.sortIndex.CompareTo(b.sortIndex));
        DuelManager duel = Singleton<DuelManager>.instance;
        // Resets to the first page unless returning from a battle. It also resets if the saved
        // page no longer exists, e.g. page 5 with only 3 groups.
        if (!duel.FromFlg || duel.SelectPage >= m_groups.Count)
        {
            duel.SelectPage = 0;
        }
        _ShowPage();
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        DuelManager duel = Singleton<DuelManager>.instance;
        if (path == "btn_exit")
        {
            // Ignored once a battle is being entered, so exit cannot race the stage change.
            if (!m_enter_game)
            {
                Close();
                Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage);
            }
        }
        else if (path == "btn_left")
        {
            if (duel.SelectPage > 0)
            {
                duel.SelectPage--;
                _ShowPage();
            }
        }
        else if (path == "btn_right")
        {
            if (duel.SelectPage < m_groups.Count - 1)
            {
                duel.SelectPage++;
                _ShowPage();
            }
        }
        else
        {
            // Any other click is taken as a difficulty button. IndexOf gives -1 for objects that
            // are not one, and the second bound guards buttons left over from a larger group.
            int index = m_diff_btns.IndexOf(gameObj);
            if (index >= 0 && index < m_duels.Count && _IsUnlocked(index))
            {
                _EnterGame(m_duels[index]);
            }
        }
    }

    private void _ShowPage()
    {
        int page = Singleton<DuelManager>.instance.SelectPage;
        m_btn_left.SetActive(page > 0);
        // With no groups, page is 0, so both arrows are hidden.
        m_btn_right.SetActive(page < m_groups.Count - 1);
        m_duels.Clear();
        for (int i = 0; i < m_diff_btns.Count; i++)
        {
            m_diff_btns[i].SetActive(false);
        }
        // With an empty group table no buttons show, and the labels and picture keep whatever they
        // held before.
        if (m_groups.Count == 0)
        {
            return;
        }
        data_DuelGroup group = m_groups[page];
        m_lab_name.text = Utility.GetWordString(group.nameIndex);
        m_lab_info.text = Utility.GetWordString(group.infoIndex);
        Utility.SetUITex(m_tex_scene, group.sceneImg);

        List<data_Duel> duels;
        if (Singleton<DuelManager>.instance.DuelList.TryGetValue(group.group, out duels))
        {
            m_duels.AddRange(duels);
        }
        m_duels.Sort((a, b) => a.difficulty.CompareTo(b.difficulty));
        for (int i = 0; i < m_duels.Count; i++)
        {
            // i only reaches the list's count once every earlier button exists, so buttons are
            // added one at a time. Each is registered under its Grid path so its clicks reach
            // OnClick.
            if (i == m_diff_btns.Count)
            {
                GameObject btn = NGUITools.AddChild(m_diff_template.transform.parent.gameObject, m_diff_template);
                btn.name = "btn_difficulty" + i;
                m_diff_btns.Add(btn);
                RegisterComponent("Grid/" + btn.name);
            }
            Transform slot = m_diff_btns[i].transform;
            slot.gameObject.SetActive(true);
            slot.Find("lab_name").GetComponent<UILabel>().text = Utility.GetWordString(m_duels[i].nameIndex);
            slot.Find("spr_lock").gameObject.SetActive(!_IsUnlocked(i));
        }
        // Re-lays out the grid after buttons were shown or hidden.
        GetComponent<UIGrid>("Grid").Reposition();
    }

    /// <summary>The first difficulty is always open; a later one once the one before it was won.</summary>
    private bool _IsUnlocked(int index)
    {
        if (index == 0)
        {
            return true;
        }
        SceneUnlockData unlock = Singleton<UserMgr>.instance.GetSceneUnlockData();
        if (unlock == null)
        {
            return false;
        }
        int group = (int)m_duels[index].group;
        // Finds the stored unlock for this duel's group and compares it with the previous
        // difficulty's value. For example, with difficulties 1, 2, 3 and unlockDifficulId 1, index
        // 1 opens (1 <= 1) and index 2 stays locked (2 <= 1 is false).
        SceneInfo info = unlock.sceneInfos.Find((SceneInfo data) => data.unlockGroupId == group);
        return info != null && (int)m_duels[index - 1].difficulty <= info.unlockDifficulId;
    }

    private void _EnterGame(data_Duel duel)
    {
        // A second click must not start the battle stage twice; OnOpen clears the flag.
        if (m_enter_game)
        {
            return;
        }
        DuelManager manager = Singleton<DuelManager>.instance;
        manager.SelectedGroupID = (int)duel.group;
        manager.SelectedDifficulID = (int)duel.difficulty;
        // The scene comes from the group on the current page, not from the duel.
        Global.SelectedInfo.SelectedSceneID = (int)m_groups[manager.SelectPage].sceneID;
        Global.SelectedInfo.EnemyCharacterID = (int)duel.monsterID;
        Global.SelectedInfo.EnemyAITreeName = data_MonsterManager.instance.Find(duel.monsterID).aI;
        Global.SelectedInfo.BattleMode = BattleInfo.EBattleMode.normal;
        // Set before the stage change, so exit and further difficulty clicks are ignored from here
        // on.
        m_enter_game = true;
        Global.ChangeGameStage(GameDef.EGameStage.battle_stage);
    }
}
