/*
 * Runs a paged character-selection window for arena and challenge modes. Nine button slots show
 * roles from the challenge-role table, sorted by sortIndex. Picking a slot loads the role's
 * portrait, name, specialities and skill rows. OnOpen goes back to page 0 and selects slot 0
 * before RefreshSkill runs, because the skill rows read mCurSelectRoleInfo, which _ChangeCharacter
 * sets. Locked roles show a lock panel; clicking it lists the unlock conditions, and on confirm
 * CheckUnlock spends currency or checks wins. A 0.3-second cooldown, counted down in OnUpdate,
 * throttles repeated clicks, and confirming a role closes the window and changes the game stage by
 * Global.GameMode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using PreviewLabs;

public class SelectCharacterWindow : SingletonWindow<SelectCharacterWindow>
{
	/// <summary>
	/// Pairs a slot's button object with the role it shows. Info is filled by _RefreshCharacters,
	/// and slots beyond a page's role count are hidden but keep their earlier Info.
	/// </summary>
	public class CharacterButton
	{
		public GameObject BtnGameObj;
		public data_ChallengeRole Info;
	}

	/// <summary>
	/// Number of button slots, matching the nine character_buttonN components registered below; it
	/// is also the role page size.
	/// </summary>
	private const int NUM_PER_PAGE = 9;

	private string[] mChaArray;
	/// <summary>
	/// Slot index on the current page (0 to 8), not an index into the role table.
	/// </summary>
	private int mSelectIndex;
	private data_ChallengeRole mCurSelectRoleInfo;
	private List<GameObject> mSkillObjList = new List<GameObject>();
	
	/// <summary>
	/// 1-based skill page. m_page_count is the page size BindingSkill uses, and m_skill_max_page is
	/// computed there.
	/// </summary>
	private int m_cur_skill_page = 1;
	private int m_page_count = 4;
	private int m_skill_max_page;
	private GameObject m_Panel_lock;
	private GameObject m_skill_btn_right;
	private GameObject m_skill_btn_left;

	private UILabel m_lab_gold;
	private UILabel m_lab_hunshi;
	
	//设置按钮面板
    private GameObject m_Panel_set;
    private GameObject m_CloseButton;
    private UIToggle m_toggle_set1;
    private UIToggle m_toggle_set2;
		
	CharacterButton[] _CharacterBtns;
	/// <summary>
	/// 0-based page of the role grid. _maxCharacterPage is the role count divided by NUM_PER_PAGE
	/// and rounded up.
	/// </summary>
	int _curCharacterPage;
	int _maxCharacterPage;
	
	GameObject mCharacterBtn;

	GameObject m_guanggao_btn;

    /// <summary>
    /// Click cooldown in seconds. Selections and page changes set it to 0.3, and OnUpdate counts it
    /// down.
    /// </summary>
    float m_onClickBtnTime = 0;

	UILabel _labelCName;
	UILabel _lab_window_name;

	int fix;
	float mReturnBackTime;
	float mMoveTime;
	int mWidth;
	
	/// <summary>
	/// CloseButton is ignored while this is positive. OnOpen and each slot click in OnClick reset
	/// it to 1.5 seconds.
	/// </summary>
	float _tempTime = 1.5f;

	/// <summary>
	/// Previous slot index, so _ChangeCharacter can reset that slot's scale and lower its widget
	/// depth.
	/// </summary>
	int preIndex = -1;
	int mCurSelectRole = -1;
	/// <summary>
	/// Name of the portrait texture currently loaded. It lets _ChangeCharacter skip reloading the
	/// same texture and release the previous bundle.
	/// </summary>
	string _prevRoleIcon = string.Empty;
	
	/// <summary>
	/// The handlers below compare click paths literally against these registered names, including
	/// the spaces in "btn_left (1)" and "btn_right (1)".
	/// </summary>
	protected override void OnRegisterComponents()
	{		
		RegisterComponent("character_button1");
		RegisterComponent("character_button2");
		RegisterComponent("character_button3");
		RegisterComponent("character_button4");
		RegisterComponent("character_button5");
		RegisterComponent("character_button6");
		RegisterComponent("character_button7");
		RegisterComponent("character_button8");
		RegisterComponent("character_button9");
		RegisterComponent("Button-Create");
		RegisterComponent("btn_equip");
		RegisterComponent("CloseButton");
		RegisterComponent("btn_left");
		RegisterComponent("btn_right");
		RegisterComponent("hunshi");
        RegisterComponent("btn_set1");
        RegisterComponent("btn_set2");
        RegisterComponent("Panel_set/back/btn_close");
		RegisterComponent("btn_left (1)");
		RegisterComponent("btn_right (1)");
	}
	
	protected override void OnInit()
	{
		// Skill rows are cloned first, so mSkillObjList is filled before RefreshSkill runs.
		CloneSkill();
		
		mUse3DTouch = true;
		mChaArray = Singleton<GameSetupXmlClass>.instance.select.characterIDs.Split(',');
		mCharacterBtn = GetComponent("character_button1");

		m_Panel_lock = GetComponent("Panel_lock");
		m_skill_btn_right = GetComponent("btn_right");
		m_skill_btn_left = GetComponent("btn_left");
		m_lab_gold = GetComponent<UILabel>("Panel/gold/all_gold_lab");
		m_lab_hunshi = GetComponent<UILabel>("Panel/hunshi/all_gold_lab");
		
        m_Panel_set = GetComponent("Panel_set");
        m_CloseButton = GetComponent("CloseButton");
        m_toggle_set1 = GetComponent<UIToggle>("btn_set1");
        m_toggle_set2 = GetComponent<UIToggle>("btn_set2");

		_labelCName = GetComponent<UILabel>("lab_hero_name");
		_lab_window_name = GetComponent<UILabel>("lab_window_name");
		if(m_Panel_set){
			m_Panel_set.SetActive(false);
		}
		// The tip texts are set before SetFlagPosition runs, because the dot positions depend on
		// each label's width.
		GetComponent<UILabel>("Panel_set/back/btn_set1/lab_tips").text = Utility.GetWordString(1020);
		GetComponent<UILabel>("Panel_set/back/btn_set2/lab_tips").text = Utility.GetWordString(1021);

		SetFlagPosition("Panel_set/back/btn_set1/spr_dian","Panel_set/back/btn_set1/spr_dian2","Panel_set/back/btn_set1/lab_tips", 5);
		SetFlagPosition("Panel_set/back/btn_set2/spr_dian","Panel_set/back/btn_set2/spr_dian2","Panel_set/back/btn_set2/lab_tips", 5);

		int roleCount = data_ChallengeRoleManager.instance.Size;

        // Sorting the manager's list in place fixes what Get(i) returns, so slot j on page p shows
        // the role at index p*9+j in sortIndex order.
        data_ChallengeRoleManager.instance.List.Sort((data_ChallengeRole r1, data_ChallengeRole r2) =>
        {
            return r1.sortIndex.CompareTo(r2.sortIndex);
        });

		_CharacterBtns = new CharacterButton[NUM_PER_PAGE];
		for(int i=0;i<NUM_PER_PAGE;i++)
        {
			_CharacterBtns[i] = new CharacterButton();
			_CharacterBtns[i].BtnGameObj = GetComponent("character_button"+(i + 1));
			_CharacterBtns[i].Info = null;
		}
		// Rounds up: 19 roles give 19/9 = 2 with remainder 1, so 3 pages. Zero roles give 0 pages.
		_maxCharacterPage = data_ChallengeRoleManager.instance.Size/NUM_PER_PAGE;
		if(data_ChallengeRoleManager.instance.Size%NUM_PER_PAGE > 0)
			_maxCharacterPage++;
	}
	
	protected override void OnVisible(bool isShow)
	{
		base.OnVisible (isShow);
		// When the window is shown again, for example after the recharge window hid it, the gold
		// label is refreshed and the lock-break effect is stopped.
		if (isShow) {
			RefreshHunShi();
			PlayLockEffect(false);
		}
	}
	
	protected override void OnDestory()
	{
		// Drops the portrait texture reference along with the slot array when the window is
		// destroyed.
		_CharacterBtns = null;
		UITexture texrole = GetComponent<UITexture>("tex_role");
		if(texrole != null)
		{
			texrole.mainTexture = null;
		}
	}
	
	protected override void OnOpen(params object[] Parameters)
	{
		_tempTime = 1.5f;
		// Syncs the two toggles to the current control type: btn_set1 means ForEnemy and btn_set2
		// means Default. Other control types leave the toggles unchanged.
		if (InputMgr.Instance.ControlType == InputMgr.EControlType.Default)
		{
			if(m_toggle_set1){
				m_toggle_set1.value = false;
			}

			if(m_toggle_set2){
				m_toggle_set2.value = true;
			}
		}
		else if (InputMgr.Instance.ControlType == InputMgr.EControlType.ForEnemy)
		{
			if(m_toggle_set1){
				m_toggle_set1.value = true;
			}
			
			if(m_toggle_set2){
				m_toggle_set2.value = false;
			}

		}

		RefreshHunShi();
		// Animates the slot of the selection index kept from the last time the window was open.
		UIActiveObject actObject = GetComponent<UIActiveObject>("character_button"+(1+mSelectIndex));
		if(actObject != null)
		{
			actObject.DoAnimation();
		}
		RefreshModle();
		// The order matters: _ChangeCharacter(0) sets mCurSelectRoleInfo, which RefreshSkill
		// reads.
		_curCharacterPage = 0;
		_RefreshCharacters(0);
		_ChangeCharacter(0);
		RefreshSkill();
	}

	private void RefreshModle() {

		if (_lab_window_name != null) {
			_lab_window_name.text = (Global.GameMode == EGameMode.ArenaMode) ? Utility.GetWordString("擂台") : Utility.GetWordString("挑战");
		}
	}
	
	/// <summary>
	/// Hides all nine slots, then fills slot i-min for each role i from page*9 up to the smaller of
	/// (page+1)*9 and the role count. For example, 20 roles on page 2 give min 18 and max 20, so
	/// only slots 0 and 1 show. The right arrow reads _curCharacterPage, so callers set that field
	/// first.
	/// </summary>
	private void _RefreshCharacters(int page)
	{
		GetComponent("btn_right (1)").SetActive(_curCharacterPage < _maxCharacterPage - 1);
		GetComponent("btn_left (1)").SetActive(page>0);
		int min = page*NUM_PER_PAGE;
		int max = (page + 1)*NUM_PER_PAGE;
		if(max > data_ChallengeRoleManager.instance.Size )
			max = data_ChallengeRoleManager.instance.Size;

		for(int j=0;j<NUM_PER_PAGE;j++)
		{
			CharacterButton cb = _CharacterBtns[j];
			Utility.SetActiveObject(cb.BtnGameObj,false);
		}
	
		for(int i=min;i<max;i++)
		{
			
			CharacterButton cb = _CharacterBtns[i-min];
			Utility.SetActiveObject(cb.BtnGameObj,true);
		
			data_ChallengeRole info = data_ChallengeRoleManager.instance.Get(i);		
			Utility.FindNode<UISprite>(cb.BtnGameObj, "spr_role").spriteName = info.headIcon;

			RefreshCharacterBtn(cb.BtnGameObj, info);
			SetLockColor(cb.BtnGameObj, info);

			cb.Info = info;
		}
	}

	/// <summary>
	/// Adds lessDepth to every UIWidget on go and its children, including go itself. Calls
	/// accumulate, so +100 and -100 on the same slot cancel out.
	/// </summary>
	private void SetDepth(GameObject go,int lessDepth)
	{
		Transform[] cs = go.GetComponentsInChildren<Transform>(); 
		for (int i = 0; i < cs.Length; i++)
		{
			UIWidget widget = cs[i].GetComponent<UIWidget>() ;
			if(widget != null)
			{
				widget.depth = widget.depth + lessDepth;
			}
		}
	}

	/// <summary>
	/// Turns the head sprite black for locked roles. It also restarts the FMOD emitter on tex_role
	/// with this role's selectSound, so each call, including every slot filled by
	/// _RefreshCharacters, replays a sound.
	/// </summary>
	private void SetLockColor(GameObject obj, data_ChallengeRole challengeRole)
	{
		var go = Utility.FindNode(obj,"spr_role");

		if(ChekIsLock(challengeRole))
		{
			go.GetComponent<UISprite>().color = new Color(0/255.0f,0/255.0f,0/255.0f);
		}
		else
		{
			go.GetComponent<UISprite>().color = new Color(255, 255, 255);
		}
		FMOD_StudioEventEmitter fmodEmit = GetComponent("tex_role").GetComponent<FMOD_StudioEventEmitter>();
		fmodEmit.OnDestroy();
		fmodEmit.path = challengeRole.selectSound;
		fmodEmit.StartEvent();
		fmodEmit.Play();
	}

	/// <summary>
	/// Hides the question mark as soon as a condition has type 0 or the "lock"+roleID preference is
	/// positive. An empty condition list leaves the question mark shown. The recommend texture
	/// shows only when isRecommend is 1.
	/// </summary>
	private void RefreshCharacterBtn(GameObject go ,data_ChallengeRole info)
	{
		bool isUnlockState = false;
		for(int i = 0 ; i<info.unlockConditionLs.list.Count; i++)
		{
			if((uint)info.unlockConditionLs.list[i].type == 0)
			{
				isUnlockState = true;
				break;
			}
			else
			{
				if(PreviewLabs.PlayerPrefs.GetInt("lock" + info.roleID) > 0)
				{
					isUnlockState = true;
					break;
				}
			}
		}

		if(isUnlockState)
		{
			Utility.FindNode(go, "spr_wenhao").SetActive(false);
		}
		else
		{
			Utility.FindNode(go, "spr_wenhao").SetActive(true);
		}

		if(info.isRecommend == 1)
		{
			Utility.FindNode(go,"Texture").SetActive(true);
		}
		else
		{
			Utility.FindNode(go,"Texture").SetActive(false);
		}
	}

	/// <summary>
	/// Returns unlocked if any condition has type 0, or if the list has at least one condition and
	/// the saved preference is positive. An empty condition list counts as locked.
	/// </summary>
	private bool ChekIsLock(data_ChallengeRole info)
	{
		for(int i=0;i<info.unlockConditionLs.list.Count;i++)
		{
			if((uint)info.unlockConditionLs.list[i].type == 0)
			{
				return false;
			}
			if(PreviewLabs.PlayerPrefs.GetInt("lock" + info.roleID) > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Conditions are alternatives, and the first one met unlocks the role. Type 1 spends currency
	/// and type 2 compares against the best win count. Unlocking here is written to the
	/// "lock"+roleID preference.
	/// </summary>
	private bool CheckUnlock(data_ChallengeRole info)
	{
		bool unlock = false;
		for(int i=0;i<info.unlockConditionLs.list.Count;i++)
		{
			if((uint)info.unlockConditionLs.list[i].type == 1)
			{
				// The item behind param1 is built only to read its table type and money subtype;
				// only currency items can be spent.
				Item item = new Item(info.unlockConditionLs.list[i].param1);
				if(item.table.mainType == (uint)GameDef.EItemMainType.eIMT_Currency)
				{
					uint value = info.unlockConditionLs.list[i].param2;
					// Once spending param2 succeeds, the loop stops, so no later alternative is
					// charged.
					if(Singleton<MainPackage>.instance.UseCurrency(value, (GameDef.EMoneyType)item.table.subType, item, false)){
						unlock = true;
						if(item.table.subType == (uint)GameDef.EMoneyType.eMoneyType_Gold){
							// The value is divided in uint arithmetic before the float cast, so 95
							// is logged as 9.
							GameSDK.SendExpendLogMessage(1009, 1, (float)(value / 10), value, Global.LogMessageList[5],0,1);
						}

						break;
					}
				}

			}
			else if((uint)info.unlockConditionLs.list[i].type == 2)
			{
				if(Singleton<UserMgr>.instance.CurrentUser.MaxWinTimes >= info.unlockConditionLs.list[i].param1)
				{
					unlock = true;
					break;
				}
			}
		}

		if(unlock)
		{
			// Value 1 is what ChekIsLock and RefreshCharacterBtn read as unlocked.
			PreviewLabs.PlayerPrefs.SetInt("lock" + info.roleID, 1);
		}

		return unlock;
	}
	
	/// <summary>
	/// Stores the role for the skill code, then hides special slots 1 to 4 and shows one slot per
	/// speciality entry, in order.
	/// </summary>
	private void RefreshCurSelectCharacter(data_ChallengeRole info)
	{
		mCurSelectRoleInfo = info;
		
		GetComponent<UISprite>("spr_chinese_zodiac").spriteName = info.nameIcon;
		GetComponent<UISprite>("spr_jieshao").spriteName = info.infoIcon;
		GetComponent<UILabel>("lab_teji_name").text = Utility.GetWordString(info.specialSkillIndex).Replace("\\n", "\n");
		
		List<GameObject> list_obj = new List<GameObject>();
		for (int i = 1; i < 5; i++)
		{
			GameObject go_temp = GetComponent("panel_skill/panel_special/" + i);
			go_temp.SetActive(false);
			list_obj.Add(go_temp);
		}
		
		for (int i = 0; i < info.specialityLs.list.Count; i++)
		{
			list_obj[i].SetActive(true);
			Utility.FindNode<UISprite>(list_obj[i], "spr_open").spriteName = (string)info.specialityLs.list[i];
		}
	}

	/// <summary>
	/// Pressure-touch path. Button-Create acts at once. A slot both selects its role and, if the
	/// role is unlocked, closes the window and starts the mode's stage, without the cooldown check
	/// OnClick makes.
	/// </summary>
	protected override void OnClickPressure (string path, GameObject gameObj)
	{
		Debug.Log("is3DTouch=gameObj=" + path);

		if (path == "Button-Create") {
			Close ();

			if (Global.GameMode == EGameMode.ArenaMode) {
				Singleton<ChallengeDataManage>.instance.ChallengeDataList.Clear();
				Singleton<ChallengeDataManage>.instance.RandomChallengeDatas();

				Global.ChangeGameStage (GameDef.EGameStage.challenge_stage, true);
				
			} else if (Global.GameMode == EGameMode.ChallengeMode) {
				SingletonWindow<DuelModelWindow>.Get().Open(new object[]{false});
			}
		}else if (path.Contains ("character_button")) {
				// For example, "character_button7" becomes "7", which gives slot index 6.
				string Num = path.Replace ("character_button", string.Empty).Trim ();
				Debug.Log (Num);
				int index = int.Parse (Num) - 1;
				_ChangeCharacter (index);
				m_onClickBtnTime = 0.3f;
				m_cur_skill_page = 1;
				RefreshSkill ();
				PlayLockEffect (false);
				CharacterButton cb = _CharacterBtns [index];
				data_ChallengeRole info = cb.Info;

				Debug.Log ("roleID ::::::" + info.roleID );

				if (!ChekIsLock (info)) {
					Close ();

					if (Global.GameMode == EGameMode.ArenaMode) {
						Debug.Log("GameDef.EGameStage.challenge_stage");
	                    Singleton<ChallengeDataManage>.instance.ChallengeDataList.Clear();
	                    Singleton<ChallengeDataManage>.instance.RandomChallengeDatas();
						Global.ChangeGameStage (GameDef.EGameStage.challenge_stage, true);
					} else if (Global.GameMode == EGameMode.ChallengeMode) {
						Debug.Log("GameDef.EGameStage.select_scene");

						Singleton<DuelManager>.instance.FromFlg=false;
						
						Global.ChangeGameStage (GameDef.EGameStage.arena_back_scene, true);                       
					}
				}
			}
		base.OnClickPressure (path , gameObj);
	}
	
	/// <summary>
	/// Both timers count down and may end slightly below zero; the checks use &gt; 0 and &lt;= 0.
	/// </summary>
	protected override void OnUpdate (float deltaTime)
	{
		if (m_onClickBtnTime > 0) {
            m_onClickBtnTime -= deltaTime;
		}
		if (_tempTime > 0) {
			_tempTime -= deltaTime;
		}
    }

    protected override void OnClick(string path , GameObject gameObj)
	{
		ArenaStage arenaState = (ArenaStage)Singleton<StageManager>.instance.GetState((int)GameDef.EGameStage.challenge_stage);
        if (path.Contains("character_button"))
        {
            string Num = path.Replace("character_button", string.Empty).Trim();
            int index = int.Parse(Num) - 1;
            // Clicks on the selected slot, or during the cooldown, are ignored. During the
            // cooldown the selected slot's toggle is forced back on and a warning bubble appears.
            if (m_onClickBtnTime > 0 || mSelectIndex == index)
            {
                if (m_onClickBtnTime > 0)
                {
                    SetToggles(_CharacterBtns[mSelectIndex].BtnGameObj, true);
                    Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString("选择界面点击频繁提示"));
                }
					
				return;
			}

			_ChangeCharacter(index);
			
			m_onClickBtnTime = 0.3f;
            m_cur_skill_page = 1;
            RefreshSkill();
   		    PlayLockEffect(false);

           _tempTime = 1.5f;
   
        }
		else if (path == "Button-Create") {
			Close();

			if (Global.GameMode == EGameMode.ArenaMode) {
				Singleton<ChallengeDataManage>.instance.ChallengeDataList.Clear();
				Singleton<ChallengeDataManage>.instance.RandomChallengeDatas();

				Global.ChangeGameStage(GameDef.EGameStage.challenge_stage, true);
			} else if (Global.GameMode == EGameMode.ChallengeMode) {

				Singleton<DuelManager>.instance.FromFlg=false;

				// Challenge mode marks the guide as finished before the duel window opens.
				if (!Singleton<StageManager>.instance.GuideEnd) {
					Singleton<StageManager>.instance.GuideEnd = true;
				}
				SingletonWindow<DuelModelWindow>.Get().Open();
				
				SingletonWindow<SelectCharacterWindow>.Get().Close ();
			}

  
		} 
		else if (path == "btn_equip") {
			Global.ChangeGameStage(GameDef.EGameStage.guide_stage, true);
			Close();
		} 
		else if (path == "CloseButton") 
		{
			// Returning to challenge_select_stage is refused for 1.5 seconds after opening or
			// after changing character.
			if(_tempTime  <= 0)
			{
				Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage, true);
			}
		} 
		else if (path == "btn_left (1)") {
						if (m_onClickBtnTime > 0) {
								return;
						}

						// Moves one page left, stopping at 0. Only a real page change redraws the
						// slots, selects slot 0, resets the skill page and starts the cooldown.
						int page = _curCharacterPage;
						_curCharacterPage--;
						if (_curCharacterPage < 0) {
								_curCharacterPage = 0;
						}
						if (_curCharacterPage != page) {
								m_onClickBtnTime = 0.3f;
								_RefreshCharacters (_curCharacterPage);
								SetToggles (_CharacterBtns [0].BtnGameObj, true);
								_ChangeCharacter (0);

								m_cur_skill_page = 1;
								RefreshSkill ();

						}
		} 
		else if (path == "btn_right (1)") {
						if (m_onClickBtnTime > 0) {
								return;
						}

						// Moves one page right, stopping at _maxCharacterPage - 1, with the same
						// redraw steps as the left button.
						int page = _curCharacterPage;
						_curCharacterPage++;
						if (_curCharacterPage > _maxCharacterPage - 1) {
								_curCharacterPage = _maxCharacterPage - 1;
						}
						if (_curCharacterPage != page) {
								m_onClickBtnTime = 0.3f;
								_RefreshCharacters (_curCharacterPage);
								SetToggles (_CharacterBtns [0].BtnGameObj, true);
								_ChangeCharacter (0);

								m_cur_skill_page = 1;
								RefreshSkill ();
						}
		} 
		else if (path == "btn_left") {
			// The skill page buttons step m_cur_skill_page between 1 and m_skill_max_page, which
			// BindingSkill computes.
			if(m_cur_skill_page>1)
			{
				m_cur_skill_page--;
				RefreshSkill();
			}
		} 
		else if (path == "btn_right") {
			if(m_cur_skill_page<m_skill_max_page)
			{
				m_cur_skill_page++;
				RefreshSkill();
			}
		} 
		else if (path == "hunshi") {
			// The window is hidden rather than closed and registered as PreWindow, so it can be
			// shown again after recharge; OnVisible(true) then refreshes the gold label.
			SingletonMonoBehavior<WindowManager>.instance.PreWindow = this;
			base.Visible(false);
			Singleton<ChallengeDataManage>.instance.OpenRechargeWindow();
		} 
		else if (path == "btn_set1") {
			// The choice is written both to the live input manager and to the current user, using
			// the same mapping OnOpen reads.
			InputMgr.Instance.ControlType = InputMgr.EControlType.ForEnemy;
			Singleton<UserMgr>.instance.CurrentUser.ControlType = InputMgr.EControlType.ForEnemy;
		}
		else if (path == "btn_set2") {
			InputMgr.Instance.ControlType = InputMgr.EControlType.Default;
			Singleton<UserMgr>.instance.CurrentUser.ControlType = InputMgr.EControlType.Default;
		}
		else if (path == "Panel_set/back/btn_close") {

			// Closing the settings panel restores the CloseButton that RefreshSetPanel hid.
			if(m_Panel_set){
				m_Panel_set.SetActive(false);
			}
			if(m_CloseButton){
				m_CloseButton.SetActive(true);
			}
		}
		base.OnClick(path,gameObj);
    }

	/// <summary>
	/// Indices of 9 and above are ignored. The slot's Info must already be filled by
	/// _RefreshCharacters. preIndex and mSelectIndex change before the role lookup, so an unknown
	/// roleID logs an error and returns with the selection moved but the display unchanged.
	/// </summary>
	void _ChangeCharacter(int idx)
	{
		if(idx >= NUM_PER_PAGE)
			return;

		preIndex = mSelectIndex;
		mSelectIndex = idx;
		CharacterButton cb = _CharacterBtns[idx];
		data_ChallengeRole challengeRole = cb.Info;
		uint challengeRoleID = challengeRole.roleID;
		data_RoleBase roleInfo = data_RoleBaseManager.instance.Find(challengeRoleID);
		if(roleInfo == null)
		{
			SingletonMonoBehavior<Logger>.instance.Error("错误的角色ID : {0}!\n", challengeRoleID);
			return;
		}

		UITexture texrole = GetComponent<UITexture>("tex_role");
		// The portrait is swapped only when the texture name changes. The old bundle is removed
		// and unused assets are unloaded before the new texture loads.
		if(_prevRoleIcon != roleInfo.roleTex)
		{
			texrole.mainTexture = null;
			if(!String.IsNullOrEmpty(_prevRoleIcon))
			{
				GD.ResouceSystem.ResourceCenter.instance.RemoveBundle(_prevRoleIcon);
				Resources.UnloadUnusedAssets();
			}
			Utility.SetUITex(texrole, roleInfo.roleTex, false);
			_prevRoleIcon = roleInfo.roleTex;		
		}

		UILabel label = GetComponent<UILabel>("lab_role_name");
		label.text = Utility.GetWordString(roleInfo.nameIndex);
		
		
		
		if(_labelCName != null)
		{
			_labelCName.text = Utility.GetWordString(roleInfo.nameIndex);
		}
				
		Vector3 curLabPos = label.transform.localPosition;
		
		GameObject spr_dian = GetComponent("title_left_spr_dian");
		GameObject spr_dian2 = GetComponent("title_right_spr_dian2");
		// Places the dots half the estimated name width either side, plus 7. For example, 4
		// characters at font size 20 give 40 units, so the dots sit at x-47 and x+47, 3 units up.
		spr_dian.transform.localPosition = new Vector3
			(curLabPos.x - Utility.GetWordString(roleInfo.nameIndex).Length * (label.defaultFontSize) / 2 - 7,
			 curLabPos.y + 3, curLabPos.z);
		spr_dian2.transform.localPosition = new Vector3
			(curLabPos.x + Utility.GetWordString(roleInfo.nameIndex).Length * (label.defaultFontSize) / 2 + 7,
			 curLabPos.y + 3, curLabPos.z);

		RefreshCurSelectCharacter(challengeRole);

		// A locked role shows the lock panel, attaches the unlock click handler, writes the
		// condition text and hides the Create button.
		if(ChekIsLock(challengeRole))
		{
			m_Panel_lock.SetActive(true);
			LockEvent(_CharacterBtns[idx].BtnGameObj,challengeRole);
			OpenLockDes(challengeRole);
			GetComponent("Button-Create").SetActive(false);

		}
		else
		{
			m_Panel_lock.SetActive(false);
			GetComponent("Button-Create").SetActive(true);
		}
		texrole.color = new Color(255, 255, 255);
		// The finish callback is replaced on each change, so only the current role sets the final
		// tint. It checks the lock again when the tween ends, so a role unlocked in the meantime
		// stays untinted.
		texrole.GetComponent<TweenAlpha> ().onFinished.Clear ();
		texrole.GetComponent<TweenAlpha> ().onFinished.Add (new EventDelegate( () => {
			if (ChekIsLock(challengeRole)) {
				texrole.color = new Color(0/255.0f,0/255.0f,0/255.0f);
			} else {
				texrole.color = new Color(255, 255, 255);
			}
		}));

		SetLockColor(cb.BtnGameObj, challengeRole);

		mCurSelectRole = idx;
		// The previous slot returns to scale one and depth -100, and the new slot gets +100. When
		// preIndex equals idx the two depth changes cancel out.
		if(preIndex>=0 && preIndex<_CharacterBtns.Length)
        {
			_CharacterBtns[preIndex].BtnGameObj.transform.localScale = Vector3.one;
			SetDepth(_CharacterBtns[preIndex].BtnGameObj,-100);
		}
		SetDepth(cb.BtnGameObj,100);

		UITweenScaleHelp uits = cb.BtnGameObj.GetComponent<UITweenScaleHelp>();
		// Scales the selected slot to its UITweenScaleHelp target over 0.25 seconds.
		TweenScale.Begin(cb.BtnGameObj , 0.25f , uits.to);
    }

	void SetToggles(GameObject btn ,bool isCheck)
	{
		// With optionCanBeNone off, clicking the toggle again cannot clear it.
		btn.GetComponent<UIToggle>().optionCanBeNone = false;
		btn.GetComponent<UIToggle>().value = isCheck;
	}

	/// <summary>
	/// Assigns, rather than adds, the click handler on spr_lock, so only the latest locked role's
	/// handler runs. The prompt lists each alternative with a line break and an "or" word between
	/// them. NotEnoung keeps only the last condition's message.
	/// </summary>
	void LockEvent(GameObject btn , data_ChallengeRole roleInfo)
	{
		UIEventListener lockListen = UIEventListener.Get(Utility.FindNode(m_Panel_lock, "spr_lock"));

		lockListen.onClick = delegate(GameObject obj ) {
			string str = string.Empty;
			string NotEnoung = string.Empty;
			for(int i=0;i<roleInfo.unlockConditionLs.list.Count;i++)
			{
				if((uint)roleInfo.unlockConditionLs.list[i].type == 1)
				{
					if(!string.IsNullOrEmpty(str))
					{
						str += string.Format("{0}{1}", Utility.GetWordString("换行").Replace("\\n", "\n"), Utility.GetWordString("或者"));
					}
					uint itemId = roleInfo.unlockConditionLs.list[i].param1;
					uint num = roleInfo.unlockConditionLs.list[i].param2;
					Item item = new Item(itemId);
					
					str += string.Format(Utility.GetWordString((uint)ConstWords.NEED_MONET_UNLOCK),Utility.GetWordString(item.table.nameIndex),num);
					NotEnoung = string.Format(Utility.GetWordString((uint)ConstWords.MONEY_NOT_ENOUGH),Utility.GetWordString(item.table.nameIndex),num);
				}
				else if((uint)roleInfo.unlockConditionLs.list[i].type == 2)
				{
					if(!string.IsNullOrEmpty(str))
					{
						str += string.Format("{0}{1}", Utility.GetWordString("换行").Replace("\\n", "\n"), Utility.GetWordString("或者"));
					}
					str += string.Format(Utility.GetWordString((uint)ConstWords.STAGE_UNLOCK),roleInfo.unlockConditionLs.list[i].param1);
					NotEnoung = string.Format(Utility.GetWordString((uint)ConstWords.STAGE_DONOT_UNLOCK), roleInfo.unlockConditionLs.list[i].param1);
				}
			}
			TipsWindow.ShowTips(str
				,delegate()
				{
					// On confirm, success hides the lock panel (the parent of spr_lock), clears
					// the question mark, restores both images, plays the lock-break effect and
					// fires the unlock notice. Failure opens a tip with the shortage message.
					if(CheckUnlock(roleInfo))
					{
						obj.transform.parent.gameObject.SetActive(false);
						Utility.FindNode(btn, "spr_wenhao").SetActive(false);
						GetComponent("Button-Create").SetActive(true);
						GameObject obj2 = Utility.FindNode(btn, "spr_role");
						obj2.GetComponent<UISprite>().color = new Color(255, 255, 255);
						PlayLockEffect(true);
						// 激活头像
						var comp = GetComponent<UITexture>("tex_role");
						comp.color = new Color(255, 255, 255);
						Singleton<NoticeMgr>.instance.PlayKTplayLink(NoticeMgr.EnoticeType.unlock_role_type);
						
					}
					else
					{
						TipsWindow.Get().Open();
						TipsWindow.ShowTips(NotEnoung,string.Empty,1);
					}
				}
                ,null,1);
		};
    }

    /// <summary>
    /// Starts or stops every particle system under the lock-break effect and shows or hides its
    /// animator child. The animator is only played when starting.
    /// </summary>
    void PlayLockEffect(bool IsPlay)
    {
		GameObject go = GetComponent("effect_suohuai_ui");
       
		ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < pss.Length; i++)
		{
			if(pss[i] != null)
			{
				if(IsPlay)
				{
					pss[i].Play();
				}
				else
				{
					pss[i].Stop();
				}
			}
		}

        Animator a = Utility.FindNode<Animator>(go, "effect_suohuai_ui01");
        a.gameObject.SetActive(IsPlay);
        a.enabled = IsPlay;

		if (IsPlay)
		{
			a.Play(0);
		}
		else
		{
			
		}

    }

	/// <summary>
	/// Builds the same condition text as LockEvent into the lock panel's label. The sprite is 65
	/// high for one condition and 110 once a second is added.
	/// </summary>
	void OpenLockDes(data_ChallengeRole roleInfo)
	{
		UISprite spr = Utility.FindNode<UISprite>(m_Panel_lock,"spr_lock");
		string str = string.Empty;
		for(int i=0;i<roleInfo.unlockConditionLs.list.Count;i++)
		{
			if((uint)roleInfo.unlockConditionLs.list[i].type == 1)
			{
				if(!string.IsNullOrEmpty(str))
				{
					str += string.Format("{0}{1}", Utility.GetWordString("换行").Replace("\\n", "\n"), Utility.GetWordString("或者"));
					spr.height = 110;
				}
				else
				{
					spr.height = 65;
				}
				uint itemId = roleInfo.unlockConditionLs.list[i].param1;
				uint num = roleInfo.unlockConditionLs.list[i].param2;
				Item item = new Item(itemId);
				
				str += string.Format(Utility.GetWordString((uint)ConstWords.NEED_MONET_UNLOCK),Utility.GetWordString(item.table.nameIndex),num);
			}
			else if((uint)roleInfo.unlockConditionLs.list[i].type == 2)
			{
				if(!string.IsNullOrEmpty(str))
				{
					str += string.Format("{0}{1}", Utility.GetWordString("换行").Replace("\\n", "\n"), Utility.GetWordString("或者"));
					spr.height = 110;
				}
				else
				{
					spr.height = 65;
				}
				str += string.Format(Utility.GetWordString((uint)ConstWords.STAGE_UNLOCK),roleInfo.unlockConditionLs.list[i].param1);
			}
		}
		Utility.FindNode<UILabel>(m_Panel_lock,"Label").text = str;
	}

	/// <summary>
	/// Runs only while the list is empty. It hides the skill_1 template and adds four visible
	/// clones under the same parent, laying out the grid after each one.
	/// </summary>
	void CloneSkill()
	{
		if (mSkillObjList.Count == 0)
		{
			GameObject go_clone = GetComponent("skill_1");
			go_clone.SetActive(false);
			for (int i = 0; i < 4; i++)
			{
				GameObject go = Utility.Instantiate(go_clone) as GameObject;
				go.SetActive(true);
				Utility.SetIdentityChild(go_clone.transform.parent.gameObject, go);
				mSkillObjList.Add(go);
				GetComponent<UIGrid>("panel_skill_list").Reposition();
			}
		}
	}

	/// <summary>
	/// Page count rounds up, so 9 skills give 3 pages. The result always has four entries, padded
	/// with null: page 3 of 9 skills copies from index 8 with length 1, giving [s8, null, null,
	/// null].
	/// </summary>
	List<data_ChallengeRole.SkillsData> BindingSkill()
	{
		m_skill_max_page = (mCurSelectRoleInfo.skillsLs.list.Count + m_page_count - 1) / m_page_count;
		
		data_ChallengeRole.SkillsData[] ss = new data_ChallengeRole.SkillsData[m_page_count];
		List<data_ChallengeRole.SkillsData> list = mCurSelectRoleInfo.skillsLs.list;
		if (list.Count > (m_cur_skill_page - 1) * m_page_count)
		{
			int index = ((m_cur_skill_page - 1) * m_page_count);
			int leg = list.Count - index > 4 ? 4 : list.Count - index;
			list.CopyTo(index, ss, 0, leg);
		}
		return ss.ToList();
	}

	/// <summary>
	/// Shows every skill of the current role. Extra rows are hidden from the end, and missing rows
	/// are cloned from skill_1. For example, 4 rows and 6 skills add 2 clones; a later role with 3
	/// skills hides rows 3 to 5.
	/// </summary>
	void RefreshSkill()
	{
		List<data_ChallengeRole.SkillsData> skillList = mCurSelectRoleInfo.skillsLs.list;
		
		int index = mSkillObjList.Count;
		while (index > skillList.Count)
		{
			index--;
			mSkillObjList[index].SetActive(false);
		}
		while (skillList.Count > index)
		{
			index++;
			GameObject go_clone = GetComponent("skill_1");
			GameObject go = Utility.Instantiate(go_clone) as GameObject;
			go.SetActive(true);
			Utility.SetIdentityChild(go_clone.transform.parent.gameObject, go);
			mSkillObjList.Add(go);
			GetComponent<UIGrid>("panel_skill_list").Reposition();
		}		
		string sp_suffix = string.Empty;
		// Skill icon sprites take a language suffix: the Chinese variants and None use the
		// simplified set, and all other languages use English.
		switch (UserSettings.LanguageType)
		{
		case GameDef.ELanguage.None:
			sp_suffix = "_ChineseSimplified"; break;
		case GameDef.ELanguage.ChineseSimplified:
			sp_suffix = "_ChineseSimplified"; break;
		case GameDef.ELanguage.ChineseTraditional:
			sp_suffix = "_ChineseSimplified"; break;
		case GameDef.ELanguage.English:
			sp_suffix = "_English"; break;
		case GameDef.ELanguage.Russian:
			sp_suffix = "_English"; break;
		default:
			sp_suffix = "_English"; break;
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			mSkillObjList[i].SetActive(true);
			Utility.FindNode<UILabel>(mSkillObjList[i], "lab_skill_name").text = Utility.GetWordString(skillList[i].nameIndex);
			Utility.FindNode<UISprite>(mSkillObjList[i], "spr_teji").spriteName = skillList[i].location;
			int num_arrow = 4;
			// Even rows show the spr_di1 background and odd rows show spr_di2.
			int rex = i % 2;
			if (rex == 0) {
				Utility.FindNode(mSkillObjList[i], "spr_di1").SetActive(true);
				Utility.FindNode(mSkillObjList[i], "spr_di2").SetActive(false);
			} else {
				Utility.FindNode(mSkillObjList[i], "spr_di1").SetActive(false);
				Utility.FindNode(mSkillObjList[i], "spr_di2").SetActive(true);
			}
			// Hides arrows above the input count, counting down from 4. For example, 2 inputs hide
			// arrows 4 and 3.
			while (num_arrow > skillList[i].infoLs.list.Count)
			{
				Utility.FindNode(mSkillObjList[i], "spr_arrow_" + num_arrow).SetActive(false);
				num_arrow--;
			}
			// Lays the arrows out from arrow 1's position with a gap of width+10, then moves the
			// icon past them. For example, width 40, 3 inputs and base x 0 put the arrows at 0, 50
			// and 100, give arrow_x = 2*70 = 140, and place the icon at 150.
			if (skillList[i].infoLs.list.Count > 1)
			{
				GameObject obj = Utility.FindNode(mSkillObjList[i], "spr_arrow_" + 1);
				obj.SetActive(false);
				Vector3 vert = obj.transform.localPosition;
				int width = obj.GetComponent<UISprite>().width;
				float arrow_x = 0;
				for (int j = 0; j < skillList[i].infoLs.list.Count; j++)
				{
					GameObject arrow = Utility.FindNode(mSkillObjList[i], "spr_arrow_" + (j + 1));
					arrow.SetActive(true);
					arrow.GetComponent<UISprite>().spriteName = (string)skillList[i].infoLs.list[j];
					arrow.transform.localPosition = new Vector3(vert.x + j * (width + 10), vert.y, vert.z);
					if (j == skillList[i].infoLs.list.Count - 1)
					{
						arrow_x = vert.x + j * (width + 30);
					}
				}

				GameObject skill = Utility.FindNode(mSkillObjList[i], "spr_skill");
				skill.transform.localPosition = new Vector3(arrow_x + 10, skill.transform.localPosition.y, skill.transform.localPosition.z);	
				skill.GetComponent<UISprite>().spriteName = skillList[i].icon + sp_suffix;
				continue;
			}
			// With one input only arrow 1's sprite is set, and spr_skill is not moved in this
			// branch.
			if(skillList[i].infoLs.list.Count == 1)
			{
				Utility.FindNode<UISprite>(mSkillObjList[i], "spr_arrow_1").spriteName = (string)skillList[i].infoLs.list[0];
			}
			Utility.FindNode<UISprite>(mSkillObjList[i], "spr_skill").spriteName = skillList[i].icon + sp_suffix;
		}

		// The skill page arrows show only when there is a page to move to.
		m_skill_btn_left.SetActive((m_cur_skill_page > 1));
		m_skill_btn_right.SetActive((m_cur_skill_page < m_skill_max_page));
	}

	public void RefreshHunShi()
	{	
		// Writes the current user's gold to the label, for example "× 120".
		m_lab_gold.text = string.Format("× {0}", Singleton<UserMgr>.instance.CurrentUser.Gold);
	}

	/// <summary>
	/// Opens the settings panel and hides CloseButton; the panel's btn_close reverses both.
	/// </summary>
	public void RefreshSetPanel()
	{		
		if(m_Panel_set){
			m_Panel_set.SetActive(true);
		}
		
		if(m_CloseButton){
			m_CloseButton.SetActive(false);
		}

	}

	/// <summary>
	/// Places two dots on either side of a label. iType 1 treats the label x as its left edge, 2 as
	/// its centre and 3 as its right edge. For example, with type 2, label x 0, width 100, 10-wide
	/// sprites and iVal 5, the dots go to -60 and 60. Widths use integer halves, y is kept and z
	/// becomes 0.
	/// </summary>
	void SetFlagPosition(string strFlagUIName1, string strFlagUIName2, string strTxtUIName, int iVal=0, int iType=2)
	{
		GameObject go_flag1 = GetComponent(strFlagUIName1);
		GameObject go_flag2 = GetComponent(strFlagUIName2);
		UISprite sp1 = go_flag1.GetComponent<UISprite>();
		UISprite sp2 = go_flag2.GetComponent<UISprite>();
		
		if(iType == 1)
		{
			go_flag1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - sp1.width / 2 - iVal, go_flag1.transform.localPosition.y);
			go_flag2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + GetComponent<UILabel>(strTxtUIName).width + sp2.width / 2 + iVal, go_flag2.transform.localPosition.y);
		}
		else if(iType == 2)
		{
			go_flag1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - GetComponent<UILabel>(strTxtUIName).width / 2 - sp1.width / 2 - iVal, go_flag1.transform.localPosition.y);
			go_flag2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + GetComponent<UILabel>(strTxtUIName).width / 2 + sp2.width / 2 + iVal, go_flag2.transform.localPosition.y);
		}
		else if(iType == 3)
		{
			go_flag1.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x - GetComponent<UILabel>(strTxtUIName).width - sp1.width / 2 - iVal, go_flag1.transform.localPosition.y);
			go_flag2.transform.localPosition = new Vector3(GetComponent(strTxtUIName).transform.localPosition.x + sp2.width / 2 + iVal, go_flag2.transform.localPosition.y);
		}
	}
}
