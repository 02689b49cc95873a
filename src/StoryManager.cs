/*
 * Runs story mode as a whole: the map's strongholds, the month count, the partner team, buffs,
 * counters and the random story events, all written into the user's saved StoryData.
 * OnSceneWasLoaded attaches scene nodes to strongholds, then calls Load to apply saved data,
 * builds the map player and recalculates progress. DoTurn advances months, pays city income and
 * fires world, map and timed events, while the event-group draw and ProcessEvent create events and
 * hand them to StoryEventManager. Battle hooks change actors on the way in and settle buffs and
 * partners on the way out. Save writes everything back, and Destory calls Save before it returns
 * pooled objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryManager : Singleton<StoryManager>, IManager
{
    /// <summary>
    /// Months are one running count, and Month and Year are derived from it with this divisor.
    /// </summary>
    private const int MONTH_OF_YEAR = 12;
    /// <summary>
    /// Only sets the starting capacity of the stronghold dictionary; the map can hold more entries
    /// than this.
    /// </summary>
    private const int MAX_STRONGHOLD_NUM = 64;
    private const string MAP_ROLE_NAME = "地图角色";

    private ProtoBuf.StoryDataProto _storyData;

    /// <summary>
    /// Total elapsed months. It starts at 1 and is reset to 1 on load when the save holds 0, so
    /// Month and Year are never read from an uninitialised count.
    /// </summary>
    private int _months = 1;
    /// <summary>
    /// Every stronghold on the map, keyed by its table ID. The scene fills it in
    /// _InitStrongholdFromScene and Load adds saved entries, and Destory returns the entries to
    /// ObjectPool before clearing it.
    /// </summary>
    private readonly Dictionary<int, Stronghold> _strongholds = new Dictionary<int, Stronghold>(MAX_STRONGHOLD_NUM);
    /// <summary>
    /// Set only in OnSceneWasLoaded. Until then Update ticks the scene alone and skips the event
    /// manager and the counters.
    /// </summary>
    private bool _inited;

    private Stronghold _stayStronghold;
    private Stronghold _prevStronghold;
    private StoryScene _scene = new StoryScene();
    /// <summary>
    /// Role ID that ResetOnExit reselects as the battle role when story mode is left.
    /// </summary>
    public int CachedRoleID
    {
        get;
        set;
    }
    public uint MainPartnerID { get; set; }

    public StoryCameraRoot CameraRoot { get; set; }
    public StoryMainPlayer LocalPlayer { get; set; }

    /// <summary>
    /// Reads and writes the current user's StoryData directly, so every edit here is part of the
    /// user data that UserMgr.SaveUserData stores.
    /// </summary>
    public ProtoBuf.StoryDataProto StoryData
    {
        get { return UserMgr.instance.CurrentUser.UserData.StoryData; }
        private set { UserMgr.instance.CurrentUser.UserData.StoryData = value; }
    }

    public StoryScene Scene
    {
        get { return _scene; }
        set { _scene = value; }
    }

    public Stronghold StayStronghold
    {
        get { return _stayStronghold; }
        // A change is only recorded when the city actually differs, so setting the same city twice
        // keeps PrevStronghold intact. Each real change re-runs the reachability search and asks
        // the main window to refresh its city-type UI.
        set
        {
            if (_stayStronghold != value)
            {
                PrevStronghold = _stayStronghold;
                _stayStronghold = value;

                ProcessCityMoveable(_stayStronghold);

                if (SingletonWindow<StoryMainWindow>.Get() != null)
                {
                    SingletonWindow<StoryMainWindow>.Get().RefreshCityTypeUI = true;
                }
            }
        }
    }

    public Stronghold PrevStronghold
    {
        get { return _prevStronghold; }
        set { _prevStronghold = value; }
    }
    public int Months
    {
        get { return _months; }
        set { _months = value; }
    }

    public int Month
    {
        // This is Months modulo 12. For example, Months 14 gives Month 2 and Year 1, and Months 12
        // gives Month 0 and Year 1.
        get { return Months - (Months/MONTH_OF_YEAR)*MONTH_OF_YEAR; }
    }

    public int Year
    {
        get { return Months/MONTH_OF_YEAR; }
    }

    public data_StoryMode StoryModeTable
    {
        // The story-mode row is chosen by the total month count, not by Month, so each elapsed
        // month can have its own row. The value is null when the table has no row for it.
        get { return data_StoryModeManager.instance.Find((uint) Months); }
    }

    public Stronghold GetStronghold(int tableId)
    {
        // Returns null for an unknown table ID; the TryGetValue failure leaves hold null.
        Stronghold hold = null;
        _strongholds.TryGetValue(tableId, out hold);

        return hold;
    }

    public void OnSceneWasLoaded()
    {
        // Set first so that Update starts driving StoryEventManager and the counters from the next
        // tick.
        _inited = true;

        if (SingletonWindow<LoadingWindow>.Get() != null)
        {
            SingletonWindow<LoadingWindow>.Get().Destroy();
        }

        // Strongholds must exist before Load, because Load applies saved protos onto them and
        // resolves the stay and previous cities by ID through GetStronghold.
        StrongholdNode[] nodes = GameObject.FindObjectsOfType<StrongholdNode>();
        _InitStrongholdFromScene(nodes);

        Load();
        // Models are built only after Load has applied the saved data to each stronghold.
        _InitAllCityModel();

        // _CreateMainPlayer places the player at StayStronghold, which Load has just set, and then
        // ReCalcProcess may fire progress events.
        _CreateMainPlayer();
        ReCalcProcess();

        SingletonWindow<StoryMainWindow>.Get().Open();
        SingletonWindow<StoryMainWindow>.Get().RefreshBuffUI = true;

        if (StoryEventManager.instance.ActiveEvent != null)
        {
            StoryEventManager.instance.ActiveEvent.OpenEventWindow();
        }

        // On the very first entry, a zero-month turn runs the current month's world and map events
        // without paying income or ageing buffs. The flag is then saved so this happens only once.
        if (!UserMgr.instance.CurrentUser.UserData.TriggerFirstEvent)
        {
            DoTurn(0);

            UserMgr.instance.CurrentUser.UserData.TriggerFirstEvent = true;
            UserMgr.instance.SaveUserData();
        }
    }

    private void _InitAllCityModel()
    {
        var itr = _strongholds.GetEnumerator();
        while (itr.MoveNext())
        {
            itr.Current.Value.InitModel();
        }
    }

    /// <summary>
    /// Nodes that share a TableID all attach to the same Stronghold, because an existing entry is
    /// reused instead of a second one being created.
    /// </summary>
    private void _InitStrongholdFromScene(StrongholdNode[] nodes)
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            StrongholdNode node = nodes[i];
            Stronghold hold = null;
            _strongholds.TryGetValue(node.TableID, out hold);

            if (hold == null)
            {
                hold = ObjectPool.New<Stronghold>();
                _strongholds.Add(node.TableID, hold);
            }

            hold.Attach(node);
        }
    }

    /// <summary>
    /// Depends on StayStronghold and CameraRoot being set, since the new object starts at the stay
    /// city and the RTS camera follows it.
    /// </summary>
    private void _CreateMainPlayer()
    {
        StoryMainPlayer player = ObjectPool.New<StoryMainPlayer>();

        GameObject playerObj = new GameObject(MAP_ROLE_NAME);
        playerObj.transform.position = StayStronghold.transform.position;

        CameraRoot.RtsCamera.Follow(playerObj.transform);

        // The agent component links the scene object back to the pooled player through PlayerRoot,
        // in addition to player.Attach.
        StoryPlayerAgent mpa = playerObj.AddComponent<StoryPlayerAgent>();
        mpa.PlayerRoot = player;

        player.Attach(playerObj);

        player.ChangeRoleID(Global.GlobalSetup.storyModeProtagonistRoleID);

        LocalPlayer = player;
    }

    /// <summary>
    /// The cached battle role and story equipment are restored before the stage changes.
    /// StoryEventManager exits only once the stage change runs its callback.
    /// </summary>
    public void Exit()
    {
        ResetOnExit();
        Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage, true, () =>
                                                                                   {
                                                                                       StoryEventManager
                                                                                           .instance.Exit();
                                                                                   }
            );
    }

    public void ResetOnExit()
    {
        UserMgr.instance.SelectedBattleRole((uint)CachedRoleID, true, true);
        EquipPackage.instance.ResetStoryEquip();
    }

    public void Save()
    {
        // Does nothing when no story data exists, for example after ClearGame has set it to null.
        if (StoryData == null)
        {
            return;
        }

        bool triggeredExit = false;

        if (StoryEventManager.instance.ActiveEvent != null)
        {
            // Success is read before any branch can delete the event or clear ActiveEvent.
            bool is_success = StoryEventManager.instance.ActiveEvent.Success;

            var ev = StoryEventManager.instance.ActiveEvent;
            // Unprocessed events and win/lose events are stored as they are, so Load can restore
            // them as the active event.
            if (ev.Processed == false ||
                ev.StoryTargetType == EStoryTargetType.WinOrLose)
            {
                ProtoBuf.StoryEventDataProto _eventProto = CreatEventDataProto(StoryEventManager.instance.ActiveEvent);
                StoryData.activeStoryEvent = _eventProto;                
            }
            else if (ev.StoryTargetType == EStoryTargetType.Battle)
            {
                // A battle whose reward is still pending is kept. Once the reward is taken the
                // battle is dropped, and a lost battle sets triggeredExit so the save places the
                // player back in the previous city.
                if (ev.GotReward == false)
                {
                    ProtoBuf.StoryEventDataProto _eventProto = CreatEventDataProto(StoryEventManager.instance.ActiveEvent);
                    StoryData.activeStoryEvent = _eventProto;
                }
                else
                {
                    StoryEventManager.instance.DeleteEvent(StoryEventManager.instance.ActiveEvent);
                    StoryEventManager.instance.ActiveEvent = null;
                    StoryData.activeStoryEvent = null;
                    if (is_success == false)
                    {
                        triggeredExit = true;
                    }                 
                }
            }
            else
            {
                // 特殊事件直接删除
                if (ev.GotReward == false)
                {
                    // Other event types have their reward applied here if it is still pending, and
                    // they are removed only once it has been taken. A failure sets triggeredExit
                    // in both cases.
                    ev.ProcessReward();
                }
                else
                {
                    StoryEventManager.instance.DeleteEvent(StoryEventManager.instance.ActiveEvent);
                    StoryEventManager.instance.ActiveEvent = null;
                    StoryData.activeStoryEvent = null;
                }
                if (is_success == false)
                {
                    triggeredExit = true;
                }
            }
        }
        else
        {
            StoryData.activeStoryEvent = null;
        }

        // Progress is recalculated before saving, so any newly reached progress level fires its
        // events first and they are written with the queue.
        ReCalcProcess();

        // The queue is rebuilt from scratch on each save, so it mirrors
        // StoryEventManager.EventQueue exactly and holds no duplicates.
        StoryData.eventList.Clear();
        for (int i = 0; i < StoryEventManager.instance.EventQueue.Count; i++)
        {
            ProtoBuf.StoryEventDataProto _evt = CreatEventDataProto(StoryEventManager.instance.EventQueue[i]);
            StoryData.eventList.Add(_evt);
        }


        // Cleared here and filled again from every stronghold in the loop below.
        StoryData.Strongholds.Clear();
        StoryData.Months = Months;
        if (StoryData.TeamData == null)
        {
            StoryData.TeamData = new ProtoBuf.RoleGroupProto();
        }
        // MainPartnerID is written back here because DelPartner and ChangePartner change only the
        // in-memory value.
        StoryData.TeamData.MainRoleID = MainPartnerID;

        StoryData.StayCity = StayStronghold != null ? StayStronghold.TableId : 0;
        StoryData.PrevStayCity = 0;

        // After a failure the saved stay city becomes the previous city and no previous city is
        // stored. Otherwise the current city is saved along with the previous one when there is
        // one.
        if (triggeredExit)
        {
            if (PrevStronghold != null)
                StoryData.StayCity = PrevStronghold.TableId;
        }
        else
        {
            if (PrevStronghold != null)
                StoryData.PrevStayCity = PrevStronghold.TableId;
        }

        var itr = _strongholds.GetEnumerator();
        while (itr.MoveNext())
        {
            Stronghold hold = itr.Current.Value;
            // Serialized is called before StrongholdData is read, so the proto holds the
            // stronghold's current state.
            hold.Serialized();

            StoryData.Strongholds.Add(hold.StrongholdData);
        }

        UserMgr.instance.CurrentUser.UserData.StoryData = StoryData;

        UserMgr.instance.SaveUserData();
    }

    /// <summary>
    /// Captures an event for saving. A win/lose event stores only its Win flag and the
    /// WinOrLoseEvent marker, and any other event stores its ID, month, processed and success flags
    /// and city.
    /// </summary>
    public ProtoBuf.StoryEventDataProto CreatEventDataProto(StoryEventBase evt)
    {
        ProtoBuf.StoryEventDataProto dataProto = new ProtoBuf.StoryEventDataProto();
        if (evt.StoryTargetType != EStoryTargetType.WinOrLose)
        {
            dataProto.EventId = evt.EventId;
            dataProto.Months = evt.Months;
            dataProto.Processed = evt.Processed;
            dataProto.CityId = evt.CityID;
            dataProto.SetSuccess = evt.SetSuccess;
        }
        else
        {
            dataProto.WinOrLoseEvent = true;
            dataProto.Win = ((StoryWinOrLoseEvent)evt).Win;
        }

        return dataProto;
    }

    /// <summary>
    /// Default state for a new story: month 1, an empty team, and the configured starting city as
    /// the stay city.
    /// </summary>
    public ProtoBuf.StoryDataProto CreateNewData()
    {
        ProtoBuf.StoryDataProto newData = new ProtoBuf.StoryDataProto();

        newData.TeamData = new ProtoBuf.RoleGroupProto();
        newData.Months = 1;
        newData.StayCity = (int) Global.GlobalSetup.storyModeInitCityID;

        return newData;
    }

    public void Load()
    {
        ProtoBuf.StoryDataProto dataProto = UserMgr.instance.CurrentUser.UserData.StoryData;

        if (dataProto == null)
        {
            dataProto = CreateNewData();
        }

        StoryData = dataProto;
        // A month count of 0, such as an unset field, is raised to 1.
        Months = dataProto.Months;
        if (Months == 0)
        {
            Months = 1;
        }

        if (dataProto.TeamData != null)
        {
            MainPartnerID = dataProto.TeamData.MainRoleID;
            // A saved main partner that is no longer in the team is replaced by the first team
            // member, or by 0 when the team is empty. The replacement is also written back to the
            // proto.
            if (MainPartnerID > 0 && !HasPartner((int) MainPartnerID))
            {
                MainPartnerID = dataProto.TeamData.RoleList.Count > 0 ? dataProto.TeamData.RoleList[0] : 0;
                dataProto.TeamData.MainRoleID = MainPartnerID;
            }

            if (MainPartnerID > 0)
            {
                UserMgr.instance.SelectedBattleRole(MainPartnerID,true,true);
            }
        }

        // Saved strongholds are applied by ID, and an ID not found in the scene gets a new pooled
        // stronghold. When the save has none, as for new data, each scene stronghold's default
        // proto is added to the data instead.
        if (dataProto.Strongholds.Count > 0)
        {
            for (int i = 0; i < dataProto.Strongholds.Count; i++)
            {
                ProtoBuf.StrongholdDataProto _data = dataProto.Strongholds[i];
                Stronghold hold = null;
                _strongholds.TryGetValue(_data.StrongholdId, out hold);
                if (hold == null)
                {
                    hold = ObjectPool.New<Stronghold>();
                    _strongholds.Add(_data.StrongholdId, hold);
                }

                hold.InitFromProto(_data);
            }
        }
        else
        {
            var itr = _strongholds.GetEnumerator();
            while (itr.MoveNext())
            {
                Stronghold _sh = itr.Current.Value;
                var newData = _sh.NewDataProto();
                dataProto.Strongholds.Add(newData);
            }
        }

        if (dataProto.eventList.Count > 0)
        {
            for (int i = 0; i < dataProto.eventList.Count; i++)
            {
                ProtoBuf.StoryEventDataProto _data = dataProto.eventList[i];

                AddEvent(_data);
            }
        }

        // The saved active event is restored only when StoryEventManager has none yet. Otherwise
        // the saved copy is dropped, so restoring never overwrites a live event.
        if (dataProto.activeStoryEvent != null && StoryEventManager.instance.ActiveEvent == null)
        {
            if (dataProto.activeStoryEvent.WinOrLoseEvent)
            {
                // A win/lose event is rebuilt from its flag alone and inserted, instead of being
                // looked up in the event table.
                StoryWinOrLoseEvent winOrLose = (StoryWinOrLoseEvent)CreateEvent(EStoryTargetType.WinOrLose);
                winOrLose.Win = dataProto.activeStoryEvent.Win;

                StoryEventManager.instance.Insert(winOrLose);
            }
            else
            {
                AddEvent(dataProto.activeStoryEvent, true);
            }
        }
        else
        {
            dataProto.activeStoryEvent = null;
        }


        // The setter records the old city as previous, so the saved previous city is assigned
        // afterwards to override that.
        StayStronghold = GetStronghold(dataProto.StayCity);
        PrevStronghold = GetStronghold(dataProto.PrevStayCity);
    }

    #region IManager

    /// <summary>
    /// Resets _inited so Update will not tick events before the scene has loaded. It also switches
    /// the camera stage, hides the main camera and starts StoryEventManager before the story scene
    /// is switched in.
    /// </summary>
    public void Initialize()
    {
        _inited = false;

        CameraCon.instance.Stage = CameraCon.EStage.story;

        if (ClientRoot.instance.mainCamera)
        {
            ClientRoot.instance.mainCamera.gameObject.SetActive(false);
        }

        StoryEventManager.instance.Initialize();
        Scene.Switch(101, null);
    }

    /// <summary>
    /// The scene always updates, even while loading. Events and counter cleanup wait for
    /// OnSceneWasLoaded.
    /// </summary>
    public void Update(float deltaTime)
    {
        Scene.OnUpdate(deltaTime);
        if (!_inited)
        {
            return;
        }

        StoryEventManager.instance.Update(deltaTime);
        UpdateCounters();
    }

    public void Destory()
    {
        // Saving has to come first, because Save serializes the strongholds that are returned to
        // the pool further down.
        Save();

        if (CameraRoot)
            CameraRoot.gameObject.SetActive(false);

        if (SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().Destroy();
        }

        if (SingletonWindow<StoryEventWindow>.Get() != null)
        {
            SingletonWindow<StoryEventWindow>.Get().Destroy();
        }

        if (SingletonWindow<MainPackageWindow>.Get() != null)
        {
            SingletonWindow<MainPackageWindow>.Get().Destroy();
        }

        if (SingletonWindow<ShopWindow>.Get() != null)
        {
            SingletonWindow<ShopWindow>.Get().Destroy();

        }

        if (SingletonWindow<StoryOverWindow>.Get() != null)
        {
            SingletonWindow<StoryOverWindow>.Get().Destroy();            
        }

        CameraCon.instance.Stage = CameraCon.EStage.none;

        ClientRoot.instance.mainCamera.gameObject.SetActive(true);

        StoryEventManager.instance.Destory();


        // The player and every stronghold go back to ObjectPool, and the dictionary is emptied so
        // the next entry rebuilds them from the scene.
        ObjectPool.Delete(LocalPlayer);
        LocalPlayer = null;

        var itr = _strongholds.GetEnumerator();
        while (itr.MoveNext())
        {
            ObjectPool.Delete(itr.Current.Value);
        }
        _strongholds.Clear();
        Scene.Clear();

        Months = 1;
        _inited = false;
        // This goes through the setter, so PrevStronghold receives the old city;
        // ProcessCityMoveable returns at once for null.
        StayStronghold = null;

        CameraRoot = null;
    }

    #endregion

    /// <summary>
    /// Adds an equipment wake entry unless one with the same Id and the same Index string is
    /// already stored. Duplicate calls therefore leave a single entry.
    /// </summary>
    public void AddWakeEquipId(int wakeId, string index)
    {
        for (int i = 0; i < StoryData.EquipWakeIds.Count; i++)
        {
            var itm = StoryData.EquipWakeIds[i];
            if (itm.Id == wakeId && itm.Index.Equals(index))
                return;
        }
        StoryData.EquipWakeIds.Add(new ProtoBuf.StoryEquipWakeDataProto() {Id = wakeId, Index = index});
    }

    /// <summary>
    /// Clears all story progress on the user: the story data, gold, troops and the first-time
    /// flags. Story equipment is cleared and the event manager exits, so the next entry starts from
    /// CreateNewData.
    /// </summary>
    public void ClearGame()
    {
        UserMgr.instance.CurrentUser.UserData.FirstTimeEnterStory = true;
        UserMgr.instance.CurrentUser.UserData.TriggerFirstEvent = false;
        UserMgr.instance.CurrentUser.UserData.StoryData = null;
        UserMgr.instance.CurrentUser.UserData.StoryGold = 0;
        UserMgr.instance.CurrentUser.UserData.StoryTroops = 0;
        StoryEventManager.instance.Exit();

        EquipPackage.instance.ClearStoryEquip();
    }

    #region Battle

    /// <summary>
    /// Prepares an allied actor: its stored story attributes are parsed in, current weapon and
    /// cloak attributes and equipment buffs are added, then every per-battle buff and every
    /// month-limited buff is applied.
    /// </summary>
    public void UsePlayerSpecialEvent(GameActor target)
    {
        if (target == null)
        {
            return;
        }

        ProtoBuf.RoleProto roleProto = GetActiveRoleProto(target.TableID);
        target.Attribute.ParseInStoryMode(roleProto);

        EquipPackage.instance.AddDefulEquipmentAttribute(target, EquipPackage.instance.CurWeaponEquip);
        EquipPackage.instance.AddDefulEquipmentAttribute(target, EquipPackage.instance.CurCloakEquip);
        EquipPackage.instance.AddEquipBuffAttribute(target);

        for (int i = 0; i < StoryData.SelfBuffList.Count; i++)
        {
            ProtoBuf.StoryBuffDataProto buff = StoryData.SelfBuffList[i];
            target.AddBuff(buff.BuffId);
        }
        for (int i = 0; i < StoryData.TimelinessBuff.Count; i++)
        {
            ProtoBuf.StoryBuffDataProto buff = StoryData.TimelinessBuff[i];
            target.AddBuff(buff.BuffId);
        }    
    }

    /// <summary>
    /// One queued attribute change for enemies. Value is a flat amount for add and a ratio in
    /// ten-thousandths for any other change type.
    /// </summary>
    public struct EnemyAttrEffectData
    {
        public GameDef.EAttrType Index;
        public EStoryChangeType CType;
        public int Value;
    }

    /// <summary>
    /// Filled by AddEnemyAttribute and read by UseEnemySpecialEvent. ProcessEndBattle clears it, so
    /// each queued effect lasts one battle.
    /// </summary>
    private readonly List<EnemyAttrEffectData> _battleEnemyAttrEffectList = new List<EnemyAttrEffectData>(8);

    public void UseEnemySpecialEvent(GameActor target)
    {
        if (target == null)
        {
            return;
        }

        for (int i = 0; i < _battleEnemyAttrEffectList.Count; i++)
        {
            EnemyAttrEffectData atdata = _battleEnemyAttrEffectList[i];
            // For the ratio form, Value 2000 becomes 0.2, and an attribute of 50 is set to 50 + 50
            // × 0.2 = 60.
            float addVal = atdata.CType == EStoryChangeType.add
                                ? atdata.Value
                                : atdata.Value*0.0001f;

            if (atdata.CType == EStoryChangeType.add)
            {
                // The add type adds Value to the attribute.
                target.Attribute.AddAttribute(atdata.Index, addVal);
            }
            else
            {
                float oldVal = target.Attribute.GetAttribute(atdata.Index);
                target.Attribute.SetAttribute(atdata.Index, oldVal + oldVal*addVal);
            }
        }

        // Enemy buffs stay in the list after use. Their counts are reduced per battle in
        // ProcessEndBattle.
        for (int i = 0; i < StoryData.EnemyBuffList.Count; i++)
        {
            ProtoBuf.StoryBuffDataProto buff = StoryData.EnemyBuffList[i];
            target.AddBuff(buff.BuffId);
        }    
    }

    /// <summary>
    /// For every role in the story team, its wake equipment is moved into the main package and
    /// added to the user as bag equipment. The role is then removed from the user's unlocked roles,
    /// and equipment that is not a wake item is skipped.
    /// </summary>
    public void ResetEquipFromRole()
    {
        for (int j = 0; j < StoryManager.instance.StoryData.roleAttrList.Count; j++)
        {
            var roleproto = UserMgr.instance.GetUnLockRole(StoryData.roleAttrList[j].roleID);
            for (int i = 0; i < roleproto.curEquipList.Count; i++)
            {
                ProtoBuf.EquipProto equip = roleproto.curEquipList[i].equip;
                if (equip.IsWake == false)
                    continue;

                equip.WayType = 0;//背包装备
                Equipment newEquip = EquipPackage.instance.NewEquip(equip);
                MainPackage.instance.AddItems(newEquip);
                UserMgr.instance.CurrentUser.AddEquip(equip);
            }

            UserMgr.instance.RemoveRole(StoryData.roleAttrList[j].roleID, false);
        }
        
    }

    /// <summary>
    /// Records the scene and the monster in the global selection and switches to battle. It stops
    /// with an error, leaving the stage unchanged, when the monster ID has no table row.
    /// </summary>
    public void EnterBattle(int sceneId, int monsterId)
    {
        Global.SelectedInfo.SelectedSceneID = sceneId;
        Global.SelectedInfo.EnemyCharacterID = monsterId;

        data_Monster _monsterData = data_MonsterManager.instance.Find((uint) Global.SelectedInfo.EnemyCharacterID);
        if (_monsterData == null)
        {
            Logger.instance.Error("找不到怪物 : {0}!\n", monsterId);
            return;
        }

        // The enemy's AI tree name comes from the monster's table row.
        Global.SelectedInfo.EnemyAITreeName = _monsterData.aI;

        Global.ChangeGameStage(GameDef.EGameStage.battle_stage, true, null);
    }

    /// <summary>
    /// The battle result is settled and saved before returning to the story stage, so the story
    /// scene reloads with the updated data.
    /// </summary>
    public void EndBattle(bool win)
    {
        ProcessEndBattle(win);
        UserMgr.instance.SaveUserData();
        Global.ChangeGameStage(GameDef.EGameStage.story_stage, true, null);
    }

    /// <summary>
    /// Abandons a battle as a loss, and clears the active event and both cities. The saved stay
    /// city reverts to the previous one, so the next load places the player back where they came
    /// from.
    /// </summary>
    public void ExitBattle()
    {
        ProcessEndBattle(false);
        StoryEventManager.instance.ActiveEvent = null;   // reset the active event.
        PrevStronghold = StayStronghold = null;    // reset the location
        StoryData.StayCity = StoryData.PrevStayCity;
        StoryData.PrevStayCity = 0;

        StoryData.activeStoryEvent = null;

        UserMgr.instance.CurrentUser.UserData.StoryData = StoryData;
        UserMgr.instance.SaveUserData();
    }

    /// <summary>
    /// Needs an active event, because its Success and SetSuccess flags are set unconditionally.
    /// </summary>
    public void ProcessEndBattle(bool win)
    {
        StoryEventManager.instance.ActiveEvent.Success = win;
        StoryEventManager.instance.ActiveEvent.SetSuccess = true;
        // A win writes the battle player's attributes back to story data. A loss removes the main
        // partner from the team.
        if (win)
        {
            MainPlayer player = GameUnitMgr.instance.Get_LocalPlayer();
            if (player != null)
            {
                player.Attribute.SaveInStoryMode();
            }
        }
        else
        {
            DelPartner((int)MainPartnerID);
        }

        var data = StoryData;
        // Each finished battle uses up one charge of every self and enemy buff. A buff at 0 is
        // removed, and the index steps back so the element that shifted into its slot is not
        // skipped.
        for (int i = 0; i < data.SelfBuffList.Count; i++)
        {
            data.SelfBuffList[i].Count--;
            if (data.SelfBuffList[i].Count <= 0)
            {
                data.SelfBuffList.RemoveAt(i);
                --i;
            }
        }
        for (int i = 0; i < data.EnemyBuffList.Count; i++)
        {
            data.EnemyBuffList[i].Count--;
            if (data.EnemyBuffList[i].Count <= 0)
            {
                data.EnemyBuffList.RemoveAt(i);
                --i;
            }
        }
        _battleEnemyAttrEffectList.Clear();
    }

    #endregion

    #region EventAction

    // textId 剧情文本数据
    public void AddRoleTimeBuff(int buffId, int months, data_StoryEventString textConf)
    {
        // Count holds months here. DoTurn subtracts the months that pass and drops the buff once
        // it reaches 0.
        ProtoBuf.StoryBuffDataProto _data = new ProtoBuf.StoryBuffDataProto();
        _data.BuffId = buffId;
        _data.Count = months;
        StoryData.TimelinessBuff.Add(_data);

        if (SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshBuffUI = true;
        }

        if (textConf != null)
        {
            // The text fills the buff's name into slot 0 and the month count into slot 1.
            string textText = Utility.GetWordString(textConf.textIndex);

            string _buffName = BuffBaseManager.instance.Find((uint)buffId).name;
            textText = string.Format(textText, _buffName, months);

            if (SingletonWindow<StoryEventWindow>.Get() != null)
            {
                SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                      StoryEventWindow.RewardUIData.Type.Normal);
            }
        }
    }

    /// <summary>
    /// Count holds battles for these lists. ProcessEndBattle reduces it once per battle, and enemy
    /// buffs go to the enemy list that UseEnemySpecialEvent applies.
    /// </summary>
    public void AddRoleBuff(int buffId, int count, bool enemy, data_StoryEventString textConf)
    {
        ProtoBuf.StoryBuffDataProto _data = new ProtoBuf.StoryBuffDataProto();
        _data.BuffId = buffId;
        _data.Count = count;

        if (!enemy)
        {
            StoryData.SelfBuffList.Add(_data);
        }
        else
        {
            StoryData.EnemyBuffList.Add(_data);
        }

        if (textConf != null)
        {
            string textText = Utility.GetWordString(textConf.textIndex);

            BuffBase buffTable = BuffBaseManager.instance.Find((uint) buffId);

            // Unlike AddRoleTimeBuff, the name shown here comes from the word table entry at the
            // buff's buffId.
            string _buffName = Utility.GetWordString(buffTable.buffId);
            textText = string.Format(textText, _buffName, count);

            if (SingletonWindow<StoryEventWindow>.Get() != null)
            {
                SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                      StoryEventWindow.RewardUIData.Type.Normal);
            }
        }
    }

    /// <summary>
    /// Appends candidate cities for an event to outList without clearing it. None and Active add
    /// nothing, Stay adds the current city and SelectID adds the city whose ID is passed in
    /// maxCount.
    /// </summary>
    public void GetEventStronghold(EChangeCityType ctype, int maxCount, int scale, ref List<Stronghold> outList)
    {
        if (ctype == EChangeCityType.None || ctype == EChangeCityType.Active)
        {
            return;
        }

        if (ctype == EChangeCityType.RandomClearup || ctype == EChangeCityType.RandomUnClearup)
        {
            List<Stronghold> randomList = GD.ResouceSystem.ListPool<Stronghold>.Get();
            var itr = _strongholds.GetEnumerator();
            while (itr.MoveNext())
            {
                Stronghold hold = itr.Current.Value;
                // A scale of 0 or below accepts any city. A city without data counts as scale 0.
                int _s = hold.StrongholdData != null ? hold.StrongholdData.CityScale : 0;
                if (scale > 0 && _s != scale)
                    continue;

                var table = hold.CityParamTable;
                if (table == null)
                {
                    continue;
                }

                // Cities with no random weight never take part in the draw.
                if (table.radomValue <= 0)
                {
                    // 不参与随机
                    continue;
                }

                if (ctype == EChangeCityType.RandomClearup)
                {
                    if (hold.Clearup)
                    {
                        randomList.Add(hold);
                    }
                }
                else
                {
                    if (!hold.Clearup)
                    {
                        randomList.Add(hold);
                    }
                }
            }
            // Turns each candidate's weight into a running total stored on the stronghold. Weights
            // 3, 5 and 2 give totals 3, 8 and 10.
            int totalWeight = 0;
            for(int i = 0; i<randomList.Count; i++)
            {
                var hold = randomList[i];
                var table = hold.CityParamTable;
                if (table == null)
                {
                    continue;
                }

                totalWeight += table.radomValue;
                hold.Weight = totalWeight;
            }

            // The draw falls in 0 to total minus 1. With those totals, 0–2 keeps the first city,
            // 3–7 picks the second and 8–9 the third, because a city is chosen when the draw is at
            // least its predecessor's total and below its own.
            int value = UnityEngine.Random.Range(0, totalWeight);
            Logger.instance.Log("随机权重 {0} \n",value);
            Stronghold rndHold = null;
            if (randomList.Count > 0)
            {
                rndHold = randomList[0];
                if (randomList.Count > 1)
                {
                    for (int i = 1; i < randomList.Count; i++)
                    {
                        var cu = randomList[i - 1];
                        var nxt = randomList[i];

                        if (value >= cu.Weight && value < nxt.Weight)
                        {
                            rndHold = nxt;
                            break;
                        }
                    }
                }
            }

            // At most one city is added, and none when no candidate passed the filters.
            if (rndHold != null)
            {
                outList.Add(rndHold);
            }

            GD.ResouceSystem.ListPool<Stronghold>.Release(randomList);
        }
        else if (ctype == EChangeCityType.Stay)
        {
            outList.Add(StayStronghold);
        }
        else if (ctype == EChangeCityType.SelectID)
        {
            Stronghold hold = GetStronghold(maxCount);
            if (hold == null)
            {
                Logger.instance.Error("错误的城池ID {0}\n",maxCount);
                return;
            }

            outList.Add(hold);
        }
    }

    /// <summary>
    /// Applies one attribute change either to every city (None), to the given city (Active), or to
    /// cities chosen through GetEventStronghold. For the chosen cities, randomVal acts as the city
    /// ID for SelectID and no scale filter is applied. Each affected city can add its own reward
    /// line.
    /// </summary>
    public void ChangeCityAttribute(EChangeCityType ctype, EChangeCityAttrType attrType, int val, int randomVal, data_StoryEventString textConf, Stronghold city)
    {
        Logger.instance.Log("城市属性改变 : {0} {1}",ctype,attrType);

        if (ctype == EChangeCityType.None)
        {
            var itr = _strongholds.GetEnumerator();
            while (itr.MoveNext())
            {
                Stronghold hold = itr.Current.Value;
                _ChangeCityAttribute(hold, attrType, val);
            }

            if (textConf != null)
            {
                string textText = Utility.GetWordString(textConf.textIndex);
                // City-type and camp changes use texts without a value slot, so only the other
                // attributes format val in.
                if (attrType != EChangeCityAttrType.CityType && attrType != EChangeCityAttrType.Camp)
                {
                    textText = string.Format(textText, val);
                }

                if (SingletonWindow<StoryEventWindow>.Get() != null)
                {
                    SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic, StoryEventWindow.RewardUIData.Type.Normal);
                }
            }
        }
        else if (ctype == EChangeCityType.Active)
        {
            _ChangeCityAttribute(city, attrType, val);

            if (textConf != null)
            {
                string textText = Utility.GetWordString(textConf.textIndex);
                // Flourish texts take the city name and the value, and the other attributes take
                // the name only.
                if (attrType == EChangeCityAttrType.CommerceFlourish ||
                    attrType == EChangeCityAttrType.FarmFlourish ||
                    attrType == EChangeCityAttrType.MilitaryFlourish)
                {
                    textText = string.Format(textText, Utility.GetWordString(city.CityTable.nameIndex), val);
                }
                else
                {
                    textText = string.Format(textText, Utility.GetWordString(city.CityTable.nameIndex));
                }

                if (SingletonWindow<StoryEventWindow>.Get() != null)
                {
                    SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                          StoryEventWindow.RewardUIData.Type.Normal);
                }
            }
        }
        else if (ctype == EChangeCityType.RandomClearup || ctype == EChangeCityType.RandomUnClearup || ctype == EChangeCityType.Stay || ctype == EChangeCityType.SelectID)
        {
            List<Stronghold> randomList = GD.ResouceSystem.ListPool<Stronghold>.Get();

            GetEventStronghold(ctype, randomVal, 0, ref randomList);

            for (int j = 0; j < randomList.Count; j++)
            {
                Stronghold hold = randomList[j];
                _ChangeCityAttribute(hold, attrType, val);

                if (textConf != null)
                {
                    string textText = Utility.GetWordString(textConf.textIndex);
                    if (attrType == EChangeCityAttrType.CommerceFlourish ||
                        attrType == EChangeCityAttrType.FarmFlourish ||
                        attrType == EChangeCityAttrType.MilitaryFlourish)
                    {
                        textText = string.Format(textText, Utility.GetWordString(hold.CityTable.nameIndex), val);
                    }
                    else
                    {
                        textText = string.Format(textText, Utility.GetWordString(hold.CityTable.nameIndex));
                    }

                    if (SingletonWindow<StoryEventWindow>.Get() != null)
                    {
                        SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                              StoryEventWindow.RewardUIData.Type.Normal);
                    }
                }
            }

            GD.ResouceSystem.ListPool<Stronghold>.Release(randomList);
        }
    }

    /// <summary>
    /// A null city is ignored. Flourish values are overwritten with val rather than added to, while
    /// type, scale and camp go through the stronghold's own change methods.
    /// </summary>
    void _ChangeCityAttribute(Stronghold hold, EChangeCityAttrType attrType, int val)
    {
        if (hold == null)
        {
            return;
        }

        switch (attrType)
        {
            case EChangeCityAttrType.CityType:
                hold.ChangeType((ProtoBuf.EStrongholdType)val);
                break;
            case EChangeCityAttrType.CityScale:
                hold.ChangeScale(val);
                break;
            case EChangeCityAttrType.FarmFlourish:
                hold.StrongholdData.FarmFlourish = val;
                break;
            case EChangeCityAttrType.CommerceFlourish:
                hold.StrongholdData.CommerceFlourish = val;
                break;
            case EChangeCityAttrType.MilitaryFlourish:
                hold.StrongholdData.MilitaryFlourish = val;
                break;
            case EChangeCityAttrType.Camp:
                hold.ChangeCamp((ProtoBuf.EStrongholdCamp)val);
                break;
            default:
                Logger.instance.Error("错误的城邦属性 : {0}!\n", attrType);
                break;
        }
    }
    /// <summary>
    /// Changes story gold or troops by a flat amount (add) or by a ratio in ten-thousandths. It
    /// returns false when the result fell below zero and was clamped to 0. Both stocks are then
    /// capped at their configured maxima, whichever asset changed.
    /// </summary>
    public bool ChangeGlobalAsset(EStoryAssetType assetType, EStoryChangeType changeType, float addVal, data_StoryEventString textConf)
    {
        float val = changeType == EStoryChangeType.add
                                    ? addVal
                                    : addVal/10000.0f;
        bool success = true;
        if (assetType == EStoryAssetType.gold)
        {
            if (changeType == EStoryChangeType.add)
            {
                UserMgr.instance.CurrentUser.UserData.StoryGold += (int)val;
            }
            else
            {
                // For the ratio form, addVal -2500 gives val -0.25, and gold 200 becomes 200 + 200
                // × -0.25 = 150.
                float oldGold = UserMgr.instance.CurrentUser.UserData.StoryGold;
                UserMgr.instance.CurrentUser.UserData.StoryGold = (int)(oldGold + oldGold*val);
            }

            if (UserMgr.instance.CurrentUser.UserData.StoryGold < 0)
            {
                UserMgr.instance.CurrentUser.UserData.StoryGold = 0;
                success = false;
            }
        }
        else if (assetType == EStoryAssetType.solider)
        {
            if (changeType == EStoryChangeType.add)
            {
                UserMgr.instance.CurrentUser.UserData.StoryTroops += (int)val;
            }
            else
            {
                float oldTroops = UserMgr.instance.CurrentUser.UserData.StoryTroops;
                UserMgr.instance.CurrentUser.UserData.StoryTroops = (int) (oldTroops + oldTroops*val);
            }

            if (UserMgr.instance.CurrentUser.UserData.StoryTroops < 0)
            {
                UserMgr.instance.CurrentUser.UserData.StoryTroops = 0;
                success = false;
            }
        }


        if (UserMgr.instance.CurrentUser.UserData.StoryGold > Global.GlobalSetup.maxStoryGold)
        {
            UserMgr.instance.CurrentUser.UserData.StoryGold = (int) Global.GlobalSetup.maxStoryGold;
        }

        if (UserMgr.instance.CurrentUser.UserData.StoryTroops > Global.GlobalSetup.maxStoryForce)
        {
            UserMgr.instance.CurrentUser.UserData.StoryTroops = (int) Global.GlobalSetup.maxStoryForce;
        }

        if (textConf != null)
        {
            string addText = string.Empty;
            if (changeType == EStoryChangeType.add)
            {
                addText = ((int)addVal).ToString();
            }
            else
            {
                // Ratios are shown as whole percent: -2500 ten-thousandths is shown as -25.
                addText = ((int) (addVal/100.0f)).ToString();
            }

            string textText = Utility.GetWordString(textConf.textIndex);
            Logger.instance.Log(textText + "\n");
            string addRewardText = string.Format(textText, addText);

            if (SingletonWindow<StoryEventWindow>.Get() != null)
            {
                SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD,
                                                                      addRewardText,
                                                                      textConf.textPic,
                                                                      StoryEventWindow.RewardUIData.Type.Normal);
            }
        }

        return success;
    }

    /// <summary>
    /// Picks one role at random from the reward's list, counting only roles not already in the
    /// team. It returns false with addid 0 when none qualify. addid keeps the picked ID even if the
    /// role has no table row or the team is full.
    /// </summary>
    public bool AddPartner(data_StoryEvent.RewardPunishData reward, data_StoryEventString textConf, out int addid)
    {
        List<int> roleids = GD.ResouceSystem.ListPool<int>.Get();

        for (int i = 0; i < reward.paramLs.list.Count; i++)
        {
            int roleId = reward.paramLs.list[i];
            if (!HasPartner(roleId))
            {
                roleids.Add(roleId);
            }
        }

        if (roleids.Count == 0)
        {
            addid = 0;
            GD.ResouceSystem.ListPool<int>.Release(roleids);
            return false;
        }

        // Each remaining role is equally likely, since the int Range is exclusive of its upper
        // bound.
        int rndIdx = UnityEngine.Random.Range(0, roleids.Count);
        addid = roleids[rndIdx];

        bool success = false;
        data_RoleBase roleBase = data_RoleBaseManager.instance.Find((uint)addid);
        if (roleBase == null)
        {
            Logger.instance.Error("错误的伙伴id : {0}!\n", addid);
        }
        else
        {
            success = AddPartner(addid);
            if (textConf != null && success)
            {
                string partnerName = Utility.GetWordString(data_RoleBaseManager.instance.Find((uint)addid).nameIndex);
                string textText = string.Format(Utility.GetWordString(textConf.textIndex), partnerName);

                if (SingletonWindow<StoryEventWindow>.Get() != null)
                {
                    SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                          StoryEventWindow.RewardUIData.Type.Role,
                                                                          (uint) addid);
                }
            }
        }

        GD.ResouceSystem.ListPool<int>.Release(roleids);
        return success;
    }

    /// <summary>
    /// Returns 0 for an index outside the team list.
    /// </summary>
    public uint GetPartnerIdByIndex(int idx)
    {
        if (idx < 0 || idx >= StoryData.TeamData.RoleList.Count)
        {
            return 0;
        }

        return StoryData.TeamData.RoleList[idx];
    }

    public bool DelPartnerByIndex(int idx, data_StoryEventString textConf)
    {
        // An invalid index yields role 0, which DelPartner rejects unless the team holds role 0.
        uint roleid = GetPartnerIdByIndex(idx);

        if (DelPartner((int) roleid))
        {
            if (SingletonWindow<StoryMainWindow>.Get() != null)
            {
                SingletonWindow<StoryMainWindow>.Get().RefreshRoleInfo();
            }

            if (textConf != null)
            {
                string textText = Utility.GetWordString(textConf.textIndex);
                string partnerName = Utility.GetWordString(data_RoleBaseManager.instance.Find(roleid).nameIndex);
                textText = string.Format(textText, partnerName);

                if (SingletonWindow<StoryEventWindow>.Get() != null)
                {
                    SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                          StoryEventWindow.RewardUIData.Type.Normal);
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the role from the team, from the story attribute list and from the user's roles. A
    /// removed main partner is replaced by the first remaining member, or by 0.
    /// </summary>
    public bool DelPartner(int roleID)
    {
        if (!HasPartner(roleID))
        {
            return false;
        }

        StoryData.TeamData.RoleList.Remove((uint)roleID);
        for (int i = 0; i < StoryData.roleAttrList.Count; i++)
        {
            ProtoBuf.RoleProto role = StoryData.roleAttrList[i];
            if (role.roleID == roleID)
            {
                StoryData.roleAttrList.RemoveAt(i);
                UserMgr.instance.RemoveRole(role.roleID, true);
                break;
            }
        }

        if (MainPartnerID == roleID)
        {
            MainPartnerID = StoryData.TeamData.RoleList.Count > 0 ? StoryData.TeamData.RoleList[0] : 0;
        }

        return true;
    }

    /// <summary>
    /// Refuses roles already in the team and refuses once the team is at the configured maximum
    /// size.
    /// </summary>
    public bool AddPartner(int roleID)
    {
        if (HasPartner(roleID))
        {
            return false;
        }

        if (StoryData.TeamData.RoleList.Count >= Global.GlobalSetup.storyModeMaxTeammate)
        {
            return false;
        }

        StoryData.TeamData.RoleList.Add((uint)roleID);

        // The story keeps its own copy of the role, made by serialising it through protobuf, so
        // attribute changes in story mode go to that copy instead of the proto UserMgr returned.
        ProtoBuf.RoleProto oldProto = UserMgr.instance.AddRole((uint)roleID);
        ProtoBuf.RoleProto roleProto = (ProtoBuf.RoleProto)Utility.ProtobufSerializer.DeepClone(oldProto);
        roleProto.AttrArray[12] = roleProto.AttrArray[1];

        StoryData.roleAttrList.Add(roleProto);

        // The first partner to join becomes the main partner, and the main partner is reselected
        // as the battle role after every addition.
        if (StoryData.TeamData.RoleList.Count == 1)
        {
            StoryData.TeamData.MainRoleID = MainPartnerID = (uint)roleID;
        }
        UserMgr.instance.SelectedBattleRole(MainPartnerID, true, true);

        if (SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshRoleInfo();
        }

        return true;
    }

    /// <summary>
    /// Active changes only the main partner's story attributes, and None changes those of every
    /// team role. Other target types do nothing, and a missing main partner logs an error.
    /// </summary>
    public void ChangeRoleAttribute(int attrIdx, EStoryChangeType changeType, int value, EChangeCityType ttType, data_StoryEventString textConf)
    {
        if (ttType == EChangeCityType.Active)
        {
            float addVal2 = 0.0f;
            ProtoBuf.RoleProto role = GetActiveRoleProto((int)MainPartnerID);
            if (role == null)
            {
                Logger.instance.Error("找不到角色 {0} !\n",MainPartnerID);
                return;
            }
            addVal2 = ChangeRoleAttribute(role, attrIdx, changeType, value);

            if (textConf != null)
            {
                string textText = Utility.GetWordString(textConf.textIndex);
                // Added amounts are shown floored, and ratios as whole percent, for example 0.15
                // shows as 15.
                string addText2 = changeType == EStoryChangeType.add 
                                  ? Mathf.FloorToInt(addVal2).ToString()
                                  : Mathf.FloorToInt(addVal2*100.0f).ToString();

                string roleName = Utility.GetWordString(data_RoleBaseManager.instance.Find(MainPartnerID).nameIndex);
                textText = string.Format(textText, roleName, Utility.GetAttributeStr((GameDef.EAttrType)attrIdx), addText2);

                if (SingletonWindow<StoryEventWindow>.Get() != null)
                {
                    SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                          StoryEventWindow.RewardUIData.Type.Normal);
                }
            }
        }
        else if (ttType == EChangeCityType.None)
        {
            float addVal = 0.0f;
            // Every role receives the same change. The returned value depends only on changeType
            // and value, so the text shows one number, and 0 when the team is empty.
            for (int i = 0; i < StoryData.roleAttrList.Count; i++)
            {
                addVal = ChangeRoleAttribute(StoryData.roleAttrList[i], attrIdx, changeType, value);
            }

            if (textConf != null)
            {
                string textText = Utility.GetWordString(textConf.textIndex);
                string addText = changeType == EStoryChangeType.add
                                 ? Mathf.FloorToInt(addVal).ToString()
                                 : Mathf.FloorToInt(addVal*100.0f).ToString();

                textText = string.Format(textText, Utility.GetAttributeStr((GameDef.EAttrType)attrIdx), addText);

                if (SingletonWindow<StoryEventWindow>.Get() != null)
                {
                    SingletonWindow<StoryEventWindow>.Get().AddRewardData(textConf.iD, textText, textConf.textPic,
                                                                          StoryEventWindow.RewardUIData.Type.Normal);
                }
            }
        }
    }

    /// <summary>
    /// Finds a team role's story copy by ID, or returns null when the role is not in the story
    /// attribute list.
    /// </summary>
    public ProtoBuf.RoleProto GetActiveRoleProto(int roleid)
    {
        for (int i = 0; i < StoryData.roleAttrList.Count; i++)
        {
            ProtoBuf.RoleProto proto = StoryData.roleAttrList[i];
            if (proto.roleID == roleid)
            {
                return proto;
            }
        }

        return null;
    }

    /// <summary>
    /// Queues the change for the next UseEnemySpecialEvent; it is not applied to anything here.
    /// </summary>
    public void AddEnemyAttribute(int attridx, EStoryChangeType changeType, int addVal)
    {
        EnemyAttrEffectData atdata = new EnemyAttrEffectData();
        atdata.Index = (GameDef.EAttrType)attridx;
        atdata.CType = changeType;
        atdata.Value = addVal;

        _battleEnemyAttrEffectList.Add(atdata);
    }

    /// <summary>
    /// Changes one attribute by a flat amount or by a ratio in ten-thousandths and floors the
    /// result at 0. The value returned is the amount used, which is the ratio for the ratio form.
    /// For example, 80 with -1500 becomes 80 + 80 × -0.15 = 68.
    /// </summary>
    float ChangeRoleAttribute(ProtoBuf.RoleProto rp, int attrIdx, EStoryChangeType changeType, int addVal)
    {
        float val = changeType == EStoryChangeType.add
                                    ? addVal
                                    : addVal / 10000.0f;

        if (changeType == EStoryChangeType.add)
        {
            rp.AttrArray[attrIdx] += addVal;
        }
        else
        {
            float oldVal = rp.AttrArray[attrIdx];
            rp.AttrArray[attrIdx] = oldVal + oldVal*val;
        }

        if (rp.AttrArray[attrIdx] < 0)
        {
            rp.AttrArray[attrIdx] = 0;
        }

        return val;
    }

    #endregion

    #region 城池

    // Clearup
    public void ReCalcProcess()
    {
        // Progress is the sum of the table progress of every cleared city.
        int progress = 0;
        var itr = _strongholds.GetEnumerator();
        while (itr.MoveNext())
        {
            Stronghold hold = itr.Current.Value;
            if (hold.Clearup)
            {
                progress += hold.CityTable.progress;
            }
        }
        StoryData.Progress = progress;

        if (SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshProcess();
        }

        // The maximum is stored as a floored percentage of the configured total. Progress 30 out
        // of 120 gives 25.
        int newMaxProgress = Mathf.FloorToInt(((float)progress / (float)Global.GlobalSetup.storyModeMaxProgress) * 100);
        // Progress events fire only when the percentage rises above the stored maximum, so losing
        // cities and clearing them again never replays a level.
        if (StoryData.MaxProgress < newMaxProgress)
        {
            int oldMax = StoryData.MaxProgress;
            StoryData.MaxProgress = newMaxProgress;

            // Walks every percentage level above the stored maximum (from 0 when none is stored)
            // up to and including the new one, and inserts each level's event groups. Example:
            // stored 10 and new 25 visit levels 11 through 25.
            for (oldMax = oldMax > 0 ? oldMax + 1 : 0; oldMax <= newMaxProgress; oldMax++)
            {
                data_StoryProgress table = data_StoryProgressManager.instance.Find((uint) oldMax);
                if (table != null)
                {
                    for (int i = 0; i < table.eventLs.list.Count; i++)
                    {
                        uint node = table.eventLs.list[i];
                        ProcessStoryEventGroup(node, null, true);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Sums the per-month gold and soldier income of cleared cities only, the same values DoTurn
    /// multiplies by the months that pass.
    /// </summary>
    public void CalcTotalAssets(out int gold, out int solider)
    {
        gold = solider = 0;
        var itr = _strongholds.GetEnumerator();
        while (itr.MoveNext())
        {
            Stronghold hold = itr.Current.Value;
            if (!hold.Clearup)
                continue;

            gold += hold.AwardGold;
            solider += hold.AwardSolder;
        }
    }

    /// <summary>
    /// Resets the search flag and the movable effect on every city, then searches again outward
    /// from the current one.
    /// </summary>
    public void ProcessCityMoveable(Stronghold current)
    {
        if (current == null)
        {
            return;
        }

        var itr = _strongholds.GetEnumerator();
        while (itr.MoveNext())
        {
            itr.Current.Value.SearchFlag = false;
            itr.Current.Value.SetMoveableEffect(false);
        }
        _ProcessCityMoveable(current, current);
    }

    /// <summary>
    /// Depth-first search through cleared cities linked from the current one. Each uncleared
    /// neighbour of that cleared region gets the movable effect, but the search never passes
    /// through it. SearchFlag stops cleared cities from being visited twice, and links back to the
    /// city itself or to the root are skipped.
    /// </summary>
    void _ProcessCityMoveable(Stronghold root, Stronghold city)
    {
        city.SearchFlag = true;
        for (int i = 0; i < city.StrongholdRoot.LinkNode.Count; i++)
        {
            StrongholdNode node = city.StrongholdRoot.LinkNode[i];
            if (node.StrongholdRoot == null || node.StrongholdRoot.TableId == city.TableId ||
                node.StrongholdRoot.TableId == root.TableId)
                continue;

            if (node.StrongholdRoot.Clearup)
            {
                if (!node.StrongholdRoot.SearchFlag)
                {
                    _ProcessCityMoveable(root, node.StrongholdRoot);
                }
            }
            else
            {
                node.StrongholdRoot.SetMoveableEffect(true);
                continue;
            }
        }
    }

    #endregion

    #region UI

    public void OnClickStronghold(Stronghold hold)
    {
        // Clicking the city the player already stands in does nothing.
        if (hold == StayStronghold)
        {
            return;
        }

        hold.PlaySelectedSound();

        // A current city whose canMoveAway is above 0 blocks every move, after the selection sound
        // has played.
        if (StayStronghold != null && StayStronghold.CityParamTable.canMoveAway > 0)
        {
            Logger.instance.Log("当前城市移动锁定!\n");
            return;
        }

        // Cleared cities can always be chosen. Others need Moveable, and when it is false the move
        // panel opens without a confirm action, offering only the way back to the HUD.
        bool canMove = hold.Clearup ? true : hold.Moveable;
        if (!canMove)
        {
            SingletonWindow<StoryMainWindow>.Get().OpenPanel(StoryMainWindow.EPanelType.move);
            SingletonWindow<StoryMainWindow>.Get().RefreshMovePanel(hold, false, null, () =>
                                                                                         {
                                                                                             SingletonWindow
                                                                                                 <StoryMainWindow>.
                                                                                                 Get().OpenPanel(
                                                                                                     StoryMainWindow.
                                                                                                         EPanelType.hud
                                                                                                     );
                                                                                         }
                );
            return;
        }

        SingletonWindow<StoryMainWindow>.Get().OpenPanel(StoryMainWindow.EPanelType.move);

        SingletonWindow<StoryMainWindow>.Get().RefreshMovePanel(hold, true, () => { MoveToCity(hold); }, () =>
                                                                                                            {
                                                                                                                SingletonWindow
                                                                                                                    <
                                                                                                                    StoryMainWindow
                                                                                                                    >.
                                                                                                                    Get().
                                                                                                                    OpenPanel
                                                                                                                    (
                                                                                                                        StoryMainWindow
                                                                                                                            .
                                                                                                                            EPanelType
                                                                                                                            .
                                                                                                                            hud
                                                                                                                        );
                                                                                                            }
            );
    }

    #endregion

    /// <summary>
    /// Adding a timed event that is already listed extends its remaining count instead of adding a
    /// second entry. A new entry records the current month.
    /// </summary>
    public void AddTimeEvent(int eventId, int count, data_StoryEventString textConf)
    {
        bool bNew = true;
        for (int i = 0; i < StoryData.TimelinessEvents.Count; i++)
        {
            ProtoBuf.StoryTimeEventDataProto te = StoryData.TimelinessEvents[i];
            if (te.EventId == eventId)
            {
                te.MaxCount += count;
                bNew = false;
                break;
            }
        }

        if (bNew)
        {
            ProtoBuf.StoryTimeEventDataProto te = new ProtoBuf.StoryTimeEventDataProto();
            te.EventId = eventId;
            te.Months = Months;
            te.MaxCount = count;
            StoryData.TimelinessEvents.Add(te);
        }
    }


    /// <summary>
    /// Called from DoTurn after Months has already been raised, so cur only labels each step. Every
    /// listed event fires once per month that passes. An event with MaxCount 3 over a two-month
    /// turn fires twice and keeps 1.
    /// </summary>
    private void _ProcessTimeEvent(int addMonths)
    {
        for (int n = 1; n <= addMonths; n++)
        {
            int cur = Months + n;
            for (int i = 0; i < StoryData.TimelinessEvents.Count; i++)
            {
                ProtoBuf.StoryTimeEventDataProto te = StoryData.TimelinessEvents[i];
                Logger.instance.Log("触发时效事件 {0} {1}\n",te.EventId,te.MaxCount);
                ProcessEvent((uint)te.EventId, null, true);

                te.Months = cur;
                te.MaxCount -= 1;

                if (te.MaxCount <= 0)
                {
                    // The index steps back so the entry that shifts into this slot is still
                    // processed this month.
                    StoryData.TimelinessEvents.RemoveAt(i);
                    --i;
                }
            }
        }
    }

    /// <summary>
    /// Removes only the first entry with the ID; textConf is not used.
    /// </summary>
    public void DelTimeEvent(int eventId, data_StoryEventString textConf)
    {
        for (int i = 0; i < StoryData.TimelinessEvents.Count; i++)
        {
            ProtoBuf.StoryTimeEventDataProto te = StoryData.TimelinessEvents[i];
            if (te.EventId == eventId)
            {
                Logger.instance.Log("删除时效事件 {0} !\n",eventId);
                StoryData.TimelinessEvents.RemoveAt(i);
                break;
            }
        }
    }

    #region Counter


    /// <summary>
    /// Creates the counter with a count of 0 when it does not exist yet. num may be negative, and
    /// UpdateCounters later drops counters that fall to 0 or below.
    /// </summary>
    public void AddCounter(int id, int num)
    {
        var counter = GetCounter(id);
        if (counter == null)
        {
            counter = new ProtoBuf.CounterDataProto();
            counter.Id = id;
            StoryData.Counters.Add(counter);
        }

        counter.Count += num;

        Logger.instance.Log("添加计数器成功 {0} {1}!",id, counter.Count);
    }

    public ProtoBuf.CounterDataProto GetCounter(int id)
    {
        for (int i = 0; i < StoryData.Counters.Count; i++)
        {
            ProtoBuf.CounterDataProto _data = StoryData.Counters[i];
            if (_data.Id == id)
            {
                return _data;
            }
        }

        return null;
    }

    public void DelCounter(int id)
    {
        for (int i = 0; i < StoryData.Counters.Count; i++)
        {
            ProtoBuf.CounterDataProto _data = StoryData.Counters[i];
            if (_data.Id == id)
            {
                StoryData.Counters.RemoveAt(i);
                break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs each update once the scene is loaded and removes every counter at 0 or below, stepping
    /// the index back after each removal.
    /// </summary>
    public void UpdateCounters()
    {
        if(StoryData == null)
            return;
        for (int i = 0; i < StoryData.Counters.Count; i++)
        {
            ProtoBuf.CounterDataProto _data = StoryData.Counters[i];
            if (_data.Count <= 0)
            {
                StoryData.Counters.RemoveAt(i);
                --i;
            }
        }
    }

    /// <summary>
    /// Advances time by AddMonths. Month-limited buffs age, each cleared city pays income for every
    /// month, the new month's world and map events are drawn, and timed events fire once per month.
    /// A call with 0 only draws world and map events.
    /// </summary>
    public void DoTurn(int AddMonths)
    {
        Months += AddMonths;
        

        bool buffRefresh = false;
        for (int i = 0; i < StoryData.TimelinessBuff.Count; i++)
        {
            ProtoBuf.StoryBuffDataProto bf = StoryData.TimelinessBuff[i];
            bf.Count -= AddMonths;
            if (bf.Count <= 0)
            {
                StoryData.TimelinessBuff.RemoveAt(i);
                --i;
                buffRefresh = true;
            }
        }
        if (buffRefresh && SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshBuffUI = true;
        }

        // calc asset
        var itr = _strongholds.GetEnumerator();
        while (itr.MoveNext())
        {
            Stronghold hold = itr.Current.Value;
            if (!hold.Clearup)
                continue;

            // Negative income is a cost. Income -5 over 2 months spends 10, and when UseCurrency
            // reports it cannot pay, the stock is set to 0 instead.
            int gold = hold.AwardGold * AddMonths;
            int solider = hold.AwardSolder * AddMonths;
            if (gold >= 0)
            {
                MainPackage.instance.AddCurrency((uint)gold, GameDef.EMoneyType.StoryGold);
            }
            else if(!MainPackage.instance.UseCurrency((uint)(-gold), GameDef.EMoneyType.StoryGold, null, false))
            {
                UserMgr.instance.CurrentUser.UserData.StoryGold = 0;
            }

            if (solider >= 0)
            {
                MainPackage.instance.AddCurrency((uint)solider, GameDef.EMoneyType.StorySoldier);
            }
            else if (!MainPackage.instance.UseCurrency((uint)(-solider), GameDef.EMoneyType.StorySoldier, null, false))
            {
                UserMgr.instance.CurrentUser.UserData.StoryTroops = 0;
            }
        }

        // add world event

        if (StoryModeTable != null)
        {
            for (int i = 0; i < StoryModeTable.worldEventLs.list.Count; i++)
            {
                ProcessStoryEventGroup(StoryModeTable.worldEventLs.list[i]);
            }

            // The map-event city count comes from this month's row and is drawn within its range.
            if (StoryModeTable.isTriggerMapEvent > 0)
            {
                ProcessMapEvent(StoryModeTable.effectCityDt.min, StoryModeTable.effectCityDt.max);
            }
        }

        // add time event
        _ProcessTimeEvent(AddMonths);

        if (SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshTimeUI = true;
        }
    }

    /// <summary>
    /// Shuffles every stronghold index by repeated draws that skip indices already taken. It then
    /// runs the map event groups of the first randomCount cities in that order, so no city is
    /// picked twice. The int Range excludes max, so min 1 and max 4 yields 1 to 3 cities.
    /// </summary>
    public void ProcessMapEvent(int min, int max)
    {
        int randomCount = UnityEngine.Random.Range(min, max);
        Logger.instance.Log("地图事件随机数量 {0}\n", randomCount);
        List<int> sign = GD.ResouceSystem.ListPool<int>.Get();
        List<Stronghold> cityList = GD.ResouceSystem.ListPool<Stronghold>.Get();

        int citycount = this._strongholds.Count;
        int picked = 0;
        while (picked < citycount)
        {
            int index = UnityEngine.Random.Range(0, citycount);
            if (sign.FindIndex((lhs) => { return lhs == index; }) >= 0)
            {
                continue;
            }

            sign.Add(index);
            picked++;
        }

        // The dictionary's values are copied into a list so that the shuffled indices can address
        // them by position.
        cityList.AddRange(this._strongholds.Values);
        for (int i = 0; i < sign.Count && i < randomCount; i++)
        {
            Stronghold hold = cityList[sign[i]];

            data_StoryCityParam t = this.GetStoryCityParamTable(hold);
            if (t == null)
            {
                continue;
            }

            for (int j = 0; j < t.mapEventsLs.list.Count; j++)
            {
                this.ProcessStoryEventGroup(t.mapEventsLs.list[j], hold);
            }
        }

        GD.ResouceSystem.ListPool<int>.Release(sign);
        GD.ResouceSystem.ListPool<Stronghold>.Release(cityList);
    }

    #region Event action

    /// <summary>
    /// Rebuilds a saved event from its table row and restores its month, processed flag and city.
    /// It is queued, or made the active event when active is true, and an ID without a table row is
    /// logged and skipped.
    /// </summary>
    public void AddEvent(ProtoBuf.StoryEventDataProto data, bool active = false)
    {
        data_StoryEvent tableData = data_StoryEventManager.instance.Find((uint)data.EventId);
        if (tableData == null)
        {
            Logger.instance.Error("找不到事件数据 : {0} !\n", data.EventId);
            return;
        }

        data_StoryEvent.TargetTypeData tdata = tableData.targetTypeDt;
        EStoryTargetType ttype = (EStoryTargetType)tdata.type;
        StoryEventBase evt = CreateEvent(ttype);
        if (evt != null)
        {
            evt.EventId = data.EventId;
            evt.EventTable = tableData;
            evt.Months = data.Months;
            evt.Processed = data.Processed;

            if (data.CityId > 0)
            {
                evt.CityID = data.CityId;
            }

            if (!active)
            {
                StoryEventManager.instance.Push(evt);
            }
            else
            {
                StoryEventManager.instance.ActiveEvent = evt;
            }
        }
    }

    /// <summary>
    /// Takes a pooled event object of the class that matches the target type. None and unknown
    /// types return null, and callers skip creation when that happens.
    /// </summary>
    public StoryEventBase CreateEvent(EStoryTargetType ttp)
    {
        StoryEventBase evt = null;
        switch (ttp)
        {
            case EStoryTargetType.None:
                break;
            case EStoryTargetType.Dialog:
                evt = ObjectPool.New<StoryDialogEvent>();
                break;
            case EStoryTargetType.Shop:
                evt = ObjectPool.New<StoryShopEvent>();
                break;
            case EStoryTargetType.Battle:
                evt = ObjectPool.New<StoryBattleEvent>();
                break;
            case EStoryTargetType.Asset:
                evt = ObjectPool.New<StoryAssetEvent>();
                break;
            case EStoryTargetType.Chest:
                evt = ObjectPool.New<StoryChestEvent>();
                break;
            case EStoryTargetType.AssetCompare:
                evt = ObjectPool.New<StoryAssetCompareEvent>();
                break;
            case EStoryTargetType.HasParner:
                evt = ObjectPool.New<StoryHasParnerEvent>();
                break;
            case EStoryTargetType.WinOrLose:
                evt = ObjectPool.New<StoryWinOrLoseEvent>();
                break;
            case EStoryTargetType.CounterCompare:
                evt = ObjectPool.New<StoryCounterCompareEvent>();
                break;
            default:
                Logger.instance.Error("错误的事件类型 {0} !\n", ttp);
                break;
        }

        return evt;
    }

    // 创建事件
    public void ProcessEvent(uint eid, Stronghold city = null, bool insert = false)
    {
        // Event ID 0 means no event, so nothing is created.
        if (eid <= 0)
        {
            return;
        }
        data_StoryEvent tableData = data_StoryEventManager.instance.Find(eid);
        if (tableData == null)
        {
            Logger.instance.Error("找不到事件数据 : {0} !\n", eid);
            return;
        }

        data_StoryEvent.TargetTypeData tdata = tableData.targetTypeDt;
        EStoryTargetType ttype = (EStoryTargetType)tdata.type;
        StoryEventBase evt = CreateEvent(ttype);
        if (evt != null)
        {
            evt.EventId = (int)eid;
            evt.EventTable = tableData;
            // A given city becomes the event's city, and -1 marks that there is none.
            evt.CityID = city != null ? city.TableId : -1;

            EChangeCityType cType = (EChangeCityType)tableData.cityTypeDt.type;
            // cityID and scale are both read from the first city parameter, or 0 when it is
            // missing.
            int cityID = tableData.cityTypeDt.paramLs.list.Count > 0 ? tableData.cityTypeDt.paramLs.list[0] : 0;
            int scale = tableData.cityTypeDt.paramLs.list.Count > 0 ? tableData.cityTypeDt.paramLs.list[0] : 0;
            
            if (cType == EChangeCityType.RandomClearup || cType == EChangeCityType.RandomUnClearup ||
                cType == EChangeCityType.SelectID)
            {
                List<Stronghold> holdList = GD.ResouceSystem.ListPool<Stronghold>.Get();
                GetEventStronghold(cType, cityID, scale, ref holdList);

                // Only the first city found is used. When no city qualifies, the new event is
                // handed to DeleteEvent and nothing is queued.
                if (holdList.Count > 0)
                {
                    evt.CityID = holdList[0] != null ? holdList[0].TableId : -1;
                }
                else
                {
                    Logger.instance.Error("找不到可执行事件的城市！");
                    StoryEventManager.instance.DeleteEvent(evt);
                    evt = null;
                }
                GD.ResouceSystem.ListPool<Stronghold>.Release(holdList);
            }

            if (evt == null)
            {
                return;
            }

            if (evt.CityID > 0)
            {
                Logger.instance.Log("事件触发城市 {0} !\n", evt.CityID);
            }

            // insert chooses StoryEventManager.Insert over Push. Progress events and timed events
            // pass true.
            if (insert)
            {
                StoryEventManager.instance.Insert(evt);
            }
            else
            {
                StoryEventManager.instance.Push(evt);
            }
        }
    }

    #endregion

    #region Action

    /// <summary>
    /// Runs the city's visit event groups and then spends its visit cost in months through DoTurn.
    /// A missing parameter row stops before any event or time passes.
    /// </summary>
    public void VisitCity(Stronghold hold)
    {
        var table = GetStoryCityParamTable(hold);
        if (table == null)
        {
            return;
        }

        Logger.instance.Log("拜访 : {0}!\n", table.param);
        for (int i = 0; i < table.visitEventsLs.list.Count; i++)
        {
            uint gid = table.visitEventsLs.list[i];
            ProcessStoryEventGroup(gid, hold);
        }

        DoTurn(table.visitCostTime);
    }

    public data_StoryCityParam GetStoryCityParamTable(Stronghold hold, int type = -1)
    {
        // The key packs type, camp and scale as type×10000 + camp×100 + scale. Type 2, camp 1 and
        // scale 3 give 20103, and the keys stay distinct while camp and scale are below 100. A
        // type of -1 uses the city's current type.
        int tabid = (type == -1 ? (int)hold.StrongholdData.SType : type)*10000 + (int) hold.StrongholdData.Camp*100 + hold.StrongholdData.CityScale;
        var table = data_StoryCityParamManager.instance.Find((uint) hold.TableId, (uint)tabid);
        if (table == null)
        {
            Logger.instance.Error("没有data_StoryCityParam数据! {0}\n",tabid);
            return null;
        }

        return table;
    }

    /// <summary>
    /// An index outside the team is ignored. Otherwise the role at that index becomes the main
    /// partner and the selected battle role.
    /// </summary>
    public void ChangePartner(int idx)
    {
        if (idx < 0 || idx >= StoryData.TeamData.RoleList.Count)
        {
            return;
        }

        MainPartnerID = StoryData.TeamData.RoleList[idx];
        UserMgr.instance.SelectedBattleRole(MainPartnerID, false, true);

        if (SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshRoleInfo();
        }
    }

    /// <summary>
    /// Linear search of the team role IDs.
    /// </summary>
    public bool HasPartner(int roleId)
    {
        for (int i = 0; i < StoryData.TeamData.RoleList.Count; i++)
        {
            if (StoryData.TeamData.RoleList[i] == roleId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The camera follows the player and the panels are hidden while it moves. The HUD panel comes
    /// back when the move's callback runs.
    /// </summary>
    public void MoveToCity(Stronghold hold)
    {
        if (hold == null)
        {
            return;
        }

        CameraRoot.RtsCamera.Follow(LocalPlayer.transform);

        SingletonWindow<StoryMainWindow>.Get().OpenPanel(StoryMainWindow.EPanelType.none);

        MoveToCity(hold, () =>
                             {
                                 SingletonWindow<StoryMainWindow>.Get().OpenPanel(StoryMainWindow.EPanelType.hud);
                             }
            );
    }

    public void MoveToCity(Stronghold hold, Utility.VoidDelegate callback)
    {
        // Does nothing before the player exists or for a null city.
        if (LocalPlayer == null || hold == null)
        {
            return;
        }

        LocalPlayer.MoveTo(hold, callback);
    }

    /// <summary>
    /// Opens the stay panel. Its confirm action runs the garrison events and the time cost, and its
    /// cancel action returns to the HUD.
    /// </summary>
    public void StayCity(Stronghold hold)
    {
        SingletonWindow<StoryMainWindow>.Get().OpenPanel(StoryMainWindow.EPanelType.stay);
        SingletonWindow<StoryMainWindow>.Get().RefreshStayPanel(hold, () => { _StayCity(hold); }, () =>
                                                                                                      {
                                                                                                          SingletonWindow
                                                                                                              <
                                                                                                              StoryMainWindow
                                                                                                              >.Get()
                                                                                                              .
                                                                                                              OpenPanel(
                                                                                                                  StoryMainWindow
                                                                                                                      .
                                                                                                                      EPanelType
                                                                                                                      .
                                                                                                                      hud
                                                                                                                  );
                                                                                                      }
            );
    }

    /// <summary>
    /// Mirrors VisitCity with the garrison event groups and the garrison time cost.
    /// </summary>
    void _StayCity(Stronghold hold)
    {
        var table = GetStoryCityParamTable(hold);
        if (table == null)
        {
            return;
        }

        Logger.instance.Log("驻守 : {0}!\n", table.id);
        for (int i = 0; i < table.garrisonEventsLs.list.Count; i++)
        {
            uint gid = table.garrisonEventsLs.list[i];
            ProcessStoryEventGroup(gid, hold);
        }

        DoTurn(table.garrisonCostTime);
    }

    /// <summary>
    /// Returns the draw record for one event in one group, keyed by "group_event", for example
    /// "7_42". A record with count 0 is created and stored on first use, so this never returns
    /// null.
    /// </summary>
    public ProtoBuf.RandomDataProto GetGroupRandomData(uint groupid, uint evtid)
    {
        string rid = groupid + "_" + evtid;
        for (int i = 0; i < StoryData.rList.Count; i++)
        {
            ProtoBuf.RandomDataProto rdata = StoryData.rList[i];
            if (rdata.ValueID == rid)
            {
                return rdata;
            }
        }

        ProtoBuf.RandomDataProto newdata = new ProtoBuf.RandomDataProto();
        newdata.ValueID = rid;
        newdata.Count = 0;
        StoryData.rList.Add(newdata);
        return newdata;
    }

    // 当前执行，冻结其它随机
    public void UseGroupRandomData(uint groupid, uint evtid, int count)
    {
        // Every record in the group with a count above zero drops by one, and the chosen event's
        // record is then set to its limit. An event with limit 2 is therefore left out of the
        // group's next two draws and can return on the third.
        data_StoryEventGroup table = data_StoryEventGroupManager.instance.Find(groupid);

        for (int i = 0; i < table.eventsLs.list.Count; i++)
        {
            data_StoryEventGroup.EventsData tdata = table.eventsLs.list[i];

            ProtoBuf.RandomDataProto rdata = GetGroupRandomData(groupid, tdata.eventID);
            if (rdata != null && rdata.Count > 0)
                rdata.Count--;
        }

        ProtoBuf.RandomDataProto randp = GetGroupRandomData(groupid, evtid);
        if (randp != null)
            randp.Count = count;
    }

    public struct GroupEventData
    {
        public data_StoryEventGroup.EventsData EventData;
        public int Weight;
    }

    /// <summary>
    /// Draws one event from the group by weight, counting only events whose draw record is at 0 or
    /// below. It updates the draw records and creates the event for the given city. An unknown
    /// group, or a group with no event left, creates nothing.
    /// </summary>
    public void ProcessStoryEventGroup(uint groupId, Stronghold city = null, bool insert = false)
    {
        if (groupId <= 0)
        {
            return;
        }

        data_StoryEventGroup table = data_StoryEventGroupManager.instance.Find(groupId);
        if (table == null)
        {
            Logger.instance.Error("错误的事件组ID {0}!\n", groupId);
            return;
        }

        List<GroupEventData> weightList = GD.ResouceSystem.ListPool<GroupEventData>.Get();
        for (int i = 0; i < table.eventsLs.list.Count; i++)
        {
            data_StoryEventGroup.EventsData tdata = table.eventsLs.list[i];
            ProtoBuf.RandomDataProto rdata = GetGroupRandomData(groupId, tdata.eventID);
            if (rdata.Count <= 0)
            {
                GroupEventData item = new GroupEventData();
                item.EventData = tdata;
                item.Weight = 0;

                weightList.Add(item);
            }
        }

        // Running totals as in GetEventStronghold. Weights 3, 5 and 2 give 3, 8 and 10, and a draw
        // of 0–2 picks the first event, 3–7 the second and 8–9 the third.
        int totalWeight = 0;
        for (int i = 0; i < weightList.Count; i++)
        {
            GroupEventData item = weightList[i];
            totalWeight += item.EventData.weight;

            item.Weight = totalWeight;
            weightList[i] = item;
        }

        int value = UnityEngine.Random.Range(0, totalWeight);

        data_StoryEventGroup.EventsData selGoup = null;
        if (weightList.Count > 0)
        {
            selGoup = weightList[0].EventData;
            if (weightList.Count > 1)
            {
                for (int i = 1; i < weightList.Count; i++)
                {
                    GroupEventData cu = weightList[i - 1];
                    GroupEventData nxt = weightList[i];

                    if (value >= cu.Weight && value < nxt.Weight)
                    {
                        selGoup = nxt.EventData;
                        break;
                    }
                }
            }
        }
        else
        {
            Logger.instance.Error("随机组 {0} 没有执行，找不到可用事件!\n",groupId);
        }

        GD.ResouceSystem.ListPool<GroupEventData>.Release(weightList);
        // Entries with event ID 0 can be drawn but fire nothing, and they leave the draw records
        // untouched.
        if (selGoup != null && selGoup.eventID != 0)
        {
            Logger.instance.Log("触发事件{0} g : {1}  city : {2}!\n", selGoup.eventID, groupId, city != null ? city.TableId : -1);
            UseGroupRandomData(groupId, selGoup.eventID, selGoup.limitTimes);
            ProcessEvent(selGoup.eventID, city, insert);
        }
    }
    #endregion

    #region Building

    /// <summary>
    /// After CheckCanBuild passes, the city takes the new type, and the gold and soldier costs from
    /// the new type's parameter row are spent.
    /// </summary>
    public void BuildCity(Stronghold hold, ProtoBuf.EStrongholdType tType)
    {
        if (CheckCanBuild(hold, tType))
        {
            var table = GetStoryCityParamTable(hold, (int)tType);
            hold.ChangeType(tType);
            MainPackage.instance.UseCurrency((uint)table.constructionDt.costGold, GameDef.EMoneyType.StoryGold, null, false);
            MainPackage.instance.UseCurrency((uint)table.constructionDt.costSoldier, GameDef.EMoneyType.StorySoldier, null, false);
        }
    }

    /// <summary>
    /// Compares story gold and troops with the construction costs for the target type. When either
    /// one falls short, it shows a tip and returns false, checking gold first.
    /// </summary>
    public bool CheckCanBuild(Stronghold hold, ProtoBuf.EStrongholdType tType)
    {
        var table = GetStoryCityParamTable(hold, (int) tType);

        // check 
        if (UserMgr.instance.CurrentUser.UserData.StoryGold < table.constructionDt.costGold)
        {
            Logger.instance.Log("金币不足!");
            TipsWindow.ShowTips(Utility.GetWordString(14873u), string.Empty);
            return false;
        }
        if (UserMgr.instance.CurrentUser.UserData.StoryTroops < table.constructionDt.costSoldier)
        {
            Logger.instance.Log("兵力不足!");
            TipsWindow.ShowTips(Utility.GetWordString(14875u), string.Empty);
            return false;            
        }

        return true;
    }

    #endregion
}
