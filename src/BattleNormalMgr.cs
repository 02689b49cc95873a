/*
 * A singleton that drives one battle through its states and is ticked by an outside caller through
 * OnUpdate. StartBattle(info) stores the info and switches the scene. The switch callback runs
 * InitBattle, which spawns both units, locks them onto each other, sets up input and the camera,
 * and enters Loading. In Loading, OnUpdate waits until both units report Done, then the
 * parameterless StartBattle binds the enemy AI, opens the battle UI, seeds morale and the score,
 * and enters OnGame. In OnGame, HP checks call Win or Lose; after a slow-motion ending their
 * callback moves to Ending. Restart then leaves for the next game stage chosen by mode and result,
 * and Clear tears the battle down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DaikonForge.Tween.StandardEasing;
using DaikonForge.Tween;

public class BattleNormalMgr :  Singleton<BattleNormalMgr>
{
    /// <summary>
    /// The flow seen here is switching, Loading, OnGame, then Win or Lose, then Ending. EndBattle
    /// and Restart both set Ending.
    /// </summary>
    public enum EBattleState
    {
        None = 0,

        switching,

        Loading,
        OnGame,

        Ending,

        Win,
        Lose
    }


    #region Attribute
    public List<BulletUnit> BulletList
    {
        get { return mLockedBulletList; }
    }
    public bool IsWin
    {
        get { return mIsWin; }
        set { mIsWin = value; }
    }
    public BattleScore Score
    {
        get { return mScore; }
        set { mScore = value; }
    }
    public GuideMgr Guide
    {
        get { return mGuide; }
    }
    public BattleScene ActiveScene
    {
        get { return mBattleScene; }
    }
    public float MoraleCharge
    {
        get { return mMoraleCharge; }
        set { mMoraleCharge = value; }
    }
    public float MoraleAward
    {
        get { return mMoraleAward; }
        set { mMoraleAward = value; }
    }
    public float RecoveryMoraleMax
    {
        get { return mRecoveryMoraleMax; }
        set { mRecoveryMoraleMax = value; }
    }
    public float RecoveryMoraleDelay
    {
        get { return mRecoveryMoraleDelay; }
        set { mRecoveryMoraleDelay = value; }
    }
    public bool IsRecoveryMorale
    {
        get { return mIsRecoveryMorale; }
        set { mIsRecoveryMorale = value; }
    }
    public BattleInfo Info
    {
        get { return mInfo; }
        set { mInfo = value; }
    }
    public bool InBreakMode
    {
        get { return mInBreakMode; }
        set { mInBreakMode = value; }
    }
    public SceneBase CurrentScene
    {
        get { return mCurrentScene; }
        set { mCurrentScene = value; }
    }
    public EBattleState State
    {
        get { return mState; }
        set { mState = value; }
    }
    public GameActor CurrectExActor { get; set; }

    public Monster Enemy
    {
        get { return mEnemy; }
    }

    #endregion
    #region Method
    public void StartBattle(BattleInfo info)
    {
        Info = info;

        State = EBattleState.switching;

        // State stays switching until the callback given to Switch runs InitBattle.
        mBattleScene.Switch(Info.SelectedSceneID,()=>{
            InitBattle();
        });
    }

    public void RemoveBulletList(BulletUnit bullet)
    {
        if (BulletList.Contains(bullet))
        {
            BulletList.Remove(bullet);
        }
    }

    public void InitBattle()
    {
        // Without Info no units are created, and State is left as it was.
        if (Info == null)
        {
            return;
        }

        Time.timeScale = 1;

        Monster enemy = (Monster)Singleton<GameUnitMgr>.instance.CreateGameUnit(GameDef.EUnitType.Monster, Info.EnemyCharacterID);

        // Spawn coordinates are stored in hundredths and need at least three entries. For example,
        // a list of 150, 0, -300 gives the position (1.5, 0, -3).
        enemy.Position = new Vector3(CurrentScene.enemyBornposLs.list[0]*0.01f, CurrentScene.enemyBornposLs.list[1] * 0.01f, CurrentScene.enemyBornposLs.list[2] * 0.01f);
        enemy.Rotation = Quaternion.Euler(new Vector3(0, CurrentScene.enemyAngal, 0));

        MainPlayer player = (MainPlayer)Singleton<GameUnitMgr>.instance.CreateGameUnit(GameDef.EUnitType.MainPlayer, (int)Singleton<UserMgr>.instance.CurRole.RoleID);

        player.Position = new Vector3(CurrentScene.playerBornposLs.list[0] * 0.01f, CurrentScene.playerBornposLs.list[1] * 0.01f, CurrentScene.playerBornposLs.list[2] * 0.01f);
        player.Rotation = Quaternion.Euler(new Vector3(0, CurrentScene.playerAngal, 0));

        // Each unit targets the other.
        player.LockedTarget = enemy;
        enemy.LockedTarget = player;

        InputMgr.Instance.Init(player);

        // The main camera must be assigned before CameraCon.instance.Init runs.
        CameraCon.mainCam = ClientRoot.instance.mainCamera;

		CameraCon.instance.Init(true);
        CameraCon.instance.SetLookAtUnit(enemy);
        CameraCon.instance.StartUnitCamera(player);

        mEnemy = enemy;
        // OnUpdate polls in this state until both units are Done.
        State = EBattleState.Loading;
    }
    private void SetHead(bool isPlayer)
    {
        if (SingletonWindow<BattleWindow>.Get() != null)
        {
            SingletonWindow<BattleWindow>.Get().SetHead(isPlayer);
        }
    }
    /// <summary>
    /// An empty treeName falls back to Global.SelectedInfo.EnemyAITreeName. With isRuLoad the tree
    /// is unloaded first so that it loads again. The tree becomes current only if loading
    /// succeeded, and the result is kept in btloadResult.
    /// </summary>
    public void BindBTTree(GameActor enemy, bool isRuLoad = false, string treeName = "")
    {
        string treestr;
        
        if (!treeName.Equals(string.Empty))
            treestr = treeName;
        else
            treestr = Global.SelectedInfo.EnemyAITreeName;

        if (isRuLoad)
        {
            enemy.btunload(treestr);
        }
        enemy.SetCurrentBTTree(treestr, false);
        enemy.btloadResult = enemy.btload(treestr, true);
        if (enemy.btloadResult)
        {
            enemy.btsetcurrent(treestr);
        }
        else
        {
            Debug.LogError("Behavior tree data load failed! " + treestr);
        }
    }

    /// <summary>
    /// Does nothing until IsRecoveryMorale is on. Any remaining delay is counted down with
    /// deltaTime first, and the wait ends once it reaches zero or below. After that, MoraleAward
    /// grows by MoraleCharge per second (scaled by Time.deltaTime). The call after it passes
    /// RecoveryMoraleMax clamps it to the max and turns recovery off. For example, with a charge of
    /// 5 and a max of 100, an award of 99.95 passes 100 within a frame and is set back to 100 on
    /// the next call.
    /// </summary>
    private void _RecoveryMorale(float deltaTime)
    {
        if(!IsRecoveryMorale)
            return;
        
        if(RecoveryMoraleDelay>0)
        {
            RecoveryMoraleDelay -= deltaTime;
            return;
        }
        if(MoraleAward>RecoveryMoraleMax)
        {
            MoraleAward = RecoveryMoraleMax;
            IsRecoveryMorale = false;
            return;
        }

        float speed = MoraleCharge * Time.deltaTime;
        MoraleAward += speed;
    }
    public void OnUpdate(float deltaTime)
    {
        // Runs in every state. Score.OnUpdate does too, but its timers only move while their own
        // flags are on.
        mBattleScene.OnUpdate(deltaTime);
        _RecoveryMorale(deltaTime);
        if (State == EBattleState.Loading)
        {
            MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
            Monster monster = Singleton<GameUnitMgr>.instance.Get_Monster;

            // Both units must exist and have finished loading before the battle starts.
            if (player != null && player.Done && monster != null && monster.Done)
            {
                StartBattle();
            }
        }
        else if (State == EBattleState.OnGame)
        {
            _UpdateGameState();
        }

        Score.OnUpdate(deltaTime);
    }

    public void StartBattle()
    {
        // Reloads the enemy tree using the default name from Global.SelectedInfo.
        BindBTTree(Singleton<GameUnitMgr>.instance.Get_Monster, true);

        SetHead(false);
        SetHead(true);

        if (Global.GameMode == EGameMode.ArenaMode)
        {
            // In arena mode, event argument 1 is used at battle start; Win uses 2.
            Singleton<ChallengeDataManage>.instance.UseSpecialEvent(Singleton<GameUnitMgr>.instance.Get_Monster, 1);
            Singleton<ChallengeDataManage>.instance.UseSpecialEvent(Singleton<GameUnitMgr>.instance.Get_LocalPlayer(), 1);
        }
        else if (Global.GameMode == EGameMode.StoryMode)
        {
            Singleton<StoryManager>.instance.UsePlayerSpecialEvent(Singleton<GameUnitMgr>.instance.Get_LocalPlayer());
            Singleton<StoryManager>.instance.UseEnemySpecialEvent(Singleton<GameUnitMgr>.instance.Get_Monster);
        }

        InputMgr.Instance.canInput = true;
        Time.timeScale = 1;

        if (CameraCon.mainCam != null)
            CameraCon.mainCam.clearFlags = CameraClearFlags.Skybox;

        // Puts the player into its default actions before OnGame begins, so the HP checks run
        // against a ready player.
        Singleton<GameUnitMgr>.instance.Get_LocalPlayer().StartDefaultActionGroup();
        State = EBattleState.OnGame;

        // The loading window is destroyed before garbage collection and asset unloading run, so
        // its assets can be released here.
        SingletonWindow<LoadingWindow>.Get().Destroy();
        GC.Collect();
        Resources.UnloadUnusedAssets();

        SingletonWindow<BattleWindow>.Get().Open();
        SingletonWindow<BattleWindow>.Get().UpdateSPs();

        // The award and the recovery cap start equal, so recovery has nothing to add until
        // MoraleAward drops below the cap.
        RecoveryMoraleMax = MoraleAward = _GetAwardBES();

        // Reset turns BeginUpdateTime off, so the time score only starts growing because of the
        // next line.
        Score.Reset();
        Score.BeginUpdateTime = true;

        CameraCon.instance.Stage = CameraCon.EStage.battle;
        if (Global.GameMode == EGameMode.GuideMode)
            Guide.StartGuide(1, 1);
    }

    /// <summary>
    /// Weights the smaller and the larger MaxBaseMorale of the two fighters by the scene's awardM
    /// and awardN, then halves the sum. For example, enemy 80 and player 120 with awardM "1" and
    /// awardN "0.5" give (80*1 + 120*0.5)*0.5 = 70. Both scene strings must parse as floats.
    /// </summary>
    private float _GetAwardBES()
    {
        float award = 0;
        
        float m = Mathf.Min(Enemy.Attribute.MaxBaseMorale, Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Attribute.MaxBaseMorale);
        float b = Mathf.Max(Enemy.Attribute.MaxBaseMorale, Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Attribute.MaxBaseMorale);
        float s;
        float n = float.Parse(Singleton<BattleNormalMgr>.instance.CurrentScene.awardM);
        float e = float.Parse(Singleton<BattleNormalMgr>.instance.CurrentScene.awardN);

        s = (m * n + b * e) * 0.5f;
        award = s;
        
        return award;
    }

    public void Win()
    {
        // Leaving OnGame keeps _UpdateGameState from calling Win again. State stays Win until the
        // slow-motion callback calls EndBattle.
        State = EBattleState.Win;
        InputMgr.Instance.canInput = false;
        IsWin = true;

        SingletonWindow<BattleWindow>.Get().Close();
        SingletonWindow<BattleChaseWindow>.Get().Close();
        SingletonWindow<BattleQteTipsWindow>.Get().Close();
        SingletonWindow<BattleQteControlWindow>.Get().Close();
        SingletonWindow<BattleSettlementWindow>.Get().Open();

        // Hides the enemy after the configured delay.
        Enemy._OnVisible(Singleton<GameSetupXmlClass>.instance.select.delayDestroyTime, false);

        if (Global.GameMode == EGameMode.ChallengeMode)
        {
            Singleton<UserMgr>.instance.SaveSceneUnlock(Singleton<DuelManager>.instance.SelectedGroupID, Singleton<DuelManager>.instance.SelectedDifficulID);
        }
        else if (Global.GameMode == EGameMode.ArenaMode)
        {

            if (Global.GameMode == EGameMode.ArenaMode)
            {
                Singleton<ChallengeDataManage>.instance.UseSpecialEvent(Singleton<GameUnitMgr>.instance.Get_LocalPlayer(), 2);
                Singleton<ChallengeDataManage>.instance.UseSpecialEvent(mEnemy, 2);
            }
            else if (Global.GameMode == EGameMode.StoryMode)
            {

            }

            // Arena results are calculated from the win flag, and the player's remaining HP is
            // stored with them.
            Singleton<ChallengeDataManage>.instance.CalculateCurGetAward(IsWin);

            Singleton<ChallengeDataManage>.instance.LessAllHp = Singleton<GameUnitMgr>.instance.Get_LocalPlayer().Attribute.Hp;
            Singleton<ChallengeDataManage>.instance.OnApplicationQuit(false);
        }
        ClientRoot.instance.Client.ResetTimeScale();

        // The time scale is reset first, then the ending slow-motion runs. Only when it finishes
        // does the player leave QTE, play the win action and reach Ending.
        ClientRoot.instance.Client.ScaleTime_End(Singleton<GameSetupXmlClass>.instance.combat.End_slow, Singleton<GameSetupXmlClass>.instance.combat.Ts, () =>
        {
            MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
            if(player.CheckCharacterState(CharacterState.QTE))
                player.ExitMainQTEMode();

            player.SimpleChangeAction(player.OwnActionController.ActiveGroup.WinAction);
            EndBattle();
        });
    }

    /// <summary>
    /// Mirrors Win. Here it is the enemy that is taken out of QTE before the player plays the lose
    /// action.
    /// </summary>
    public void Lose()
    {
        State = EBattleState.Lose;
        InputMgr.Instance.canInput = false;
        IsWin = false;

        SingletonWindow<BattleWindow>.Get().Close();
        SingletonWindow<BattleChaseWindow>.Get().Close();
        SingletonWindow<BattleQteTipsWindow>.Get().Close();
        SingletonWindow<BattleQteControlWindow>.Get().Close();
        SingletonWindow<BattleSettlementWindow>.Get().Open();

        Enemy._OnVisible(Singleton<GameSetupXmlClass>.instance.select.delayDestroyTime, false);

        ClientRoot.instance.Client.ResetTimeScale();

        ClientRoot.instance.Client.ScaleTime_End(Singleton<GameSetupXmlClass>.instance.combat.End_slow, Singleton<GameSetupXmlClass>.instance.combat.Ts, () =>
            {
                MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
                if (Enemy != null)
                {
                    if (Enemy.CheckCharacterState(CharacterState.QTE))
                        Enemy.ExitMainQTEMode();
                }

                player.SimpleChangeAction(player.OwnActionController.ActiveGroup.LoseAction);
                EndBattle();
            });
    }

    /// <summary>
    /// Stops the camera and tweens, restores normal time, and clears the enemy's skill use counts
    /// before leaving the battle. The next stage depends on the mode and IsWin. In arena mode a win
    /// sets IsShowTips and a loss sets IsShowRevive. Guide mode resets GameMode to None. Story and
    /// race modes hand the result to their own managers, and isGaveUp is passed only to
    /// RaceManager. Any other mode changes no stage here.
    /// </summary>
    public void Restart(bool isGaveUp)
    {
        CameraCon.instance.StopCameraAnimation();
        CameraCon.instance.Stop();
        TweenManager.Instance.Stop();
        Time.timeScale = 1f;
        State = EBattleState.Ending;

        if (Singleton<GameUnitMgr>.instance.Get_Monster != null &&
            Singleton<GameUnitMgr>.instance.Get_Monster.OwnActionController != null)
        {
            Singleton<GameUnitMgr>.instance.Get_Monster.OwnActionController.UseCountDict.Clear();
        }
        Guide.Clear();

        if (IsWin)
        { 
            if(Global.GameMode == EGameMode.ArenaMode)
            {
                Singleton<ChallengeDataManage>.instance.IsShowTips = true;
                Singleton<ChallengeDataManage>.instance.IsWinExit = IsWin;
                Global.ChangeGameStage(GameDef.EGameStage.challenge_stage);
            }
            else if(Global.GameMode == EGameMode.GuideMode)
            {
                Global.GameMode = EGameMode.None;
                Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage);
            }
            else if(Global.GameMode == EGameMode.ChallengeMode)
            {
                Singleton<DuelManager>.instance.FromFlg = true;
                Global.ChangeGameStage(GameDef.EGameStage.arena_back_scene);
            }
            else if (Global.GameMode == EGameMode.StoryMode)
            {
                Singleton<StoryManager>.instance.EndBattle(true);
            }
            else if (Global.GameMode == EGameMode.RaceMode)
            {
                Singleton<RaceManager>.instance.EndFight(true, isGaveUp);
            }
        }
        else
        {
            if (Global.GameMode == EGameMode.ArenaMode)
            { 
                Singleton<ChallengeDataManage>.instance.IsShowRevive = true;
                Singleton<ChallengeDataManage>.instance.IsWinExit = IsWin;
                Global.ChangeGameStage(GameDef.EGameStage.challenge_stage);
            }
            else if (Global.GameMode == EGameMode.GuideMode)
            {
                Global.GameMode = EGameMode.None;
                Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage);
            }
            else if (Global.GameMode == EGameMode.ChallengeMode)
            {
                Singleton<DuelManager>.instance.FromFlg = true;
                Global.ChangeGameStage(GameDef.EGameStage.arena_back_scene);
            }
            else if (Global.GameMode == EGameMode.StoryMode)
            {
                Singleton<StoryManager>.instance.EndBattle(false);
            }
            else if (Global.GameMode == EGameMode.RaceMode)
            {
                Singleton<RaceManager>.instance.EndFight(false, isGaveUp);
            }
        }
    }


    /// <summary>
    /// Sets only the flag. No state, window or stage changes.
    /// </summary>
    public void OnLose()
    {
        IsWin = false;
    }

    public void EndBattle()
    {
        Time.timeScale = 1;
        State = EBattleState.Ending;
    }

    /// <summary>
    /// Looks up a rating entry keyed by the user's exact battle count. The rate window opens only
    /// when such an entry exists and RateTimes is still below 1. The window is opened from the
    /// creation callback once it exists.
    /// </summary>
    public void OpenRateWindow()
    {
        GameSetupXmlClass.RateSystem rated;
        Singleton<GameSetupXmlClass>.instance.rateDict.TryGetValue(Singleton<UserMgr>.instance.CurrentUser.BattleTimes, out rated);
        if(rated!=null && Singleton<UserMgr>.instance.CurrentUser.RateTimes < 1)
        {
            SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.RateWindow, () => {
                SingletonWindow<RateWindow>.Get().Open(rated);
            });
        }
    }

    public void Clear()
    {
        // With Info null, InitBattle returns early until the next StartBattle(info).
        Info = null;
        mEnemy = null;
        mBattleScene.Clear();
        Singleton<GameUnitMgr>.instance.Clear();

        SingletonWindow<BattleWindow>.Get().Destroy();
        SingletonWindow<BattleChaseWindow>.Get().Destroy();
        SingletonWindow<BattleSettlementWindow>.Get().Destroy();
        SingletonWindow<BattleQteControlWindow>.Get().Destroy();
        SingletonWindow<BattleQteTipsWindow>.Get().Destroy();
    }
    #endregion
    #region PrivateMethod

    /// <summary>
    /// The enemy is checked first, so if both HP values reach zero in the same frame the battle
    /// counts as a win.
    /// </summary>
    private void _UpdateGameState()
    {
        MainPlayer player = Singleton<GameUnitMgr>.instance.Get_LocalPlayer();
        if (mEnemy != null && mEnemy.Attribute != null && mEnemy.Attribute.Hp <= 0)
        {
            Win();
        }
        else if (player != null && player.Attribute != null && player.Attribute.Hp <= 0)
        {
            Lose();
        }

        //debug test
        if (Input.GetKeyDown(KeyCode.U))
        {
            // Pressing U zeroes the player's HP. The next OnGame frame then reports it as a loss.
            player.Attribute.Hp = 0;
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            // Pressing Y zeroes the enemy's HP, which the next frame turns into a win.
            mEnemy.Attribute.Hp = 0;
        }
    }
    #endregion
    #region Member
    private BattleInfo mInfo;
    private BattleNormalMgr.EBattleState mState = BattleNormalMgr.EBattleState.None;

    private Monster mEnemy;
    private SceneBase mCurrentScene;
    
    /// <summary>
    /// The live list is exposed through BulletList; RemoveBulletList ignores bullets it does not
    /// hold.
    /// </summary>
    private List<BulletUnit> mLockedBulletList = new List<BulletUnit>();
    /// <summary>
    /// Created once and reused across battles; Clear resets it.
    /// </summary>
    private BattleScene mBattleScene = new BattleScene();

    private bool mInBreakMode = false;

    /// <summary>
    /// These morale fields are read and written by _RecoveryMorale and seeded by StartBattle.
    /// </summary>
    private float mMoraleAward = 0;
    private float mRecoveryMoraleMax = 0;
    private float mRecoveryMoraleDelay = 0;
    private bool mIsRecoveryMorale = false;
    private float mMoraleCharge = 0;
    private bool mIsWin = false;
    
    private BattleScore mScore = new BattleScore();

    private GuideMgr mGuide = new GuideMgr();
    #endregion
}
