/*
 * Builds the end-of-battle result screen from BattleNormalMgr's score. OnOpen writes each per-type
 * count and the category and total scores into labels. It then picks a grade sprite from the
 * total, shows the win or defeat art, and shows the restart or back button for the battle mode.
 * Clicks on the three menu headers open one detail panel at a time, like an accordion. Restart
 * reloads a scene, and back stops the camera and closes the window. All data is read from
 * singletons at open time; the window keeps only node references.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleSettlementWindow : SingletonWindow<BattleSettlementWindow>
{
    /// <summary>
    /// Detail panels toggled by the attack, skill and defense headers. A header click leaves the
    /// other two hidden.
    /// </summary>
    private GameObject mAttackNode;
    private GameObject mSkillNode;
    private GameObject mDefenseNode;
    /// <summary>
    /// Table that lays out the headers and panels. It is told to reposition whenever a panel's
    /// visibility changes.
    /// </summary>
    private UITable mMenu;
    private UISprite mspr_win;
    private UISprite mspr_defeat;
    /// <summary>
    /// Grade sprite. _SetSprLevelName chooses its spriteName, and OnOpen shows it only on a win.
    /// </summary>
    private UISprite mspr_level;
    private GameObject mBtnRestart;
    private GameObject mBtnBack;

    //------------------------------------------------------------------------
    public BattleSettlementWindow()
    {
    }

    //------------------------------------------------------------------------
    protected override void OnRegisterComponents()
    {
        RegisterComponent("btn_Restart");
        RegisterComponent("attack");
        RegisterComponent("skill");
        RegisterComponent("defense");
        RegisterComponent("btn_back");
    }

    //------------------------------------------------------------------------
    protected override void OnInit()
    {
        base.OnInit();
        // Panels are looked up by content_* names, while clicks arrive under the header names
        // registered above.
        mAttackNode = GetComponent("content_attack");
        mSkillNode = GetComponent("content_skill");
        mDefenseNode = GetComponent("content_defense");

        mMenu = GetComponent<UITable>("menu");
        mspr_win = GetComponent<UISprite>("spr_win");
        mspr_defeat = GetComponent<UISprite>("spr_defeat");
        mspr_level = GetComponent<UISprite>("spr_score_level");
        mBtnRestart = GetComponent("btn_Restart");
        mBtnBack = GetComponent("btn_back");
    }

    //------------------------------------------------------------------------
    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);

        // Each row under a panel is a numbered child whose lab_num label receives one score type.
        // Rows without such a label are left untouched by _SetLabelNum.
        _SetLabelNum(mAttackNode, "content/1/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_hit));
        _SetLabelNum(mAttackNode, "content/2/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_crite));
        _SetLabelNum(mAttackNode, "content/3/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_touchwall));
        _SetLabelNum(mAttackNode, "content/4/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_touchground));
        _SetLabelNum(mAttackNode, "content/5/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_zuiji));
        _SetLabelNum(mAttackNode, "content/6/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_zuijilianji));
        _SetLabelNum(mAttackNode, "content/7/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_beiji));
        _SetLabelNum(mAttackNode, "content/8/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_break));

        _SetLabelNum(mSkillNode, "content/1/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_gedangfanji));
        _SetLabelNum(mSkillNode, "content/2/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_weixiangongji));
        _SetLabelNum(mSkillNode, "content/3/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_time));
        _SetLabelNum(mSkillNode, "content/4/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_shiqibeiji));
        _SetLabelNum(mSkillNode, "content/5/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_hpbeiji));

        _SetLabelNum(mDefenseNode, "content/1/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_gedang));
        _SetLabelNum(mDefenseNode, "content/2/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_miss));
        _SetLabelNum(mDefenseNode, "content/3/lab_num", Singleton<BattleNormalMgr>.instance.Score.GetScore(BattleScore.EScoreType.st_kuaishuhuifu));

        // Header labels show the per-category scores. lab_score shows the total, which also drives
        // the grade sprite.
        _SetLabelNum(WindowObject, "Panel_content/menu/attack/Label", Singleton<BattleNormalMgr>.instance.Score.AttackScore);
        _SetLabelNum(WindowObject, "Panel_content/menu/skill/Label", Singleton<BattleNormalMgr>.instance.Score.SkillScore);
        _SetLabelNum(WindowObject, "Panel_content/menu/defense/Label", Singleton<BattleNormalMgr>.instance.Score.DefenseScore);

        long total = Singleton<BattleNormalMgr>.instance.Score.TotalScore;
        _SetLabelNum(WindowObject, "lab_score", total);

        // The grade sprite name is set even on a defeat, where the sprite is then hidden below.
        _SetSprLevelName(total);

        // Normal mode offers only restart and strategy mode offers only back. In any other mode
        // both buttons keep their current active state.
        if (Global.SelectedInfo.BattleMode == BattleInfo.EBattleMode.normal)
        {
            if (mBtnRestart != null)
            {
                mBtnRestart.SetActive(true);
            }

            if (mBtnBack != null)
            {
                mBtnBack.SetActive(false);
            }
        }
        else if (Global.SelectedInfo.BattleMode == BattleInfo.EBattleMode.strategy)
        {
            if (mBtnRestart != null)
            {
                mBtnRestart.SetActive(false);
            }

            if (mBtnBack != null)
            {
                mBtnBack.SetActive(true);
            }
        }


        // A win shows the win art and the grade; a defeat shows the defeat art and hides the
        // grade.
        if (Singleton<BattleNormalMgr>.instance.IsWin)
        {
            if (mspr_win != null)
            {
                mspr_win.gameObject.SetActive(true);
            }
            if (mspr_defeat != null)
            {
                mspr_defeat.gameObject.SetActive(false);
            }
            if (mspr_level != null)
            {
                mspr_level.gameObject.SetActive(true);
            }
        }
        else
        {
            if (mspr_win != null)
            {
                mspr_win.gameObject.SetActive(false);
            }
            if (mspr_defeat != null)
            {
                mspr_defeat.gameObject.SetActive(true);
            }
            if (mspr_level != null)
            {
                mspr_level.gameObject.SetActive(false);
            }
        }

        // The rate prompt opens over the result when this battle's count is one the setup names.
        Singleton<BattleNormalMgr>.instance.OpenRateWindow();
    }

    //------------------------------------------------------------------------
    private void _SetSprLevelName(long total)
    {
        // Maps the total onto the setup's grade thresholds, checked from the lowest upward: below
        // clevel is c, below blevel is b, below alevel is a, otherwise s. With thresholds c=1000,
        // b=2000, a=3000 and s=4000, a total of 2500 fails the first two tests and gets a.
        string sprFileName = "c";

        if (total < Singleton<GameSetupXmlClass>.instance.settlement.clevel)
        {
            sprFileName = "c";
            // Both Chinese variants share the ChineseSimplified sprite. Any language other than
            // English or Japanese falls back to the English sprite. The same rule repeats in every
            // grade branch, so the bare letter set first is always replaced.
            if(UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified || UserSettings.LanguageType == GameDef.ELanguage.ChineseTraditional)
            {
                sprFileName = "c_ChineseSimplified";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.English)
            {
                sprFileName = "c_English";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.Japanese)
            {
                sprFileName = "c_Japanese";
            }
            else
            {
                sprFileName = "c_English";
            }
        }
        else if (total < Singleton<GameSetupXmlClass>.instance.settlement.blevel)
        {
            sprFileName = "b";
            if(UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified || UserSettings.LanguageType == GameDef.ELanguage.ChineseTraditional)
            {
                sprFileName = "b_ChineseSimplified";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.English)
            {
                sprFileName = "b_English";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.Japanese)
            {
                sprFileName = "b_Japanese";
            }
            else
            {
                sprFileName = "b_English";
            }
        }
        else if (total < Singleton<GameSetupXmlClass>.instance.settlement.alevel)
        {
            sprFileName = "a";
            if(UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified || UserSettings.LanguageType == GameDef.ELanguage.ChineseTraditional)
            {
                sprFileName = "a_ChineseSimplified";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.English)
            {
                sprFileName = "a_English";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.Japanese)
            {
                sprFileName = "a_Japanese";
            }
            else
            {
                sprFileName = "a_English";
            }
        }
        else if (total < Singleton<GameSetupXmlClass>.instance.settlement.slevel)
        {
            sprFileName = "s";
            if(UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified || UserSettings.LanguageType == GameDef.ELanguage.ChineseTraditional)
            {
                sprFileName = "s_ChineseSimplified";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.English)
            {
                sprFileName = "s_English";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.Japanese)
            {
                sprFileName = "s_Japanese";
            }
            else
            {
                sprFileName = "s_English";
            }
        }
        else if (total >= Singleton<GameSetupXmlClass>.instance.settlement.slevel)
        {
            sprFileName = "s";
            if(UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified || UserSettings.LanguageType == GameDef.ELanguage.ChineseTraditional)
            {
                sprFileName = "s_ChineseSimplified";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.English)
            {
                sprFileName = "s_English";
            }
            else if(UserSettings.LanguageType == GameDef.ELanguage.Japanese)
            {
                sprFileName = "s_Japanese";
            }
            else
            {
                sprFileName = "s_English";
            }
        }

        if (mspr_level != null)
        {
            mspr_level.spriteName = sprFileName;
        }
    }

    //------------------------------------------------------------------------
    private void _SetLabelNum(GameObject root, string path, long val)
    {
        // Missing labels are skipped. Values are written as plain integers without digit grouping.
        UILabel lbl = Utility.FindNode<UILabel>(root, path);
        if (lbl)
        {
            lbl.text = val.ToString();
        }
    }

    //------------------------------------------------------------------------
    protected override void OnClick(string path, GameObject gameObj)
    {
        // Restart only acts once the battle manager is in its Ending state; clicks before that do
        // nothing.
        if (path == "btn_Restart")
        {
            if(Singleton<BattleNormalMgr>.instance.State == BattleNormalMgr.EBattleState.Ending)
            {
                // The manager is restarted and the window closed before clear_scene is loaded.
                Singleton<BattleNormalMgr>.instance.Restart(false);
                Close();

                SceneManager.LoadScene("clear_scene");
            }
        }
        else if (path == "btn_back")
        {
            CameraCon.instance.StopCameraAnimation();
            CameraCon.instance.Stop();
            // Clearing UseCountDict resets the monster's per-action use tallies. The step is
            // skipped when GameUnitMgr has no monster.
            if(Singleton<GameUnitMgr>.instance.Get_Monster != null)
            {
                Singleton<GameUnitMgr>.instance.Get_Monster.OwnActionController.UseCountDict.Clear();
            }

            Close();
        }
        else if (path == "attack")
        {
            // Each header toggles its own panel and forces the other two hidden. Clicking an
            // already open header therefore leaves all three hidden.
            if (mAttackNode != null)
            {
                mAttackNode.SetActive(!mAttackNode.activeSelf);
            }

            if (mDefenseNode != null)
            {
                mDefenseNode.SetActive(false);
            }
            if (mSkillNode != null)
            {
                mSkillNode.SetActive(false);
            }

            if (mMenu != null)
            {
                // repositionNow asks the NGUI table to lay out its children again, so the layout
                // follows the new panel visibility.
                mMenu.repositionNow = true;
            }
        }
        else if (path == "skill")
        {
            if (mSkillNode != null)
            {
                mSkillNode.SetActive(!mSkillNode.activeSelf);
            }

            if (mDefenseNode != null)
            {
                mDefenseNode.SetActive(false);
            }
            if (mAttackNode != null)
            {
                mAttackNode.SetActive(false);
            }

            if (mMenu != null)
            {
                mMenu.repositionNow = true;
            }
        }
        else if (path == "defense")
        {
            if (mDefenseNode != null)
            {
                mDefenseNode.SetActive(!mDefenseNode.activeSelf);
            }

            if (mAttackNode != null)
            {
                mAttackNode.SetActive(false);
            }
            if (mSkillNode != null)
            {
                mSkillNode.SetActive(false);
            }

            if (mMenu != null)
            {
                mMenu.repositionNow = true;
            }
        }

        // The base handler runs after this window's own handling, for every path.
        base.OnClick(path, gameObj);
    }
}
