/*
 * Runs the in-battle HUD for a fight between the local player and its locked target or a monster.
 * OnInit looks up every widget by path and pre-fills PoolManager pools for the floating numbers.
 * OnUpdate polls the joystick, the MP bars, the score and the morale award each frame, while
 * outside callers drive HP, morale, break, stun and damage displays. A break turns on
 * BattleNormalMgr.InBreakMode and the attacker's EX mode, and OnBreakFinish turns both off when
 * the cutscene ends. The Start button or the exit button pauses time and shows a confirm tip that
 * either reports a loss or restores the time scale and the controls.
 */
using UnityEngine;
using System;
using GD.ResouceSystem;

/// <summary>
/// The widget fields below are filled in OnInit, and most methods use them without checking, so
/// OnInit must run before anything else. Several display methods return early unless
/// BattleNormalMgr is in the OnGame state.
/// </summary>
public class BattleWindow : SingletonWindow<BattleWindow>
{
    #region [private data]
        
    /// <summary>
    /// Pool keys passed to PoolManager.PreSpawn in OnInit and used again in _SpawnNGUIEffect. Each
    /// key is paired with one template label, so spawning under a key always clones the same
    /// source.
    /// </summary>
    const string KEY_NAME_AWARD_LOSE = "KEY_NAME_AWARD_LOSE";
    const string KEY_NAME_BREAK_NUM = "KEY_NAME_BREAK_NUM";
    const string KEY_PLAYER_WIN_NUM = "KEY_PLAYER_WIN_NUM";
    const string KEY_PLAYER_LOSE_NUM = "KEY_PLAYER_LOSE_NUM";

    /// <summary>
    /// Enemy-side keys. They are kept distinct from the player keys so that each template label has
    /// its own pool.
    /// </summary>
    const string KEY_ENEMY_BREAK_NUM = "KEY_ENEMY_BREAK_NUM";
    const string KEY_ENEMY_WIN_NUM = "KEY_ENEMY_WIN_NUM";
    const string KEY_ENEMY_LOSE_NUM = "KEY_ENEMY_LOSE_NUM";


    //摇杆参数
    UnityEngine.Vector3 mJoyStickBackPos = UnityEngine.Vector3.zero;//虚拟摇杆背景位置
    UnityEngine.Vector3 mJoyStickCenterPos = UnityEngine.Vector3.zero;//虚拟摇杆中心点位置

    /// <summary>
    /// Screen-space point of the joystick background. It is captured through the UI camera on the
    /// first UpdateJoystick call.
    /// </summary>
    UnityEngine.Vector3 mJoyCampXY = UnityEngine.Vector3.zero;
    /// <summary>
    /// Guards that one-time capture. It is cleared after the first joystick update.
    /// </summary>
    bool bFirstUpdate = true;

    UISprite mJoyStick_Center = null;//虚拟摇杆中心点
    UISprite mJoyStick_Back = null;//虚拟摇杆背景
    Camera mGlobalUICamera = null;//主UI摄像机

    UISprite mHP_self = null;//自身UISprite
    UISprite mHP_enemy = null;//敌人UISprite

    UILabel mHP_self_max = null;//自身Hp 上限Label
    UILabel mHP_self_c = null;   //自身自身Hp Label
    UILabel mHP_enemy_max = null;     //敌人Hp 上限Label
    UILabel mHP_enemy_c = null;    //敌人自身Hp Label

    UISpriteValueSmooth mHP_self_bg = null;//自身血量背景框
    UISpriteValueSmooth mHP_enemy_bg = null;//敌人血量背景框

    /// <summary>
    /// Morale number labels for each side. Break turns them gray, and the end-of-break tween
    /// callback in OutBreak sets them back to white.
    /// </summary>
    NGUILabelEx mSP_self = null;
    NGUILabelEx mSP_enemy = null;

    /// <summary>
    /// One shared damage-number object used by ShowDamage. It is hidden in OnInit.
    /// </summary>
    UnityEngine.GameObject mHP_Damage_Go = null;
    NGUILabelEx mHP_Damage = null;

    /// <summary>
    /// Tweeners returned by Utility.ResetUITweeners in ShowDamage.
    /// </summary>
    UITweener[] mDamageTweeners = null;

    CinemaDirector.Cutscene mBreakPlayerCutscene = null;//角色自身破防过场Cutscene
    CinemaDirector.Cutscene mBreakEnemyCutscene = null;//角色敌人的破防过场Cutscene

    /// <summary>
    /// Break effect objects. Break moves them onto the break_self and break_enemy anchors, and
    /// OutBreak deactivates them.
    /// </summary>
    GameObject mBreakPlayerGo = null;
    GameObject mBreakEnemyGo = null;

    Transform mbreak_self = null;
    Transform mbreak_enemy = null;

    /// <summary>
    /// Template labels that _SpawnNGUIEffect clones from the pool. ShowDamageUIEffect picks the
    /// break label for break awards, the gain label for positive values and the lose label
    /// otherwise.
    /// </summary>
    NGUILabelEx mPlayerWinNumEffect = null;
    NGUILabelEx mPlayerLoseNumEffect = null;
    NGUILabelEx mPlayerBreakNumEffect = null;

    NGUILabelEx mEnemyWinNumEffect = null;
    NGUILabelEx mEnemyLoseNumEffect = null;
    NGUILabelEx mEnemyBreakNumEffect = null;

    /// <summary>
    /// Shows BattleNormalMgr.MoraleAward. OnUpdate rewrites it only when the integer value changes.
    /// </summary>
    UILabel mlab_sp_scene = null;
    /// <summary>
    /// Template for the break award number that Break spawns.
    /// </summary>
    UILabel mAward_lose = null;
    UILabel mSkillName = null;

    UnityEngine.GameObject mSkillInfoGo = null;

    /// <summary>
    /// End-of-break effects. OutBreak activates them, and the main tween's finish callback
    /// deactivates them again.
    /// </summary>
    GameObject mOutBreakPlayerEffect = null;
    GameObject mOutBreakEnemyEffect = null;

    CinemaDirector.Cutscene mPlayerShakeUIEft = null;//自身晕眩过场特效
    CinemaDirector.Cutscene mEnemyShakeUIEft = null;//敌人晕眩过场特效

    UILabel mlab_score = null;

    UnityEngine.GameObject mSlotsObj = null;
    UnityEngine.GameObject mJoyStickRoot = null;

    /// <summary>
    /// OnInit fills this as index 0 up, 1 down, 2 left, 3 right, and ShowTipsButton takes the same
    /// index.
    /// </summary>
    UnityEngine.GameObject[] mTipsButtons = new UnityEngine.GameObject[4];//xyab

    /// <summary>
    /// MP fill sprites. UpdateMPs sets their fillAmount every frame.
    /// </summary>
    UISprite mmp_self;
    UISprite mmp_enemy;
    //技能按钮
    UnityEngine.GameObject mButtonSuper = null;

    /// <summary>
    /// MP gain templates. ShowMpAddEffect clones them on each call rather than toggling them, so
    /// overlapping gains each get their own copy.
    /// </summary>
    GameObject mMPEnemyAddEffect = null;
    GameObject mMPSelfAddEffect = null;

    /// <summary>
    /// Full-MP glows, toggled by ShowSuperMaxEffect.
    /// </summary>
    GameObject mMpSelfMaxEffect = null;
    GameObject mMpEnemyMaxEffect = null;

    /// <summary>
    /// Super effects, toggled by ShowSuperMaxEffect2.
    /// </summary>
    GameObject mEnemySuperEffect = null;
    GameObject mSelfSuperEffect = null;

    UITexture mPlayerHead = null;
    UITexture mEnemyHead = null;

    /// <summary>
    /// Bundle names of the loaded head textures, kept so OnDestory can release them. Null or empty
    /// means there is nothing to release.
    /// </summary>
    string _playerHeadRes = null;
    string _enemyHeadRes = null;

    /// <summary>
    /// Last morale award written to mlab_sp_scene. It starts at 0, so an award of 0 is not written
    /// until the value first changes.
    /// </summary>
    int _CachedMorale;
    /// <summary>
    /// Last score written to mlab_score. The start value of -1 makes the first _UpdateScore write
    /// any non-negative score.
    /// </summary>
    long _prevScore = -1;
    #endregion

    #region [public method]

    /// <summary>
    /// These path strings are the same ones OnPress and OnClick compare against, so renaming a
    /// widget means changing both places.
    /// </summary>
    protected override void OnRegisterComponents()
    {
        RegisterComponent("JoystickBack");
        RegisterComponent("virtualbox");
        RegisterComponent("Button_Attack");
        RegisterComponent("Button_Skill");
        RegisterComponent("Button_Dodge");
        RegisterComponent("Button_Super");
        RegisterComponent("exit/button/1");
    }

    protected override void OnInit()
    {
        base.OnInit();

        // The UI camera converts between screen and world space for the joystick in
        // UpdateJoystick.
        mGlobalUICamera = ClientRoot.instance.uiCamera;

        mMPEnemyAddEffect = GetComponent("gain_enemy_effect");
        mMPSelfAddEffect = GetComponent("gain_self_effect");

        mMpSelfMaxEffect = GetComponent("max_self_effect");
        mMpEnemyMaxEffect = GetComponent("max_enemy_effect");

        // The four hints are switched on here, but ResetJoystrick at the end of OnInit hides all
        // of them again through HideTipsButton.
        mTipsButtons[0] = GetComponent("Slots/hint/up");
        mTipsButtons[1] = GetComponent("Slots/hint/down");
        mTipsButtons[2] = GetComponent("Slots/hint/left");
        mTipsButtons[3] = GetComponent("Slots/hint/right");
        mTipsButtons[0].SetActive(true);
        mTipsButtons[1].SetActive(true);
        mTipsButtons[2].SetActive(true);
        mTipsButtons[3].SetActive(true);

        mSlotsObj = GetComponent("Slots");
        mJoyStickRoot = GetComponent("JoystickAnchor");

        mmp_self = GetComponent<UISprite>("spr_MP_self");
        mmp_enemy = GetComponent<UISprite>("spr_MP_enemy");

        // HP fill sprites. UpdateHPs writes Hp / MaxHp into them.
        mHP_self = GetComponent<UISprite>("HP_self_real");
        mHP_enemy = GetComponent<UISprite>("HP_enemy_real");

        mSP_self = GetComponent<NGUILabelEx>("lab_sp_self");
        mSP_enemy = GetComponent<NGUILabelEx>("lab_sp_enemy");

        mbreak_self = GetComponent<UnityEngine.Transform>("break_self");
        mbreak_enemy = GetComponent<UnityEngine.Transform>("break_enemy");

        mHP_self_max = GetComponent<UILabel>("State/Panel/self_state/Hp_self/back_ground/HP_m");
        mHP_self_c = GetComponent<UILabel>("State/Panel/self_state/Hp_self/back_ground/HP_c");
        mHP_enemy_max = GetComponent<UILabel>("State/Panel/enemy_state/HP_enemy/back_ground/HP_m");
        mHP_enemy_c = GetComponent<UILabel>("State/Panel/enemy_state/HP_enemy/back_ground/HP_c");

        mHP_self_bg = GetComponent<UISpriteValueSmooth>("HP_self_bg");
        mHP_enemy_bg = GetComponent<UISpriteValueSmooth>("HP_enemy_bg");

        mPlayerWinNumEffect = GetComponent<NGUILabelEx>("State/Panel/self_state/SP_self/gain_effect");
        mPlayerLoseNumEffect = GetComponent<NGUILabelEx>("State/Panel/self_state/SP_self/lose_effect_self");
        mPlayerBreakNumEffect = GetComponent<NGUILabelEx>("State/Panel/self_state/SP_self/award_gain_effect");

        mEnemyWinNumEffect = GetComponent<NGUILabelEx>("State/Panel/enemy_state/SP_enemy/gain_effect");
        mEnemyLoseNumEffect = GetComponent<NGUILabelEx>("State/Panel/enemy_state/SP_enemy/lose_effect_enemy");
        mEnemyBreakNumEffect = GetComponent<NGUILabelEx>("State/Panel/enemy_state/SP_enemy/award_gain_effect");

        mAward_lose = GetComponent<UILabel>("State/Panel/SP_scene/award_lose");
        mlab_sp_scene = GetComponent<UILabel>("State/Panel/SP_scene/lab_sp_scene");

        mHP_Damage_Go = GetComponent("HP_damage");
        mHP_Damage = GetComponent<NGUILabelEx>("HP_damage/damage");

        mSkillInfoGo = GetComponent("skill_info");
        mSkillName = GetComponent<UILabel>("skill_info_Label");

        mEnemySuperEffect = GetComponent("super_enemy_effect");
        mSelfSuperEffect = GetComponent("super_self_effect");

        // The damage number stays hidden until ShowDamage activates it.
        if (mHP_Damage_Go != null)
        {
            mHP_Damage_Go.SetActive(false);
        }

        mJoyStick_Center = GetComponent<UISprite>("JoystickCenter");
        mJoyStick_Back = GetComponent<UISprite>("JoystickBack");
        Collider mJoystickCollider = GetComponent<Collider>("virtualbox");

        mPlayerHead = GetComponent<UITexture>("State/Panel/self_state/back_ground_self/head");
        mEnemyHead = GetComponent<UITexture>("State/Panel/enemy_state/back_ground_enemy/head");

        UIWidget _Widget = mJoystickCollider.GetComponent<UIWidget>();
        mJoystickCollider.bounds.extents.Set(_Widget.width, _Widget.height, 0);
        // The starting local positions of the joystick parts are saved so ResetJoystrick can snap
        // them back after a drag.
        mJoyStickBackPos = mJoyStick_Back.transform.localPosition;
        mJoyStickCenterPos = mJoyStick_Center.transform.localPosition;

        //超级技能按钮
        mButtonSuper = GetComponent("Button_Super");
        // The super button stays hidden until ShowSuperButton(true).
        if (mButtonSuper != null)
        {
            mButtonSuper.SetActive(false);
        }

        mBreakPlayerCutscene = GetComponent<CinemaDirector.Cutscene>("BreakCut_left");
        mBreakEnemyCutscene = GetComponent<CinemaDirector.Cutscene>("BreakCut_right");

        // Each break cutscene is prepared once here so Break can call Play directly. If a cutscene
        // object is missing, its field stays null, and Break then skips both the cutscene and
        // break mode for that side.
        if (mBreakPlayerCutscene != null)
        {
            mBreakPlayerCutscene.EditorOptimize();
            mBreakPlayerCutscene.initialize();
        }
    
        if (mBreakEnemyCutscene != null)
        {
            mBreakEnemyCutscene.EditorOptimize();
            mBreakEnemyCutscene.initialize();
        }
	    //for damage
	    mBreakPlayerGo = GetComponent("break_player_effect");
	    mBreakEnemyGo = GetComponent("break_enemy_effect");

        //for out break effect
        mOutBreakPlayerEffect = GetComponent("end_break_self_effect");
        mOutBreakEnemyEffect = GetComponent("end_break_enemy_effect");

        //for mShakeEffect
        mPlayerShakeUIEft = GetComponent<CinemaDirector.Cutscene>("lose_left");
        mEnemyShakeUIEft = GetComponent<CinemaDirector.Cutscene>("lose_right");

        mlab_score = GetComponent<UILabel>("lab_score");

        // The stun cutscenes are prepared the same way for PlayMoraleShakeEffect.
        if (mPlayerShakeUIEft != null) 
        { 
            mPlayerShakeUIEft.EditorOptimize(); 
            mPlayerShakeUIEft.initialize(); 
        }
        if (mEnemyShakeUIEft != null) 
        { 
            mEnemyShakeUIEft.EditorOptimize();
            mEnemyShakeUIEft.initialize();
        }

        // Creates pooled clones ahead of time: one per side for break numbers, and ten each for
        // gain numbers, lose numbers and the award label. These calls dereference the templates,
        // so every one of these labels must exist in the window.
        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.property_ui, KEY_NAME_BREAK_NUM, mPlayerBreakNumEffect.gameObject, 1, false);
        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.property_ui, KEY_PLAYER_WIN_NUM, mPlayerWinNumEffect.gameObject, 10, false);
        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.property_ui, KEY_PLAYER_LOSE_NUM, mPlayerLoseNumEffect.gameObject, 10, false);

        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.property_ui, KEY_ENEMY_BREAK_NUM, mEnemyBreakNumEffect.gameObject, 1, false);
        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.property_ui, KEY_ENEMY_WIN_NUM, mEnemyWinNumEffect.gameObject, 10, false);
        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.property_ui, KEY_ENEMY_LOSE_NUM, mEnemyLoseNumEffect.gameObject, 10, false);

        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.property_ui, KEY_NAME_AWARD_LOSE, mAward_lose.gameObject, 10, false);
		
	    // Clears the static joystick-press flag so that a press still set from an earlier window
	    // does not drive UpdateJoystick.
	    InputMgr.bJoyStickPress = false;
	    
	    // Puts the joystick at its saved rest position and hides all hints before the first frame.
	    ResetJoystrick();
    }

    /// <summary>
    /// Clones the exit button into two shortcut buttons at y 317, each 68 units to the right of the
    /// one before. Clicking the first sets the local player's HP to 0; clicking the second sets the
    /// BattleNormalMgr enemy's HP to 0.
    /// </summary>
    private void WinOrLossFastKey()
    {
        GameObject mLossWinTips = GetComponent("exit/button/1");
        GameObject mitem = Utility.Instantiate(mLossWinTips) as GameObject;
        Utility.SetIdentityChild(mLossWinTips.transform.parent.gameObject, mitem);
        mitem.GetComponent<UISprite>().spriteName = "sor_fail";
        mitem.transform.localPosition = new Vector3(mLossWinTips.transform.localPosition.x + 68.0F, 317.0F, 0F);

        UIEventListener uiEventListener = UIEventListener.Get(mitem);
        uiEventListener.onClick = (GameObject go) =>
        {
            if (Singleton<GameUnitMgr>.instance.Get_LocalPlayer() != null)
            {
                Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Attribute.Hp = 0.0F;
            }
        };

        // The second button is cloned from the first, so its x is the exit button's x plus 136.
        // Its sprite is then switched to spr_win.
        GameObject mWinitem = Utility.Instantiate(mitem) as GameObject;
        Utility.SetIdentityChild(mLossWinTips.transform.parent.gameObject, mWinitem);
        mWinitem.transform.localPosition = new Vector3(mitem.transform.localPosition.x + 68.0F, 317.0F, 0F);
        mWinitem.GetComponent<UISprite>().spriteName = "spr_win";

        UIEventListener FinitemEvent = UIEventListener.Get(mWinitem);
        FinitemEvent.onClick = (GameObject go) =>
        {
            if (Singleton<BattleNormalMgr>.instance.Enemy != null)
            {
                Singleton<BattleNormalMgr>.instance.Enemy.Attribute.Hp = 0.0F;
            }
        };
    }

    /// <summary>
    /// Loads the head texture named by the unit table's headPic into the player or enemy portrait.
    /// It remembers the name so OnDestory can release the bundle. The enemy side reads
    /// GameUnitMgr.Get_Monster, not the locked target.
    /// </summary>
    public void SetHead(bool isPlayer)
    {
        if (isPlayer)
        {
            _playerHeadRes = Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Table.headPic;
            Utility.SetUITex(mPlayerHead, _playerHeadRes, false);
        }
        else
        {
            _enemyHeadRes = Singleton<GameUnitMgr>.instance.Get_Monster.Table.headPic;
            Utility.SetUITex(mEnemyHead, _enemyHeadRes, false);
        }
    }

    /// <summary>
    /// For each side that has a loaded head, the texture reference is cleared before RemoveBundle
    /// releases the bundle. The name is then emptied, so a second call does nothing.
    /// </summary>
    protected override void OnDestory()
    {
        if (!string.IsNullOrEmpty(_playerHeadRes))
        {
            if (mPlayerHead != null)
            {
                mPlayerHead.mainTexture = null;
            }

            ResourceCenter.instance.RemoveBundle(_playerHeadRes);
            _playerHeadRes = string.Empty;
        }

        if (!string.IsNullOrEmpty(_enemyHeadRes))
        {
            if (mEnemyHead != null)
            {
                mEnemyHead.mainTexture = null;
            }

            ResourceCenter.instance.RemoveBundle(_enemyHeadRes);
            _enemyHeadRes = string.Empty;
        }
    }

    /// <summary>
    /// Toggles the full-MP glow for one side. It does nothing if that effect object is missing.
    /// </summary>
    public void ShowSuperMaxEffect(bool enemy, bool show)
    {
        GameObject effect = enemy ? mMpEnemyMaxEffect : mMpSelfMaxEffect;
        if (effect == null)
            return;

        effect.SetActive(show);
    }

    /// <summary>
    /// Works like ShowSuperMaxEffect, but on the super_enemy_effect and super_self_effect objects.
    /// </summary>
    public void ShowSuperMaxEffect2(bool enemy, bool show)
    {
        GameObject effect = enemy ? mEnemySuperEffect : mSelfSuperEffect;
        if (effect == null)
            return;

        effect.SetActive(show);
    }

    /// <summary>
    /// Places a fresh copy of the gain effect under the template's parent, gives it the template's
    /// local position, rotation and scale, and activates it.
    /// </summary>
    public void ShowMpAddEffect(bool enemy)
    {
        GameObject effect = enemy ? mMPEnemyAddEffect : mMPSelfAddEffect;
        if (effect == null)
            return;
        GameObject item = (GameObject)Utility.Instantiate(effect);
        Utility.SetIdentityChild(effect.transform.parent, item.transform);
        item.transform.localPosition = effect.transform.localPosition;
        item.transform.localRotation = effect.transform.localRotation;
        item.transform.localScale = effect.transform.localScale;
        item.SetActive(true);
    }

    /// <summary>
    /// When the button is shown, ResetUITweeners restarts its tweens so they play from the start
    /// each time.
    /// </summary>
    public void ShowSuperButton(bool show)
    {
        if (mButtonSuper != null)
        {
            mButtonSuper.SetActive(show);
            if (show)
            {
                Utility.ResetUITweeners(mButtonSuper);
            }
        }
    }

    /// <summary>
    /// Hides the button slots and the joystick during QTE mode, and ExitQTEMode shows them again.
    /// The implicit bool test on these Unity objects also treats destroyed objects as missing.
    /// </summary>
    public void EnterQTEMode()
    {
        if (mSlotsObj)
            mSlotsObj.SetActive(false);

        if (mJoyStickRoot)
            mJoyStickRoot.SetActive(false);
    }

    public void ExitQTEMode()
    {
        if (mSlotsObj)
            mSlotsObj.SetActive(true);

        if (mJoyStickRoot)
            mJoyStickRoot.SetActive(true);
    }

    /// <summary>
    /// Leaves only the hint at idx visible, where idx is 0 to 3. Any other idx throws
    /// IndexOutOfRangeException after all hints have already been hidden.
    /// </summary>
    public void ShowTipsButton(int idx)
    {
        HideTipsButton();
        Utility.SetActiveObject(mTipsButtons[idx], true);
    }

    public void HideTipsButton()
    {
        for (int i = 0; i < 4; ++i)
            Utility.SetActiveObject(mTipsButtons[i], false);
    }

    /// <summary>
    /// 播放士气受击屏幕震动
    /// </summary>
    public void PlayMoraleShakeEffect(GameActor actor)
    {
        // Ignored outside OnGame. Only MainPlayer and Monster actors have a stun cutscene. Calling
        // Stop before Play restarts a cutscene that is already running, so repeated hits replay it
        // from the beginning.
        if (actor == null || Singleton<BattleNormalMgr>.instance.State != BattleNormalMgr.EBattleState.OnGame)
        {
            return;
        }
        if (actor.UnitType == GameDef.EUnitType.MainPlayer)
        {
            if (mPlayerShakeUIEft != null)
            {
                mPlayerShakeUIEft.Stop();
                mPlayerShakeUIEft.Play();
            }
        }
        else if (actor.UnitType == GameDef.EUnitType.Monster)
        {
            if (mEnemyShakeUIEft != null)
            {
                mEnemyShakeUIEft.Stop();
                mEnemyShakeUIEft.Play();
            }
        }
    }

    protected override void OnOpen(params object[] Parameters)
    { //断线重连时可能会二次OPEN，从Destroy状态恢复
        // UpdateHPs fills the HP bars at once because OnUpdate does not poll HP. The exit-prompt
        // flag is cleared so that a prompt left open earlier does not block the next one.
        base.OnOpen(Parameters);

        UpdateHPs();

        _OnShowingExitGame = false;
    }

    /// <summary>
    /// 播放破防效果
    /// </summary>
    public void Break(GameActor actor, GameActor attacker, float damage, float addVal)
    {
        // Skipped outside OnGame, when the actor has no HUD bone, or while another break is
        // active, so two breaks never overlap.
        if (Singleton<BattleNormalMgr>.instance.State != BattleNormalMgr.EBattleState.OnGame
            || actor == null || actor.HudBone == null || Singleton<BattleNormalMgr>.instance.InBreakMode)
            return;

        UnityEngine.Vector3 pos = Utility.WorldToNGUI(actor.HudBone.position);
        // Moves this side's break effect onto its anchor and turns its morale label gray. OutBreak
        // later sets the label back to white.
        if (actor.UnitType == GameDef.EUnitType.MainPlayer)
        {
            if (mbreak_self != null && mBreakPlayerGo)
            {
                mBreakPlayerGo.transform.position = mbreak_self.position;
            }


            if (mSP_self != null)
            {
                mSP_self.color = UnityEngine.Color.gray;
            }
        }
        else
        {
            if (mbreak_enemy != null && mBreakEnemyGo)
            {
                mBreakEnemyGo.transform.position = mbreak_enemy.position;
            }

            if (mSP_enemy != null)
            {
                mSP_enemy.color = UnityEngine.Color.gray;
            }
        }

        // Break mode starts only for a main player or monster whose cutscene exists. The attacker
        // is stored as CurrectExActor and enters EX mode, the camera EX effect turns on, and
        // InBreakMode is set. OnBreakFinish undoes all of this when the cutscene ends.
        if (actor.UnitType == GameDef.EUnitType.MainPlayer
            && mBreakPlayerCutscene != null)
        {
            if (attacker != null)
            {
                Singleton<BattleNormalMgr>.instance.CurrectExActor = attacker;
                attacker.OnEnterExMode();
            }

            Singleton<BattleNormalMgr>.instance.InBreakMode = true;
            CameraCon.instance.SetExEffect(true);

            // The finish handler is attached before Play so that the finish event reaches
            // OnBreakFinish.
            mBreakPlayerCutscene.CutsceneFinished += OnBreakFinish;
            mBreakPlayerCutscene.Play();
        }
        else if (actor.UnitType == GameDef.EUnitType.Monster
            && mBreakEnemyCutscene != null)
        {
            if (attacker != null)
            {
                Singleton<BattleNormalMgr>.instance.CurrectExActor = attacker;
                attacker.OnEnterExMode();
            }

            Singleton<BattleNormalMgr>.instance.InBreakMode = true;
            CameraCon.instance.SetExEffect(true);

            mBreakEnemyCutscene.CutsceneFinished += OnBreakFinish;
            mBreakEnemyCutscene.Play();
        }

        // addVal is cast to int, which truncates toward zero: 12.7 shows as 12 and -3.4 as -3. The
        // text is written both to the template and to the pooled clone taken from
        // KEY_NAME_AWARD_LOSE.
        if (mAward_lose != null)
        {
            mAward_lose.text = ((int)addVal).ToString();

            GameObject awardGo = _SpawnNGUIEffect(mAward_lose.gameObject, KEY_NAME_AWARD_LOSE);
            awardGo.GetComponent<UILabel>().text = ((int)addVal).ToString();
        }

        // Passes addVal, not damage, on as this side's break number.
        ShowDamageUIEffect(addVal, actor, true);
    }

    /// <summary>
    /// Ends the break visuals for one side. It hides the break effect and shows the end-break
    /// effect; when that effect's main tween finishes, the morale label turns white and the effect
    /// hides. actor must be non-null.
    /// </summary>
    public void OutBreak(GameActor actor)
    {
        if (Singleton<BattleNormalMgr>.instance.State != BattleNormalMgr.EBattleState.OnGame)
            return;

        if (actor.UnitType == GameDef.EUnitType.MainPlayer)
        {
            if (mBreakPlayerGo != null)
                mBreakPlayerGo.SetActive(false);

            if (mOutBreakPlayerEffect != null)
            {
                mOutBreakPlayerEffect.SetActive(true);

                float delay;
                UITweener tweenMain;

                // ResetUITweeners restarts the effect's tweens and returns the main one. If there
                // is no main tween, the effect stays active and the label stays gray.
                Utility.ResetUITweeners(mOutBreakPlayerEffect, out delay, out tweenMain);
                if (tweenMain != null)
                {
                    tweenMain.FastFinishCallback = () => {
                        if (mSP_self != null)
                        {
                            mSP_self.color = UnityEngine.Color.white;
                        }

                        mOutBreakPlayerEffect.SetActive(false);
                    };
                }
            }
        }    
        else if (actor.UnitType == GameDef.EUnitType.Monster)
        {
            if (mBreakEnemyGo != null)
                mBreakEnemyGo.SetActive(false);

            if (mOutBreakEnemyEffect != null)
            {
                mOutBreakEnemyEffect.SetActive(true);

                float delay;
                UITweener tweenMain;

                Utility.ResetUITweeners(mOutBreakEnemyEffect, out delay, out tweenMain);
                if (tweenMain != null)
                {
                    tweenMain.FastFinishCallback = () =>
                    {
                        if (mSP_enemy != null)
                        {
                            mSP_enemy.color = UnityEngine.Color.white;
                        }

                        mOutBreakEnemyEffect.SetActive(false);
                    };
                }
            }
        }
    }

    /// <summary>
    /// Runs when a break cutscene ends. It takes the stored attacker out of EX mode and clears it,
    /// turns off the camera EX effect, detaches from the player break cutscene, and clears
    /// InBreakMode so the next Break is accepted.
    /// </summary>
    void OnBreakFinish(object sender, CinemaDirector.CutsceneEventArgs e)
    {
        if (Singleton<BattleNormalMgr>.instance.CurrectExActor != null)
        {
            Singleton<BattleNormalMgr>.instance.CurrectExActor.OnExitExMode();
            Singleton<BattleNormalMgr>.instance.CurrectExActor = null;
        }
        CameraCon.instance.SetExEffect(false);
        mBreakPlayerCutscene.CutsceneFinished -= OnBreakFinish;
        Singleton<BattleNormalMgr>.instance.InBreakMode = false;
    }


    /// <summary>
    /// 显示受伤后伤害数值效果
    /// </summary>
    /// <param name="damage"></param>
    public void ShowDamageUIEffect(float damage, GameActor actor, bool breakEffect = false)
    {
        // Picks one template per side: the break label when breakEffect is set, the gain label for
        // a positive value, and the lose label for zero or below. For example, -15.9 spawns the
        // lose label with text -15, and 0 also goes to the lose label. Only MainPlayer and Monster
        // actors are handled, and actor must be non-null.
        if (Singleton<BattleNormalMgr>.instance.State != BattleNormalMgr.EBattleState.OnGame)
            return;

        if (actor.UnitType == GameDef.EUnitType.MainPlayer)
        {
            if (breakEffect == true)
            {
                if (mPlayerBreakNumEffect != null)
                {
                    GameObject go = _SpawnNGUIEffect(mPlayerBreakNumEffect.gameObject, KEY_NAME_BREAK_NUM);
                    NGUILabelEx numEffect = go.GetComponent<NGUILabelEx>();
                    numEffect.text = ((int)damage).ToString();
                }
            }
            else if (damage > 0)
            {
                if (mPlayerWinNumEffect != null)
                {
                    GameObject go = _SpawnNGUIEffect(mPlayerWinNumEffect.gameObject, KEY_PLAYER_WIN_NUM);
                    var numEffect = go.GetComponent<NGUILabelEx>();
                    numEffect.text = ((int)damage).ToString();
                }
            }
            else
            {
                if (mPlayerLoseNumEffect != null)
                {
                    GameObject go = _SpawnNGUIEffect(mPlayerLoseNumEffect.gameObject, KEY_PLAYER_LOSE_NUM);
                    var numEffect = go.GetComponent<NGUILabelEx>();
                    numEffect.text = ((int)damage).ToString();
                }
            }
        }
        else if (actor.UnitType == GameDef.EUnitType.Monster)
        {
            if (breakEffect == true)
            {
                if (mEnemyBreakNumEffect != null)
                {
                    GameObject go = _SpawnNGUIEffect(mEnemyBreakNumEffect.gameObject, KEY_ENEMY_BREAK_NUM);
                    NGUILabelEx numEffect = go.GetComponent<NGUILabelEx>();
                    numEffect.text = ((int)damage).ToString();
                }
            }
            else if (damage > 0)
            {
                if (mEnemyWinNumEffect != null)
                {
                    GameObject go = _SpawnNGUIEffect(mEnemyWinNumEffect.gameObject, KEY_ENEMY_WIN_NUM);
                    var numEffect = go.GetComponent<NGUILabelEx>();
                    numEffect.text = ((int)damage).ToString();
                }
            }
            else
            {
                if (mEnemyLoseNumEffect != null)
                {

                    GameObject go = _SpawnNGUIEffect(mEnemyLoseNumEffect.gameObject, KEY_ENEMY_LOSE_NUM);
                    var numEffect = go.GetComponent<NGUILabelEx>();
                    numEffect.text = ((int)damage).ToString();
                }
            }
        }
    }

    /// <summary>
    /// Takes a pooled clone under keyName, places it where src sits under the same parent,
    /// activates it and restarts its tweens. When the main tween finishes, the clone goes back to
    /// the pool and callback runs. Without a main tween, the clone is returned active and this
    /// method never despawns it.
    /// </summary>
    private GameObject _SpawnNGUIEffect(GameObject src, string keyName, Utility.VoidDelegate callback = null)
    {
        GameObject go = Singleton<PoolManager>.instance.Spawn(PoolManager.PoolFlag.property_ui, keyName, src as UnityEngine.Object);
        // The local position, rotation and scale are copied after reparenting, so they are
        // interpreted relative to src's parent.
        go.transform.parent = src.transform.parent;
        go.transform.localPosition = src.transform.localPosition;
        go.transform.localRotation = src.transform.localRotation;
        go.transform.localScale = src.transform.localScale;

        go.SetActive(true);

        float delay;
        UITweener tween;

        Utility.ResetUITweeners(go, out delay, out tween);
        if (tween != null)
        {
            tween.FastFinishCallback = () =>
            {
                Singleton<PoolManager>.instance.Despawn(PoolManager.PoolFlag.property_ui, keyName, go, true);
                if (callback != null)
                {
                    callback();
                }
            };
        }

        return go;
    }

    /// <summary>
    /// 显示受伤后伤害数值效果
    /// </summary>
    /// <param name="damage"></param>
    public void ShowDamage(float damage)
    {
        // Unlike ShowDamageUIEffect, this uses one shared object. Each call overwrites its text
        // and restarts its tweens, so a rapid hit replaces the previous number instead of stacking
        // on it.
        if (Singleton<BattleNormalMgr>.instance.State != BattleNormalMgr.EBattleState.OnGame)
            return;

        if (mHP_Damage_Go == null)
            return;

        mHP_Damage_Go.SetActive(true);
        mHP_Damage.text = ((int)damage).ToString();

        float _fDelay;
        UITweener tweenMain;
        mDamageTweeners = Utility.ResetUITweeners(mHP_Damage_Go, out _fDelay, out tweenMain);
    }

    private void _OnShowDamageFinished()
    {
        // Does nothing if the damage object is missing.
        if (mHP_Damage_Go == null)
            return;

        mHP_Damage_Go.SetActive(false);
    }

    /// <summary>
    /// 设定繼續戰鬥遊戲的固定點向量
    /// </summary>
    /// <param name="StartPosition"></param>
    /// <param name="MovePosition"></param>
    private void SetConstTouchPosition(ref Vector2 StartPosition, ref Vector2 MovePosition)
    {
        // Keeps the joystick anchor within 80 screen units of the finger. When the finger is
        // farther away, the anchor slides along the line toward the finger until it is exactly 80
        // away, and the new anchor is written back to InputMgr. For example, start (0,0) and move
        // (100,0) are 100 apart, so start becomes (20,0).
        float _Distance = Vector2.Distance(StartPosition, MovePosition);
        if (_Distance > 80)
        {
            Vector3 _OldStartPosition = StartPosition;

            StartPosition = MovePosition - (MovePosition - StartPosition).normalized * 80;

            InputMgr.Instance.SetConstTouchPosition(StartPosition);
        }
    }


    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="DeltaTime"></param>
    protected override void OnUpdate(float DeltaTime)
    {
        base.OnUpdate(DeltaTime);

        // The joystick, score and MP bars are polled every frame. HP and the morale labels change
        // only when UpdateHPs, UpdateSPs or UpdateSPUI is called.
        UpdateJoystick();

        _UpdateScore();
        UpdateMPs();

        // The gamepad Start button opens the same exit prompt as the exit button. _OnShowExitGame
        // ignores repeats while the prompt is open.
        if (GGamepadInput.GetKeyDown(Gamepad.GamepadKeyCode.ButtonStart, false))
        {
            _OnShowExitGame();
        }

        // The morale award is cast to int before the comparison, so a fractional change that keeps
        // the same integer does not rewrite the label.
        int score = (int)Singleton<BattleNormalMgr>.instance.MoraleAward;

        if (mlab_sp_scene && score != _CachedMorale)
        {
            _CachedMorale = score;
            mlab_sp_scene.text = score.ToString();
        }
    }

    /// <summary>
    /// Shows the skill banner with the given name, restarts its tweens and hides it after duration
    /// seconds via Utility.DelayFinish. If mSkillName is missing, the banner still appears with
    /// whatever text it had before.
    /// </summary>
    public void ShowSkillName(string name, float duration)
    {
        if (mSkillInfoGo != null)
        {
            mSkillInfoGo.SetActive(true);

            if (mSkillName != null)
            {
                mSkillName.text = name;
            }

            float delay;
            UITweener tweenMain;
            Utility.ResetUITweeners(mSkillInfoGo, out delay, out tweenMain);

            Utility.DelayFinish(duration, (values) =>
            {
                mSkillInfoGo.SetActive(false);
            }, true);
        }
    }

    /// <summary>
    /// Writes num, truncated to int, into one side's morale label. It writes at once when delay is
    /// 0 or less, otherwise after delay seconds. Any actor that is not a MainPlayer goes to the
    /// enemy label.
    /// </summary>
    public void UpdateSPUI(GameActor actor, float num, float delay)
    {
        if (actor == null)
            return;

        NGUILabelEx lab = (actor.UnitType == GameDef.EUnitType.MainPlayer ? mSP_self : mSP_enemy);
        if (delay > 0)
        {
            Utility.DelayFinish(delay, (values) =>
            {
                if (lab != null)
                {
                    lab.text = ((int)num).ToString();
                }
            }, true);
        }
        else
        {
            if (lab != null)
            {
                lab.text = ((int)num).ToString();
            }
        }
    }

	/// <summary>
	/// 刷新士气
	/// </summary>
	public void UpdateSPs()
	{
        // Reads morale from the local player and its LockedTarget. Without a locked target, only
        // the player's label changes.
        MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
		if (player == null || player.Attribute == null)
			return;
		
		if (mSP_self != null)
		{
			mSP_self.text = ((int)player.Attribute.Morale).ToString();
		}
        if (mSP_enemy != null && player.LockedTarget != null)
		{
            mSP_enemy.text = ((int)player.LockedTarget.Attribute.Morale).ToString();
		}
	}

    /// <summary>
    /// 刷新MP
    /// </summary>
    public void UpdateMPs()
    {
        // fillAmount is Energe divided by MaxEnerge; for example, 30 of 120 gives 0.25. The enemy
        // bar reads the local player's LockedTarget and keeps its last value when there is no
        // target.
        MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
        if (player == null || player.Attribute == null)
            return;

        if (mmp_self != null)
        {
            mmp_self.fillAmount = (player.Attribute.Energe) / player.Attribute.MaxEnerge;
        }
        if (mmp_enemy != null && player.LockedTarget != null)
        {
            mmp_enemy.fillAmount = player.LockedTarget.Attribute.Energe / player.LockedTarget.Attribute.MaxEnerge;
        }
    }

    private void _UpdateScore()
    {
        // Rewrites the score label only when BattleTotalScore differs from the last value written.
        long score = Singleton<BattleNormalMgr>.instance.Score.BattleTotalScore;
        if (mlab_score != null && _prevScore != score)
        {
            mlab_score.text = score.ToString();
            _prevScore = score;
        }
    }

    /// <summary>
    /// 刷新血量
    /// </summary>
    public void UpdateHPs()
    {
        // For example, Hp 450 of MaxHp 600 gives 0.75 for both the fill sprite and the smoothed
        // background, with labels 450 and 600. Nothing changes when there is no local player or
        // attribute.
        MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
        if (player == null || player.Attribute == null)
            return;

        float fValue = player.Attribute.Hp / player.Attribute.MaxHp;
        if (mHP_self != null)
        {
            mHP_self.fillAmount = fValue;
        }

        if (mHP_self_bg != null)
        {
            // The background goes through UISpriteValueSmooth.SetValue rather than a direct
            // fillAmount write.
            mHP_self_bg.SetValue(fValue);
        }

        if (mHP_self_c != null)
            mHP_self_c.text = ((int)player.Attribute.Hp).ToString();

        if (mHP_self_max != null)
            mHP_self_max.text = ((int)player.Attribute.MaxHp).ToString();

        // Enemy values come from the local player's LockedTarget, so with no target the enemy bar
        // keeps its last values.
        if (player.LockedTarget != null)
        {
            if (mHP_enemy_max != null)
                mHP_enemy_max.text = ((int)player.LockedTarget.Attribute.MaxHp).ToString();

            if (mHP_enemy_c != null)
                mHP_enemy_c.text = ((int)player.LockedTarget.Attribute.Hp).ToString();

            float fValue2 = player.LockedTarget.Attribute.Hp / player.LockedTarget.Attribute.MaxHp;
            if (mHP_enemy != null)
            {
                mHP_enemy.fillAmount = fValue2;
            }

            if (mHP_enemy_bg != null)
            {
                mHP_enemy_bg.SetValue(fValue2);
            }
        }
    }
    #endregion

    #region [private method]
    /// <summary>
    /// 刷新虚拟摇杆
    /// </summary>
    private void UpdateJoystick()
    {
        if (bFirstUpdate)
        {
            // Converts the background's world position to screen space once, on the first update.
            mJoyCampXY = mGlobalUICamera.WorldToScreenPoint(mJoyStick_Back.transform.position);
            bFirstUpdate = false;
        }

        if (mJoyStick_Center != null && mJoyStick_Back != null)
        {
            bool bJoyStick = InputMgr.Instance.IsTouch;
            // Acts only while a touch is active and a joystick widget is pressed; the press flag
            // is set in OnPress. Otherwise the joystick snaps back to rest every frame.
            if (bJoyStick && InputMgr.bJoyStickPress)
            {
                UnityEngine.Vector2 StartPosition = InputMgr.Instance.GetConstTouchPosition();
                UnityEngine.Vector2 MovePosition = InputMgr.Instance.GetMoveTouchPosition();

                SetConstTouchPosition(ref StartPosition, ref MovePosition);

                UnityEngine.Vector2 axis = new UnityEngine.Vector2(MovePosition.x - StartPosition.x, MovePosition.y - StartPosition.y);
                // Atan2 is given (x, y), so angles are measured from screen up and run clockwise:
                // up is 0°, right 90°, left -90° and down ±180°.
                float angle = UnityEngine.Mathf.Atan2(axis.x, axis.y) * UnityEngine.Mathf.Rad2Deg;

                // In ForEnemy control, the angle is recomputed relative to the flat direction from
                // the player to its locked target. The input vector is turned into world space by
                // the main camera. Its unsigned angle to that forward direction gets a positive
                // sign when it leans toward right, where right is up × forward. This branch
                // requires a LockedTarget.
                if (InputMgr.Instance.ControlType == InputMgr.EControlType.ForEnemy)
                {
                    MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();

                    Vector3 forward = player.LockedTarget.Position - player.Position;
                    forward.y = 0;
                    forward.Normalize();

                    Vector3 inputVec = new Vector3(InputMgr.Instance.InputVector.x, 0, InputMgr.Instance.InputVector.y);
                    inputVec = CameraCon.mainCam.transform.TransformDirection(inputVec);

                    Debug.DrawRay(player.transform.position, inputVec, Color.cyan);
                    Debug.DrawRay(player.transform.position, forward);

                    Vector3 right = Vector3.Cross(Vector3.up, forward);

                    int sign = Vector3.Dot(inputVec, right) > 0f ? 1 : -1;

                    angle = Vector3.Angle(inputVec, forward) * sign;
            
                }

                // Below MinInputMagnitude no direction key changes, so the key from the last
                // strong input stays down.
                if (axis.magnitude >= ClientRoot.instance.MinInputMagnitude)
                {
                    // All four direction keys are released before one is pressed, so exactly one
                    // stays down.
                    InputMgr.Instance.OnKeyUp(EKeyList.KL_JoystickUp);
                    InputMgr.Instance.OnKeyUp(EKeyList.KL_JoystickRight);
                    InputMgr.Instance.OnKeyUp(EKeyList.KL_JoystickLeft);
                    InputMgr.Instance.OnKeyUp(EKeyList.KL_JoystickDown);

                    // The ranges come from ClientRoot. Up and right are open at the low end and
                    // closed at the high end, left is the reverse, and any angle outside all three
                    // counts as down.
                    if (angle > ClientRoot.instance.JoystickUpRange.x && angle <= ClientRoot.instance.JoystickUpRange.y)
                    {
                        InputMgr.Instance.OnKeyDown(EKeyList.KL_JoystickUp);
                    }
                    else if (angle > ClientRoot.instance.JoystickRightRange.x && angle <= ClientRoot.instance.JoystickRightRange.y)
                    {
                        InputMgr.Instance.OnKeyDown(EKeyList.KL_JoystickRight);
                    }
                    else if (angle >= ClientRoot.instance.JoystickLeftRange.x && angle < ClientRoot.instance.JoystickLeftRange.y)
                    {
                        InputMgr.Instance.OnKeyDown(EKeyList.KL_JoystickLeft);
                    }
                    else
                    {
                        InputMgr.Instance.OnKeyDown(EKeyList.KL_JoystickDown);
                    }
                }

                // The background follows the clamped anchor and the center follows the finger.
                // Both are converted at the camera's near clip plane, and their local z is then
                // set to 0.
                UnityEngine.Vector3 worldPosition1 = mGlobalUICamera.ScreenToWorldPoint(new UnityEngine.Vector3(StartPosition.x, StartPosition.y, mGlobalUICamera.nearClipPlane));
                UnityEngine.Vector3 worldPosition = mGlobalUICamera.ScreenToWorldPoint(new UnityEngine.Vector3(MovePosition.x, MovePosition.y, mGlobalUICamera.nearClipPlane));

                mJoyStick_Center.transform.position = worldPosition;
                mJoyStick_Back.transform.position = worldPosition1;

                UnityEngine.Vector3 Postion1 = mJoyStick_Center.transform.localPosition;
                Postion1.z = 0;
                mJoyStick_Center.transform.localPosition = Postion1;

                Postion1 = mJoyStick_Back.transform.localPosition;
                Postion1.z = 0;
                mJoyStick_Back.transform.localPosition = Postion1;
            }
            else
            {
                ResetJoystrick();
            }
        }
    }

    private void ResetJoystrick()
    {
        // Restores the positions saved in OnInit and hides all hints. It is called from OnInit, on
        // release, and on every frame without a press.
        mJoyStick_Back.gameObject.transform.localPosition = mJoyStickBackPos;
        mJoyStick_Center.gameObject.transform.localPosition = mJoyStickCenterPos;

        HideTipsButton();
    }

    protected override void OnPress(string path, GameObject gameObj, bool bPress)
    {
        // Any of the three joystick widgets sets the static press flag. A release also puts the
        // joystick back at rest at once.
        if (path == "virtualbox" || path == "JoystickCenter" || path == "JoystickBack")
        {
            if (!bPress)
                ResetJoystrick();

            InputMgr.bJoyStickPress = bPress;
        }
        else if (path == "Button_Attack")
        {
            // Each action button sends key down to InputMgr on press and key up on release.
            if (bPress)
            {
                InputMgr.Instance.OnKeyDown(EKeyList.KL_Attack);
            }
            else
            {
                InputMgr.Instance.OnKeyUp(EKeyList.KL_Attack);
            }
        }
        else if (path == "Button_Skill")
        {
            if (bPress)
            {
                InputMgr.Instance.OnKeyDown(EKeyList.KL_SubAttack);
            }
            else
            {
                InputMgr.Instance.OnKeyUp(EKeyList.KL_SubAttack);
            }
        }
        else if (path == "Button_Dodge")
        {
            if (bPress)
            {
                InputMgr.Instance.OnKeyDown(EKeyList.KL_Dodge);
            }
            else
            {
                InputMgr.Instance.OnKeyUp(EKeyList.KL_Dodge);
            }
        }
        else if (path == "Button_Super")
        {
            // The super button also raises KL_PowerMax here, while OnClick separately enters the
            // power-max state when energy is full.
            if (bPress)
            {
                InputMgr.Instance.OnKeyDown(EKeyList.KL_PowerMax);
            }
            else
            {
                InputMgr.Instance.OnKeyUp(EKeyList.KL_PowerMax);
            }
        }
    }

    /// <summary>
    /// _OnShowingExitGame blocks a second prompt while one is open. _prevScale holds the time scale
    /// to restore on cancel.
    /// </summary>
    bool _OnShowingExitGame = false;
    float _prevScale;

    void _OnShowExitGame()
    {
        if (_OnShowingExitGame)
        {
            return;
        }

        _OnShowingExitGame = true;

        // Pauses the game: it sets Global.PauseGame, saves the current time scale, sets the scale
        // to 0 and hides the controls.
        Global.PauseGame = true;
        _prevScale = UnityEngine.Time.timeScale;

        Utility.SetTimeScale(0, true);

        if (mSlotsObj)
            mSlotsObj.SetActive(false);

        if (mJoyStickRoot)
            mJoyStickRoot.SetActive(false);

        // Prompt text comes from Utility.GetWordString; race mode uses id 326 instead.
        string text = Utility.GetWordString("退出战斗");
        if (Global.GameMode == EGameMode.RaceMode)
        {
            text = Utility.GetWordString(326u);
        }

        // Confirming reports a loss and calls Restart(true), and in challenge mode it also loads
        // clear_scene. The showing flag stays set after confirming, and OnOpen clears it.
        TipsWindow.ShowTips(text, () =>
        {
            Global.PauseGame = false;

            Singleton<BattleNormalMgr>.instance.OnLose();
            Singleton<BattleNormalMgr>.instance.Restart(true);//直接拉一个战斗结束请求发到服务器，战败处理，本地先不做战斗结束

            if (Global.GameMode == EGameMode.ChallengeMode)
            {
                UnityEngine.Application.LoadLevel("clear_scene");
            }
        }, () =>
        {
            Global.PauseGame = false;

            // On cancel, Utility.NextTimeScale is used if it is positive; otherwise the scale
            // saved when the prompt opened is restored.
            if (Utility.NextTimeScale > 0)
            {
                Utility.SetTimeScale(Utility.NextTimeScale, true);
            }
            else
            {
                Utility.SetTimeScale(_prevScale, true);
            }

            if (mSlotsObj)
                mSlotsObj.SetActive(true);

            if (mJoyStickRoot)
                mJoyStickRoot.SetActive(true);

            _OnShowingExitGame = false;
        }, 1);
    }

    protected override void OnClick(string path, GameObject gameObj)
    {
        if (path == "Button_Super")
        {
            MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
            // Enters the power-max state only when energy is at or above max, then hides the
            // button.
            if (player != null && player.Attribute.Energe >= player.Attribute.MaxEnerge)
            {
                player.EnterPowerMaxState();
                ShowSuperButton(false);
            }
        }
        else if(path == "exit/button/1")
        {
            _OnShowExitGame();
        }
    }
    #endregion
}
