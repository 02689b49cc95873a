/*
 * Runs a two-panel role picker. Panel1 has one button per main role type, filled from
 * challenge-role rows with subType 1, and marks the type of the current battle role; clicking a
 * button stores that main type and switches to Panel2. Panel2 fills a six-slot array with that
 * type's roles, indexed by subType. It shows the picked role's art, skills, unlock conditions and
 * equipment, and lets the player unlock the role (spending material items) or set it as the battle
 * role. Setting the battle role blocks clicks and shows an effect, then after 1.2 seconds closes
 * this window and opens the challenge mode window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SelectRoleModelWindow : SingletonWindow<SelectRoleModelWindow>
{
    GameObject mPanel1;
    GameObject mPanel2;

    /// <summary>
    /// Count of Panel1 main-type buttons. A row's mainType is used 1-based as an index into
    /// mP1Character_buttonArray, so mainType 1..4 maps to indices 0..3.
    /// </summary>
    const int CURRENT_ROLE_MAINTYPE_NUM = 4;
    GameObject[] mP1Character_buttonArray;
    /// <summary>
    /// The current battle role. It is loaded in OnOpen from UserMgr.BattleRoleID and replaced in
    /// DoP2SetRoleFight. Several Panel1 and Panel2 methods return early while it is null.
    /// </summary>
    data_ChallengeRole mInFightChallengeRole;//战斗角色类型 
    /// <summary>
    /// Overwritten by DoP1UpdateIcon for each subType-1 row, so it holds the last row processed.
    /// DoP2UpdateUI only checks it for null.
    /// </summary>
    data_ChallengeRole mChallengeRole;//界面显示角色类型
    /// <summary>
    /// Set together with mChallengeRole in DoP1UpdateIcon. Panel2 cannot be filled until Panel1
    /// icons have been set at least once while a battle role existed.
    /// </summary>
    data_RoleBase mRoleBase;
    /// <summary>
    /// Main type chosen on Panel1. It is cast to sbyte before being compared with a row's mainType.
    /// </summary>
    GameDef.ERoleMainType mRoleMainType = GameDef.ERoleMainType.RoleMainType_1;

    GameObject mP1huabi;
    GameObject mP1Texture_right_bg;
    GameObject mP1Texture_left_bg;

    /// <summary>
    /// Slot count of Panel2. A row's subType is used 1-based into mDataChallengeRolesArray, so
    /// subType 1..6 maps to slots 0..5 and buttons btn1..btn6.
    /// </summary>
    const int CURRENT_ROLE_NUM = 6;
    GameObject[] mP2HeadIconBtnArray;
    /// <summary>
    /// Slot i holds the row of the chosen main type whose subType is i+1, or null. DoP2UpdateUI
    /// clears and refills it, and a null slot hides its head button.
    /// </summary>
    data_ChallengeRole[] mDataChallengeRolesArray;//当前主类型下的子类型角色 
    /// <summary>
    /// The role whose details Panel2 shows. It is set by head-button clicks and presses and read by
    /// unlocking, set-to-fight and the equipment buttons.
    /// </summary>
    data_ChallengeRole mCurrentDataChallengeRole;
    /// <summary>
    /// Cloned skill rows. Rows are only ever added, either four on first open or more on demand;
    /// surplus rows are hidden.
    /// </summary>
    List<GameObject> mSkillObjList = new List<GameObject>();
    /// <summary>
    /// Cloned unlock-condition rows, grown and hidden the same way as the skill rows.
    /// </summary>
    List<GameObject> mUnLockConditionList = new List<GameObject>();

    GameObject mP2RoleImg;
    GameObject mP2RoleHalfImg;
    GameObject mP2RoleHalfImgBg;
    GameObject mP2SkillPanel;
    GameObject mRoleInfoText;
    GameObject mP2Unlocktips;
    GameObject mP2UnLockBtn;
    GameObject mP2LockBtn;
    GameObject mP2weaponBtn;
    GameObject mP2equipmentBtn;
    UILabel mP2weaponLab;
    UILabel mP2equipmentLab;
    UITexture mP2weaponTxt;
    UITexture mP2equipmentTxt;


    GameObject mRoleMainTypeHeadImg;
    GameObject mPanel_select;
    GameObject mSetInFightBtn;
    /// <summary>
    /// True when slot 0 is selected. It hides the half image and its background and picks the tint
    /// of the full image for unlocked roles.
    /// </summary>
    bool mIsSelectDefault = false;//是否选择默认主角色
    /// <summary>
    /// Set to true by any slot selection that is not the initial one, and on entering Panel2 set to
    /// whether the battle role's main type equals the chosen one.
    /// </summary>
    bool mIsCanShowInFightBtn = false;//当前选择这个主类型是否是出战主角色
    GameObject mEffect_chuzhan;
    /// <summary>
    /// True while the delayed return to the mode window is pending. OnClick ignores every click
    /// while it is set, and DoBackMainUI clears it.
    /// </summary>
    bool mIsCanNotClickUI = false;

    #region//Unity function
    protected override void OnInit()
    {
        base.OnInit();
        mUse3DTouch = true;
        // Node references are cached here by path. Later methods use most of them without null
        // checks, so this must run before them.
        mPanel1 = GetComponent("Panel1");
        mPanel2 = GetComponent("Panel2");

        mP1Character_buttonArray = new GameObject[CURRENT_ROLE_MAINTYPE_NUM];
        // Button path number i+1 goes to index i, so character_button1 matches mainType 1.
        for (int i = 0; i < CURRENT_ROLE_MAINTYPE_NUM; i++)
            mP1Character_buttonArray[i] = GetComponent(string.Format("Panel1/slot1/choose/btn_panel/character_button{0}", i + 1));

        mP1huabi = GetComponent("Panel1/Panel_bg/Sprite/Texture_huabi");
        mP1Texture_right_bg = GetComponent("Panel1/Panel_bg/Texture_right_bg");
        mP1Texture_left_bg = GetComponent("Panel1/Panel_bg/Texture_left_bg");

        mP2weaponBtn = GetComponent("Panel2/btn_weapon");
        mP2equipmentBtn = GetComponent("Panel2/btn_equitment");
        mP2weaponLab = GetComponent<UILabel>("Panel2/btn_weapon/lab_weapon");
        mP2equipmentLab = GetComponent<UILabel>("Panel2/btn_equitment/lab_equitment");
        mP2weaponTxt = GetComponent<UITexture>("Panel2/btn_weapon/Texture_wuqi");
        mP2equipmentTxt = GetComponent<UITexture>("Panel2/btn_equitment/Texture_peishi");

        mPanel_select = GetComponent("Panel2/Panel_select");
        mP2HeadIconBtnArray = new GameObject[CURRENT_ROLE_NUM];
        mDataChallengeRolesArray = new data_ChallengeRole[CURRENT_ROLE_NUM];
        // btn1..btn6 go to indices 0..5, the same indices mDataChallengeRolesArray uses for
        // subType-1.
        for (int i = 0; i < CURRENT_ROLE_NUM; i++)
            mP2HeadIconBtnArray[i] = GetComponent(string.Format("Panel2/Panel_select/btn_monkey/btn{0}", i + 1));

        mRoleInfoText = GetComponent("Panel2/lab");
        mP2RoleImg = GetComponent("Panel2/Panel_character/Texture_character_301");
        mP2RoleHalfImg = GetComponent("Panel2/Panel_character/Texture_character_chosen");
        mP2RoleHalfImgBg = GetComponent("Panel2/Panel_character/Texture_huabi2");
        mP2SkillPanel = GetComponent("Panel2/panel_skill");
        mP2Unlocktips = GetComponent("Panel2/Panel_unlocktips");
        mP2LockBtn = GetComponent("Panel2/lock/btn_lock");
        mP2UnLockBtn = GetComponent("Panel2/Panel_select/btn_unlock");
        mRoleMainTypeHeadImg = GetComponent("Panel2/Panel_select/Sprite");
        mSetInFightBtn = GetComponent("Panel2/btn-chuzhan");
        mEffect_chuzhan = GetComponent("Panel2/effect_chuzhan");
        // The set-to-fight effect stays hidden until DoP2SetRoleFight turns it on.
        mEffect_chuzhan.SetActive(false);
    }

    protected override void OnRegisterComponents()
    {
        // These registered paths are the exact strings that OnClick and OnClickPressure compare
        // against, so a renamed node must be changed in both places.
        base.OnRegisterComponents();
        //第一个界面
        RegisterComponent("Panel1/slot1/choose/btn_panel/character_button1");
        RegisterComponent("Panel1/slot1/choose/btn_panel/character_button2");
        RegisterComponent("Panel1/slot1/choose/btn_panel/character_button3");
        RegisterComponent("Panel1/slot1/choose/btn_panel/character_button4");
        RegisterComponent("Panel1/Panel_cls/CloseButton");

        //战队选择界面
        RegisterComponent("Panel2/Panel_cls/CloseButton");
        RegisterComponent("Panel2/Panel_select/btn_monkey/btn1");
        RegisterComponent("Panel2/Panel_select/btn_monkey/btn2");
        RegisterComponent("Panel2/Panel_select/btn_monkey/btn3");
        RegisterComponent("Panel2/Panel_select/btn_monkey/btn4");
        RegisterComponent("Panel2/Panel_select/btn_monkey/btn5");
        RegisterComponent("Panel2/Panel_select/btn_monkey/btn6");
        RegisterComponent("Panel2/lock/btn_lock");
        RegisterComponent("Panel2/Panel_select/btn_unlock");
        RegisterComponent("Panel2/btn-chuzhan");
        RegisterComponent("Panel2/btn_weapon");
        RegisterComponent("Panel2/btn_equitment");
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        // The battle role must be loaded before DoP1SetShow. DoP1UpdateIcon returns without
        // touching a button when it is null, which leaves Panel1 unfilled and Panel2 unable to
        // fill.
        mInFightChallengeRole = data_ChallengeRoleManager.instance.Find(Singleton<UserMgr>.instance.BattleRoleID);
        // Creates four skill rows the first time only, so later opens reuse the same rows.
        DoP2CloneSkill();
        DoP1SetShow(true);
    }

    protected override void OnClose()
    {
        if (mP2RoleImg)
        {
            // Releases the texture of the full role image that DoP2UpdateRoleInfo loaded.
            UITexture lTexture = mP2RoleImg.GetComponent<UITexture>();
            Utility.ClearTexture(lTexture);
        }
        
    }

    protected override void OnClickPressure(string path, GameObject gameObj)
    {
        base.OnClickPressure(path, gameObj);
        // A pressure click on a head button. If that slot's role is unlocked it goes straight to
        // set-to-fight. Otherwise it shows the role's details like a normal click but without
        // reporting the role to UserMgr.
        if (path.Contains(@"Panel2/Panel_select/btn_monkey/btn"))
        {
            // The slot number is the path suffix. For example ".../btn3" leaves "3", which gives
            // index 2. Only btn1..btn6 are registered, so the index stays within 0..5.
            string strIndex = path.Replace(@"Panel2/Panel_select/btn_monkey/btn", string.Empty).Trim();
            int index = int.Parse(strIndex) - 1;
            data_ChallengeRole dataCR = mDataChallengeRolesArray[index];
            if (dataCR == null)
            {
                Debug.LogError("DoUpdateP2RoleInfo t_dataCR is error=============");
                return;
            }
            mCurrentDataChallengeRole = dataCR;
            bool isUnlock = DoCheckIsUnLock(mCurrentDataChallengeRole);
            if(isUnlock )
            {
                // DoP2SetRoleFight refreshes the panel itself, so the detail refresh below is
                // skipped.
                DoP2SetRoleFight();
                return;
            }
            mIsCanShowInFightBtn = true;
            // Slot 0 counts as the default role of the main type.
            mIsSelectDefault = (index == 0);
            
            DoP2UpdateRoleInfo();
        }
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        base.OnClick(path, gameObj);
        if (mIsCanNotClickUI)
            return;
        // Each Panel1 button only sets the main type. DoP1SetShow(false) then rebuilds Panel2 from
        // that type.
        if (path == "Panel1/slot1/choose/btn_panel/character_button1")
        {
            mRoleMainType = GameDef.ERoleMainType.RoleMainType_1;
            DoP1SetShow(false);
        }
        else if (path == "Panel1/slot1/choose/btn_panel/character_button2")
        {
            mRoleMainType = GameDef.ERoleMainType.RoleMainType_2;
            DoP1SetShow(false);
        }
        else if (path == "Panel1/slot1/choose/btn_panel/character_button3")
        {
            mRoleMainType = GameDef.ERoleMainType.RoleMainType_3;
            DoP1SetShow(false);
        }
        else if (path == "Panel1/slot1/choose/btn_panel/character_button4")
        {
            mRoleMainType = GameDef.ERoleMainType.RoleMainType_4;
            DoP1SetShow(false);
        }
        else if (path == "Panel1/Panel_cls/CloseButton")
        {
            // Passing false closes without reloading the model and only reapplies equipment to the
            // current model.
            DoBackMainUI(false);
        }


        else if (path == "Panel2/Panel_cls/CloseButton")
        {
            // Returns from Panel2 to Panel1 and refreshes its icons.
            DoP1SetShow(true);
        }
        else if (path == "Panel2/Panel_select/btn_monkey/btn1")
        {
            // Slot clicks pass isInit false, so the slot also becomes the reported selected role
            // if it is unlocked.
            DoP2UpdateRoleInfoByIndex(0);
        }
        else if (path == "Panel2/Panel_select/btn_monkey/btn2")
        {
            DoP2UpdateRoleInfoByIndex(1);
        }
        else if (path == "Panel2/Panel_select/btn_monkey/btn3")
        {
            DoP2UpdateRoleInfoByIndex(2);
        }
        else if (path == "Panel2/Panel_select/btn_monkey/btn4")
        {
            DoP2UpdateRoleInfoByIndex(3);
        }
        else if (path == "Panel2/Panel_select/btn_monkey/btn5")
        {
            DoP2UpdateRoleInfoByIndex(4);
        }
        else if (path == "Panel2/Panel_select/btn_monkey/btn6")
        {
            DoP2UpdateRoleInfoByIndex(5);
        }
        else if (path == "Panel2/lock/btn_lock")
        {
            // The lock button only shows a bubble. Real unlocking goes through btn_unlock.
            Singleton<AwardManage>.instance.ShowBubble("条件不足，无法解锁!");
        }
        else if (path == "Panel2/Panel_select/btn_unlock")
        {
            DoP2UnLockRole();
        }
        else if (path == "Panel2/btn-chuzhan")
        {
            DoP2SetRoleFight();
        }
        else if (path == "Panel2/btn_weapon")
        {
            // Both equipment buttons need an unlocked current role and an equipped item in their
            // slot. The weapon button opens the package's equip panel with the default argument,
            // and the cloak button passes false.
            if(mCurrentDataChallengeRole == null || DoCheckIsUnLock(mCurrentDataChallengeRole) == false)
            {
                Singleton<AwardManage>.instance.ShowBubble("此角色没有装备");
                return;
            }
            if(Singleton<EquipPackage>.instance.CurWeaponEquip == null)
            {
                Singleton<AwardManage>.instance.ShowBubble("此角色没有装备");
                return;
            }
            SingletonWindow<MainPackageWindow>.Get().Open();
            SingletonWindow<MainPackageWindow>.Get().DoOpenEuqipPanelFromSelectRoleWin();
        }
        else if (path == "Panel2/btn_equitment")
        {
            if (mCurrentDataChallengeRole == null || DoCheckIsUnLock(mCurrentDataChallengeRole) == false)
            {
                Singleton<AwardManage>.instance.ShowBubble("此角色没有装备");
                return;
            }
            if (Singleton<EquipPackage>.instance.CurCloakEquip == null)
            {
                Singleton<AwardManage>.instance.ShowBubble("此角色没有装备");
                return;
            }
            SingletonWindow<MainPackageWindow>.Get().Open();
            SingletonWindow<MainPackageWindow>.Get().DoOpenEuqipPanelFromSelectRoleWin(false);
        }
    }
#endregion

    //1P start

    private void DoP1SetShow(bool isShowp1 = true)
    {
        

        // Exactly one panel is active. Showing Panel1 refreshes its icons, and showing Panel2
        // rebuilds the slots for the chosen main type.
        if (null != mPanel1)
        {
            mPanel1.SetActive(isShowp1);
            if (isShowp1)
            {
                DoP1SetIcon();
            }
        }

        if (null != mPanel2)
        {
            mPanel2.SetActive(!isShowp1);
            if (!isShowp1)
            {
                // True only when a battle role exists and its mainType equals the chosen main type
                // after the sbyte cast.
                mIsCanShowInFightBtn = mInFightChallengeRole == null ? false : mInFightChallengeRole.mainType == (sbyte)mRoleMainType;
                DoP2UpdateUI();
            }
        }
    }

    public void DoP1SetIcon()
    {
        // Scans every table row. Only subType-1 rows, one per main type, fill Panel1. For example
        // a row with mainType 3 fills index 2, which is character_button3.
        for (int i = 0; i < data_ChallengeRoleManager.instance.Size; i++)
        {
            data_ChallengeRole lDataCR = data_ChallengeRoleManager.instance.Get(i);
            if (lDataCR != null )
            {
                if (lDataCR.subType == 1)
                {
                    DoP1UpdateIcon(lDataCR, mP1Character_buttonArray[lDataCR.mainType - 1]);
                }
            }
        }
    }

    void DoP1UpdateIcon(data_ChallengeRole roleInfo, GameObject btnGo)
    {
        // Without a battle role the button is left as it was, and mChallengeRole and mRoleBase are
        // not set.
        if (roleInfo == null || mInFightChallengeRole == null)
            return;
        mChallengeRole = roleInfo;
        if (roleInfo == null || null == btnGo)
        {
            Debug.LogError("null == info || null == btnGo");
            return;
        }

        data_RoleBase t_dataRB = data_RoleBaseManager.instance.Find(roleInfo.roleID);
        mRoleBase = t_dataRB;
        Utility.FindNode<UISprite>(btnGo, "spr_role").spriteName = roleInfo.headIcon;
        Utility.FindNode<UILabel>(btnGo, "lab_hero_name").text = Utility.GetWordString(t_dataRB.nameIndex);
        // The in-battle marker shows on the button whose main type matches the battle role's main
        // type.
        Utility.FindNode<UISprite>(btnGo, "Sprite_chuzhan").gameObject.SetActive(mInFightChallengeRole.mainType == roleInfo.mainType);

        // The background fill animations restart once for each subType-1 row processed.
        DoPlayAutoFillAmout(mP1huabi);
        DoPlayAutoFillAmout(mP1Texture_right_bg);
        DoPlayAutoFillAmout(mP1Texture_left_bg);
    }

    public void DoPlayAutoFillAmout(GameObject gameObj)
    {
        if(null == gameObj)
        {
            return;
        }
        // Objects without an AutoFilledAmount component are skipped.
        AutoFilledAmount lAutoFilledAmount = gameObj.GetComponent<AutoFilledAmount>();
        if(null != lAutoFilledAmount)
        {
            lAutoFilledAmount.DoInit();
        }
    }

    //2P start
    public void DoP2UpdateUI()
    {
        // mRoleBase and mChallengeRole come only from a Panel1 icon pass, so Panel2 stays as it
        // was if that pass never set them.
        if (mRoleBase == null || mChallengeRole == null || mInFightChallengeRole == null || mP2HeadIconBtnArray == null)
            return;

        if (mP2HeadIconBtnArray.Length != mDataChallengeRolesArray.Length)
        {
            Debug.LogError("角色数据不对应，========");
            return;
        }

        
        data_ChallengeRole lCurrentDataChallengeRole = null;
        // Clearing removes roles of a previously chosen main type that would otherwise stay in
        // slots the new type leaves empty.
        System.Array.Clear(mDataChallengeRolesArray, 0, mDataChallengeRolesArray.Length);
        for (int i = 0; i < data_ChallengeRoleManager.instance.Size; i++)
        {
            lCurrentDataChallengeRole = data_ChallengeRoleManager.instance.Get(i);
            if (lCurrentDataChallengeRole != null && (sbyte)mRoleMainType == lCurrentDataChallengeRole.mainType)
            {
                    // For example a matching row with subType 4 lands in slot 3 (btn4). A subType
                    // outside 1..6 would index outside the array.
                    mDataChallengeRolesArray[lCurrentDataChallengeRole.subType - 1] = lCurrentDataChallengeRole;
            }
        }
        // The first slot is opened in init mode: its toggle is ticked and mIsCanShowInFightBtn is
        // left unchanged.
        DoP2UpdateRoleInfoByIndex(0, true);
    }

    public void DoP2UpdateSelectRoleBtnInfo()
    {
        if (mDataChallengeRolesArray == null || mInFightChallengeRole == null || mP2HeadIconBtnArray == null)
            return;

        if (mP2HeadIconBtnArray.Length != mDataChallengeRolesArray.Length)
        {
            Debug.LogError("角色数据不对应，========");
            return;
        }

        data_ChallengeRole lCurrentDataChallengeRole = null;
        data_RoleBase t_dataRB = null;
        // For each slot: the button is hidden when the slot is empty. Otherwise the head sprite
        // gets a black tint when locked, the name is empty when no base row exists, the in-battle
        // marker shows on the battle role's roleID, and the lock sprite shows when locked.
        for (int j = 0; j < mDataChallengeRolesArray.Length; j++)
        {
            lCurrentDataChallengeRole = mDataChallengeRolesArray[j];
            GameObject lGo = mP2HeadIconBtnArray[j];
            if (null != lGo)
                lGo.SetActive(lCurrentDataChallengeRole != null);
            if (lCurrentDataChallengeRole != null && null != lGo)
            {
                bool isUnlock = DoCheckIsUnLock(lCurrentDataChallengeRole);
                UISprite lSpr_role = Utility.FindNode<UISprite>(lGo, "spr_role");
                lSpr_role.spriteName = lCurrentDataChallengeRole.headIcon;
                lSpr_role.color = isUnlock ? new Color(255, 255, 255) : new Color(0, 0, 0);

                t_dataRB = data_RoleBaseManager.instance.Find(lCurrentDataChallengeRole.roleID);
                Utility.FindNode<UILabel>(lGo, "lab_hero_name").text = t_dataRB != null ? Utility.GetWordString(t_dataRB.nameIndex) : string.Empty;
                Utility.FindNode<UISprite>(lGo, "Sprite_chuzhan").gameObject.SetActive(mInFightChallengeRole.roleID == lCurrentDataChallengeRole.roleID);
                Utility.FindNode<UISprite>(lGo, "Sprite_suo").gameObject.SetActive(!isUnlock);
            }
        }
    }

    public void DoP2UpdateRoleInfoByIndex(int index, bool isInit = false)
    {
        // Only the upper bound is checked here. Callers pass 0..5.
        if (mDataChallengeRolesArray == null || index >= mDataChallengeRolesArray.Length)
        {
            Debug.LogError("DoUpdateP2RoleInfo array is error");
            return;
        }

        data_ChallengeRole dataCR = mDataChallengeRolesArray[index];

        if (dataCR == null)
        {
            Debug.LogError("DoUpdateP2RoleInfo t_dataCR is error=============");
            return;
        }     
        // The initial selection made from DoP2UpdateUI leaves mIsCanShowInFightBtn as DoP1SetShow
        // computed it.
        if (!isInit)
            mIsCanShowInFightBtn = true;
        mIsSelectDefault = (index == 0);

        mCurrentDataChallengeRole = dataCR;

        bool isUnlock = DoCheckIsUnLock(mCurrentDataChallengeRole);
        // Browsing an unlocked role reports it to UserMgr with the one-argument SelectedBattleRole
        // call. DoP2SetRoleFight passes two extra true flags.
        if(isUnlock == true)
        {
            Singleton<UserMgr>.instance.SelectedBattleRole(dataCR.roleID);
        }
        
        DoP2UpdateRoleInfo(isInit);
    }

    public void DoP2UpdateRoleInfo(bool isInit = false)
    {
        // Slot buttons are refreshed first, so lock and in-battle markers reflect any unlock or
        // set-to-fight that just happened.
        DoP2UpdateSelectRoleBtnInfo();
        if (mCurrentDataChallengeRole == null)
        {
            Debug.LogError("DoUpdateP2RoleInfo t_dataCR is error");
            return;
        }

        if (isInit && mP2HeadIconBtnArray != null && mP2HeadIconBtnArray.Length > 0)
        {
            mP2HeadIconBtnArray[0].GetComponent<UIToggle>().value = true;
        }

        bool isUnlock = DoCheckIsUnLock(mCurrentDataChallengeRole);
        mP2SkillPanel.SetActive(isUnlock);
        mP2Unlocktips.SetActive(!isUnlock);
        // The unlock button is hidden up front and shown again only when the role is locked and
        // every condition is met.
        mP2UnLockBtn.SetActive(false);

        if (null == mP2RoleImg || null == mP2RoleHalfImg)
        {
            Debug.LogError("null == mP2RoleImg || null == mP2RoleHalfImg ???");
            return;
        }

        if (mP2RoleHalfImg)
        {
            mP2RoleHalfImg.gameObject.SetActive(!mIsSelectDefault);
        }
        if (mP2RoleHalfImgBg)
        {
            mP2RoleHalfImgBg.gameObject.SetActive(!mIsSelectDefault);
        }
        

        // True means the set-to-fight button is shown, which happens when the role is unlocked and
        // is not already the battle role. For example, when the roleID equals BattleRoleID the
        // value is false, so the job icon shows instead of the button.
        bool isInFight = isUnlock && mCurrentDataChallengeRole.roleID != Singleton<UserMgr>.instance.BattleRoleID;


        mRoleMainTypeHeadImg.SetActive(!isInFight);
        mSetInFightBtn.SetActive(isInFight);

        UITexture lTexture = mP2RoleImg.GetComponent<UITexture>();
        Utility.SetUITex(lTexture, mCurrentDataChallengeRole.nameIcon, true);
        Utility.SetUITex(mP2RoleHalfImg.GetComponent<UITexture>(), mCurrentDataChallengeRole.selectingRoleIcon, true);//上部选择界面的立绘
        mP2RoleHalfImg.GetComponent<UITexture>().color = isUnlock ? new Color(255, 255, 255) : new Color(0, 0, 0);

        data_RoleBase programerMissDataRB = data_RoleBaseManager.instance.Find(mCurrentDataChallengeRole.roleID);
        Utility.FindNode<UILabel>(mPanel2, "lab/lab_juese_mingzi").text = Utility.GetWordString(programerMissDataRB.nameIndex);
        // The word string may contain a literal backslash-n sequence, which is turned into a real
        // line break.
        Utility.FindNode<UILabel>(mPanel2, "lab/lab_juese_tishi").text = Utility.GetWordString(mCurrentDataChallengeRole.specialSkillIndex).Replace("\\n", "\n");

        mRoleMainTypeHeadImg.GetComponent<UISprite>().spriteName = DoGetRoleMainTypeIcoName();

        // Locked roles list their conditions and get a black full image.
        if (!isUnlock)
        {
            DoP2UpdateUnLockConditionUI(mCurrentDataChallengeRole);
            lTexture.color = new Color(0f, 0f, 0f);
            if (DoIsRoleReachUnLock(mCurrentDataChallengeRole))
            {
                mP2UnLockBtn.SetActive(true);
            }
            else
                mP2UnLockBtn.SetActive(false);
        }
        else
        {

            // For unlocked roles, the full image is tinted with the first color only for the
            // default slot and black for other slots.
            if (mIsSelectDefault)
                lTexture.color = new Color(255, 255, 255);
            else
                lTexture.color = new Color(0, 0, 0);

            DoP2UpdateSkillPanel(mCurrentDataChallengeRole);
        }

        DoP2UpdateRoleEquip();

       

        // Entry tweens replay only on the parts that this state shows.
        if (isUnlock)
        {
            Utility.ResetUITweeners(mP2SkillPanel);
            Utility.ResetUITweeners(mSetInFightBtn);
        }
        else
        {
            Utility.ResetUITweeners(mP2UnLockBtn);
            Utility.ResetUITweeners(mP2Unlocktips);
        }


        Utility.ResetUITweeners(mP2RoleHalfImg);
        Utility.ResetUITweeners(mP2RoleHalfImgBg);
        Utility.ResetUITweeners(mRoleInfoText);
        Utility.ResetUITweeners(mP2weaponBtn);
        Utility.ResetUITweeners(mP2equipmentBtn);

        // The slot strip tween replays only when Panel2 is entered, not on each slot click.
        if (isInit)
            Utility.ResetUITweeners(mPanel_select);
    }

    public string DoGetRoleMainTypeIcoName()
    {
        // The sprite name is "role_job_" followed by the integer value of the base row's role
        // field, for example role 2 gives "role_job_2". Without a base row the name is empty.
        data_RoleBase lDataRB = data_RoleBaseManager.instance.Find(mCurrentDataChallengeRole.roleID);
        if (lDataRB != null)
            return "role_job_" + (int)lDataRB.role;
        return string.Empty;
    }

    public void DoP2UpdateRoleEquip()
    {
        // Buttons start hidden with empty labels and icons. They are filled only when the current
        // role is unlocked and both a weapon and a cloak are equipped.
        mP2weaponBtn.SetActive(false);
        mP2equipmentBtn.SetActive(false);
        string lWeaponName = string.Empty;
        string lEquipmentName = string.Empty;

        string lWeaponIcon = string.Empty;
        string lEquipmentIcon = string.Empty;
        if(DoCheckIsUnLock(mCurrentDataChallengeRole) && Singleton<EquipPackage>.instance.CurWeaponEquip != null && Singleton<EquipPackage>.instance.CurCloakEquip != null)
        {
            mP2weaponBtn.SetActive(true);
            mP2equipmentBtn.SetActive(true);
            lWeaponName = Singleton<EquipPackage>.instance.CurWeaponEquip.EquipName;
            lEquipmentName = Singleton<EquipPackage>.instance.CurCloakEquip.EquipName;

            lWeaponIcon = Singleton<EquipPackage>.instance.CurWeaponEquip.Icon;
            lEquipmentIcon = Singleton<EquipPackage>.instance.CurCloakEquip.Icon;
        }
        mP2weaponLab.text = lWeaponName;
        mP2equipmentLab.text = lEquipmentName;
        Utility.SetUITex(mP2weaponTxt, lWeaponIcon, false);
        Utility.SetUITex(mP2equipmentTxt, lEquipmentIcon, false);
    }

    #region//当前角色拥有的天赋技能
    void DoP2CloneSkill()
    {
        // Called from OnOpen, so the four rows exist before any skill panel update.
        if (mSkillObjList.Count == 0)
        {
            DoP2AddSkillUIObj(4);
        }
    }

    void DoP2AddSkillUIObj(int num = 0)
    {
        if (num <= 0)
            return;
        // skill_1 is a template. It is hidden and cloned num times under its parent grid, and each
        // clone is added to mSkillObjList.
        GameObject lSkillObj1 = GetComponent("Panel2/panel_skill/panel_skill_list/skill_1");
        lSkillObj1.SetActive(false);
        GameObject lGoParent = lSkillObj1.transform.parent.gameObject;

        for (int i = 0; i < num; i++)
        {
            GameObject lSkillClone = Utility.Instantiate(lSkillObj1) as GameObject;
            lSkillClone.SetActive(true);
            Utility.SetIdentityChild(lGoParent, lSkillClone);
            mSkillObjList.Add(lSkillClone);
            // The grid is repositioned after every clone and once more at the end.
            lGoParent.GetComponent<UIGrid>().Reposition();
        }
        lGoParent.GetComponent<UIGrid>().Reposition();
    }

    public void DoP2UpdateSkillPanel(data_ChallengeRole dataCR)
    {
        List<data_ChallengeRole.SkillsData> lSkillsList = dataCR.skillsLs.list;
        // Rows are matched to the skill count. For example, with 4 rows and 2 skills, rows 3 and 4
        // are hidden; with 6 skills, 2 more rows are cloned.
        int lSkillObjCount = mSkillObjList.Count;

        while (lSkillObjCount > lSkillsList.Count)
        {
            lSkillObjCount--;
            mSkillObjList[lSkillObjCount].SetActive(false);
        }
        if (lSkillsList.Count > lSkillObjCount)
            DoP2AddSkillUIObj(lSkillsList.Count - lSkillObjCount);

        string localization_imgName;
        // The suffix is appended to skill icon names. None and both Chinese settings use
        // "_ChineseSimplified", and every other language uses "_English".
        switch (UserSettings.LanguageType)
        {
            case GameDef.ELanguage.None: localization_imgName = "_ChineseSimplified"; break;
            case GameDef.ELanguage.ChineseSimplified: localization_imgName = "_ChineseSimplified"; break;
            case GameDef.ELanguage.ChineseTraditional: localization_imgName = "_ChineseSimplified"; break;
            case GameDef.ELanguage.English: localization_imgName = "_English"; break;
            case GameDef.ELanguage.Russian: localization_imgName = "_English"; break;
            default: localization_imgName = "_English"; break;
        }
        for (int i = 0; i < lSkillsList.Count; i++)
        {
            mSkillObjList[i].SetActive(true);
            Utility.FindNode<UILabel>(mSkillObjList[i], "lab_skill_name").text = Utility.GetWordString(lSkillsList[i].nameIndex);
            Utility.FindNode<UISprite>(mSkillObjList[i], "spr_teji").spriteName = lSkillsList[i].location;

            #region//箭头
            int lArrowCount = 4;
            // Even rows show spr_di1 and odd rows show spr_di2, which alternates the row
            // backgrounds.
            int remainder = i % 2;
            Utility.FindNode(mSkillObjList[i], "spr_di1").SetActive(0 == remainder);
            Utility.FindNode(mSkillObjList[i], "spr_di2").SetActive(0 != remainder);
            // Arrows above the info count are hidden from spr_arrow_4 downward. For example, 2
            // infos hide arrows 4 and 3.
            while (lArrowCount > lSkillsList[i].infoLs.list.Count)
            {
                Utility.FindNode(mSkillObjList[i], "spr_arrow_" + lArrowCount).SetActive(false);
                lArrowCount--;
            }
            // The arrow row is laid out from spr_arrow_1's position. Arrow j is placed at x0 +
            // j*(width+10), and j=0 writes back x0, so the start point stays the same across
            // calls. With width 40 and 3 infos the arrows sit at x0, x0+50 and x0+100.
            if (lSkillsList[i].infoLs.list.Count > 1)
            {
                GameObject lSpr_arrow = Utility.FindNode(mSkillObjList[i], "spr_arrow_" + 1);
                lSpr_arrow.SetActive(false);
                Vector3 lSpr_arrowPos = lSpr_arrow.transform.localPosition;
                int lSpr_arrow_width = lSpr_arrow.GetComponent<UISprite>().width;
                float lLastArrowPosX = 0;
                for (int j = 0; j < lSkillsList[i].infoLs.list.Count; j++)
                {
                    GameObject lSpr_arrow1 = Utility.FindNode(mSkillObjList[i], "spr_arrow_" + (j + 1));
                    lSpr_arrow1.SetActive(true);
                    lSpr_arrow1.GetComponent<UISprite>().spriteName = (string)lSkillsList[i].infoLs.list[j];
                    lSpr_arrow1.transform.localPosition = new Vector3(lSpr_arrowPos.x + j * (lSpr_arrow_width + 10), lSpr_arrowPos.y, lSpr_arrowPos.z);
                    // The skill icon goes after the last arrow at x0 + (n-1)*(width+30) + 10. With
                    // width 40 and n=3 that is x0+150.
                    if (j == lSkillsList[i].infoLs.list.Count - 1)
                        lLastArrowPosX = lSpr_arrowPos.x + j * (lSpr_arrow_width + 30);
                    // The icon is moved on every pass. Before the last pass lLastArrowPosX is
                    // still 0, so only the final pass leaves its real place.
                    GameObject lSpr_skill = Utility.FindNode(mSkillObjList[i], "spr_skill");
                    lSpr_skill.transform.localPosition = new Vector3(lLastArrowPosX + 10, lSpr_skill.transform.localPosition.y, lSpr_skill.transform.localPosition.z);
                    lSpr_skill.GetComponent<UISprite>().spriteName = lSkillsList[i].icon + localization_imgName;
                }
            }
            else
            {
                // With 0 or 1 infos no positions change. With exactly one info only arrow 1's
                // sprite is set, and with 0 infos all four arrows were hidden above.
                if (lSkillsList[i].infoLs.list.Count == 1)
                    Utility.FindNode<UISprite>(mSkillObjList[i], "spr_arrow_1").spriteName = (string)lSkillsList[i].infoLs.list[0];
                Utility.FindNode<UISprite>(mSkillObjList[i], "spr_skill").spriteName = lSkillsList[i].icon + localization_imgName;
            }
            #endregion

        }
    }
    #endregion

    #region//当前角色的解锁条件
    void DoP2AddUnLockConditionUIObj(int num = 0)
    {

        if (num <= 0)
            return;

        // The tips1 template is hidden and cloned the same way the skill rows are.
        GameObject lSkillObj1 = GetComponent("Panel2/Panel_unlocktips/tips1");
        lSkillObj1.SetActive(false);
        GameObject lGoParent = lSkillObj1.transform.parent.gameObject;

        for (int i = 0; i < num; i++)
        {
            GameObject lSkillClone = Utility.Instantiate(lSkillObj1) as GameObject;
            lSkillClone.SetActive(true);
            Utility.SetIdentityChild(lGoParent, lSkillClone);
            mUnLockConditionList.Add(lSkillClone);
            lGoParent.GetComponent<UIGrid>().Reposition();
        }
    }

    public bool DoP2IsUnLockDefault(data_ChallengeRole dataChallengeRole)
    {
        if (dataChallengeRole == null)
            return false;
        List<data_ChallengeRole.UnlockConditionData> lUnlockConditionDatas = dataChallengeRole.unlockConditionLs.list;
        // A role with no conditions is unlocked by default, and it is not registered with UserMgr.
        if (lUnlockConditionDatas.Count < 1)
            return true;
        for (int i = 0; i < dataChallengeRole.unlockConditionLs.list.Count; i++)
        {
            // Any type-0 condition makes the role unlocked and, as a side effect of this check,
            // adds it to the user's roles through UserMgr.AddRole.
            if (dataChallengeRole.unlockConditionLs.list[i].type == 0)
            {
                Singleton<UserMgr>.instance.AddRole(dataChallengeRole.roleID);
                return true;
            }
        }
        return false;
    }

    public void DoP2UpdateUnLockConditionUI(data_ChallengeRole info)
    {
        List<data_ChallengeRole.UnlockConditionData> lUnlockConditionList = info.unlockConditionLs.list;
        // Rows are matched to the condition count the same way as the skill rows.
        int lUnlockConditionObjCount = mUnLockConditionList.Count;

        //设置显隐
        while (lUnlockConditionObjCount > lUnlockConditionList.Count)
        {
            lUnlockConditionObjCount--;
            mUnLockConditionList[lUnlockConditionObjCount].SetActive(false);
        }
        if (lUnlockConditionList.Count > lUnlockConditionObjCount)
            DoP2AddUnLockConditionUIObj(lUnlockConditionList.Count - lUnlockConditionObjCount);

        //设置数据
        string lUnLockConditionStr = string.Empty;
        for (int i = 0; i < lUnlockConditionList.Count; i++)
        {
            data_ChallengeRole.UnlockConditionData lUnlockConditionData = lUnlockConditionList[i];
            if(lUnlockConditionData == null)
                continue;

            bool isReachUnlice = DoIsRoleReachUnLockCondition(lUnlockConditionData);
            GameObject lUnLockConditionObj = mUnLockConditionList[i];
            if (null == lUnLockConditionObj)
                continue;
            lUnLockConditionObj.SetActive(true);
            // spr_suo2 shows on rows whose condition is already met.
            Utility.FindNode(lUnLockConditionObj, "spr_suo2").SetActive(isReachUnlice);

            lUnLockConditionStr = string.Empty;
            // A type-0 condition returns at once. Rows after it keep their previous text and
            // visibility.
            if (lUnlockConditionData.type == 0)//解锁全部
            {
                return;
            }
            else if (lUnlockConditionData.type == 1)//道具解锁
            {
                Item itemInfo = new Item(lUnlockConditionData.param1);
                uint lItemID = lUnlockConditionData.param1;
                uint needCount = lUnlockConditionData.param2;
                Item itemInfo2 = new Item(lItemID);
                // Word 30 is formatted with the item's name and the required count taken from
                // param2.
                lUnLockConditionStr += string.Format(Utility.GetWordString(30u), Utility.GetWordString(itemInfo2.table.nameIndex), needCount);
            }
            else if (lUnlockConditionData.type == 2)//挑战模式最高次数连胜
            {
                lUnLockConditionStr += string.Format(Utility.GetWordString(33u), lUnlockConditionData.param1);
            }
            else if (lUnlockConditionData.type == 3)//故事模式总进度达到___%
            {
                // param1 is divided using integer division, so 2550 is shown as 25. The same
                // division is used by the progress check.
                lUnLockConditionStr += string.Format(Utility.GetWordString("故事模式总进度达到 {0}%"), lUnlockConditionData.param1 / 100);
            }

            data_Color lDataColor = data_ColorManager.instance.Find(102);
            // A met condition's text is wrapped in the hex color of color row 102 and closed with
            // "[-]". Unmet text stays plain, and unknown types give empty text.
            Utility.FindNode(lUnLockConditionObj, "lab").GetComponent<UILabel>().text = isReachUnlice ?
                string.Format("{0}{1}[-]", lDataColor.hexColor, lUnLockConditionStr) : lUnLockConditionStr;
        }
    }
    #endregion

    private bool DoCheckIsUnLock(data_ChallengeRole info)
    {
        // A role counts as unlocked if UserMgr already holds it or if the default-unlock check
        // passes. The default-unlock check may itself register the role.
        if (Singleton<UserMgr>.instance.GetUnLockRole(info.roleID) == null)
        {
            if (DoP2IsUnLockDefault(info))
                return true;
            return false;
        }
        else
            return true;
    }

    private bool DoIsRoleReachUnLockCondition(data_ChallengeRole.UnlockConditionData data)
    {
        // Type 0 and any unknown type count as met.
        if (data.type == 0)//全部解锁
        {

        }
        else if (data.type == 1)//道具解锁
        {
            Item itemInfo = new Item(data.param1);
            // Only material items are checked against the package, so an item condition for a
            // non-material item always counts as met.
            if (itemInfo.table.mainType == (int) GameDef.EItemMainType.Material)
            {
                uint needCount = data.param2;
                if (!Singleton<MainPackage>.instance.IsItemEnoughDec(itemInfo.ID, (int)needCount))
                {
                    return false;
                }
            }
        }
        else if (data.type == 2)//挑战模式最高次数连胜
        {
            // Met when the user's MaxWinTimes is at least param1.
            if (Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes < data.param1)
                return false;
        }
        else if (data.type == 3)//故事模式总进度达到___%
        {
            if(Singleton<UserMgr>.instance.CurrentUser.UserData.StoryData == null)
            {
                return false;
            }
            // For example, a param1 of 5000 needs MaxProgress of at least 50. Missing story data
            // means the condition is not met.
            if (Singleton<UserMgr>.instance.CurrentUser.UserData.StoryData.MaxProgress < (data.param1 / 100))
                return false;
        }
        return true;
    }

    private bool DoIsRoleReachUnLock(data_ChallengeRole info)
    {
        // Every non-null condition must be met. An empty list returns true.
        for (int j = 0; j < info.unlockConditionLs.list.Count; j++)
        {
            data_ChallengeRole.UnlockConditionData lUnlockConditionData = info.unlockConditionLs.list[j];
            if(lUnlockConditionData != null && !DoIsRoleReachUnLockCondition(lUnlockConditionData))
                return false;
        }
        return true;
    }

    public bool DoP2UnLockRole()
    {
        if(mCurrentDataChallengeRole == null)
            return false;
        // Conditions are handled one at a time: each is checked, then its material cost is
        // deducted, before the next condition is looked at. The unlock button only appears after
        // DoIsRoleReachUnLock has passed for all of them.
        for (int j = 0; j < mCurrentDataChallengeRole.unlockConditionLs.list.Count; j++)
        {
            data_ChallengeRole.UnlockConditionData lUnlockConditionData = mCurrentDataChallengeRole.unlockConditionLs.list[j];
            if (lUnlockConditionData == null)
                continue;
            if(lUnlockConditionData != null && !DoIsRoleReachUnLockCondition(lUnlockConditionData))
            {
                Debug.LogError("解锁失败，没有达到条件！！！");
                return false;
            }
            if (lUnlockConditionData.type == 0)//全部解锁
            {

            }
            else if (lUnlockConditionData.type == 1)//道具解锁
            {
                Item itemInfo = new Item(lUnlockConditionData.param1);
                if (itemInfo.table.mainType == (int) GameDef.EItemMainType.Material)
                {
                    uint needCount = lUnlockConditionData.param2;
                    if (!Singleton<MainPackage>.instance.DecItem(itemInfo.ID, (int)needCount))
                    {
                        Debug.LogError(string.Format("解锁失败，消耗道具失败！！！{0} , {1}", itemInfo.ID, needCount));
                        return false;
                    }
                }
            }
        }
        // After all conditions pass, the role is added and the panel refreshed, which shows skills
        // and the set-to-fight button.
        Singleton<UserMgr>.instance.AddRole(mCurrentDataChallengeRole.roleID);
        DoP2UpdateRoleInfo();
        return true;
    }

    public void DoP2SetRoleFight()
    {
        if(mCurrentDataChallengeRole == null)
        {
            Debug.LogError("当前角色为空，无法设置出战！！！");
            return;
        }

        // Only unlocked roles can go to battle, including ones unlocked by default.
        if(DoCheckIsUnLock(mCurrentDataChallengeRole) == false)
        {
            Debug.LogError("当前角色没有解锁，无法设置出战！！！");
            return;
        }
        // Both true flags are passed here, unlike the plain selection made while browsing slots.
        Singleton<UserMgr>.instance.SelectedBattleRole(mCurrentDataChallengeRole.roleID, true, true);
        mInFightChallengeRole = data_ChallengeRoleManager.instance.Find(mCurrentDataChallengeRole.roleID);
        // Refreshing with the new battle role hides the set-to-fight button and moves the
        // in-battle marker.
        DoP2UpdateRoleInfo();
        // The delay runs on ClientRoot rather than on this window, so it keeps going even though
        // this window closes.
        ClientRoot.instance.StartCoroutine(DoBackMainUI2());
        // Clicks stay blocked and the effect stays visible until DoBackMainUI runs at the end of
        // the delay.
        mIsCanNotClickUI = true;
        mEffect_chuzhan.SetActive(true);

    }

    public IEnumerator DoBackMainUI2()
    {
        yield return new WaitForSeconds(1.2f);
        // The default argument reloads the model so the new battle role is displayed.
        DoBackMainUI();
    }

    public void DoBackMainUI(bool isNeedReLoadModel = true)
    {
        // The click block and effect are reset and Panel1 is made the active panel, so the next
        // open starts clean.
        mIsCanNotClickUI = false;
        mEffect_chuzhan.SetActive(false);
        DoP1SetShow(true);
        this.Close();
        SingletonWindow<SelectChallengeModeWindow>.Get().Open();
        // The current battle role is re-sent with both flags on every return, whether or not it
        // changed.
        Singleton<UserMgr>.instance.SelectedBattleRole(Singleton<UserMgr>.instance.BattleRoleID, true, true);

        // The close-button path keeps the existing model and only reapplies equipment, and only
        // when a model exists.
        if (!isNeedReLoadModel)
        {
            if(Global.CurRoleModel != null)
                Singleton<EquipPackage>.instance.LoadEquip(Global.CurRoleModel);
            return;
        }

        // The model is reloaded through the challengeSelect stage, and only when that stage is
        // found.
        ChallengeSelectModeStage lStage_ChallengeSelectMode = (ChallengeSelectModeStage)(Singleton<StageManager>.instance.GetState((int)GameDef.EStageID.challengeSelect));
        if (lStage_ChallengeSelectMode != null)
        {
            lStage_ChallengeSelectMode.DoReLoadModel();
        }
    }
}
