/*
 * Runs a daily 16-slot knockout tournament for the current user and keeps all bracket state in the
 * user's RaceData proto, not in this singleton. SaveDate builds the bracket: it picks a weighted
 * monster group for the fighting role and places four scripted opponents so the player meets them
 * in rounds one to four. It then fills the empty slots with random challengers and sorts by slot.
 * SatrtFight uses RaceTypeData, the current round, to choose that round's opponent and scene.
 * EndFight then advances the bracket through ExNextMonster, which settles every other pair too.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;
using System;

public class RaceManager : Singleton<RaceManager>, IManager
{

    //竞技场开启一限制
    public static readonly int MAXRANKING = 16;
    
	//锦标赛今日进度
    public enum RacePhaseType
    {
        /// <summary>
        /// These values line up with RaceTypeData: 1–4 are rounds still to be fought and finish (5)
        /// means the bracket is settled. A slot whose FightProto.Seasons equals the current value
        /// is still alive in that round.
        /// </summary>
        none = 0,
        one = 1,
        two = 2,
        three = 3,
        four = 4,
        finish =5,
    }

    /// <summary>
    /// Group ids from the role's competition group row, kept at the same positions as the weight
    /// list so the index picked in FindTableGroup maps back to an id. The list is rebuilt on each
    /// call.
    /// </summary>
    private List<uint> m_group_id_list = new List<uint>();
    /// <summary>
    /// Monster table ids whose groupID matched in FindMonsterList, kept at the same positions as
    /// that call's weights.
    /// </summary>
    private List<uint> m_monster_group_dict = new List<uint>();
    /// <summary>
    /// Entry g holds the two slots of first-round pair g (slots 2g-1 and 2g, g = 1..8). Entry 0 is
    /// a filler so a 1-based pair number indexes directly.
    /// </summary>
    private int[][] m_group_arr = new int[][] { new int[2],new int[]{1,2},new int[]{3,4},new int[]{5,6},new int[]{7,8},
                                    new int[]{9,10},new int[]{11,12},new int[]{13,14},new int[]{15,16}};
    
    /// <summary>
    /// Scripted opponents of the chosen group; SaveDate uses entries 0–3, one per round in order.
    /// </summary>
    private List<uint> m_monster_list;
    /// <summary>
    /// Table sizes are cached by Initialize and used as exclusive upper bounds for random ids and
    /// name keys, so Initialize must run before SaveDate.
    /// </summary>
    private int m_monster_list_size;
    private int m_man_lname_list_size;
    private int m_female_lname_list_size;
    private int m_fname_list_size;
    /// <summary>
    /// Scratch list of the slots still alive in the round being settled; it is cleared at the start
    /// of each ExMonster pass.
    /// </summary>
    private List<FightProto> m_fp_list = new List<FightProto>();
    /// <summary>
    /// Set when the player wins the final round and exposed through IsShowChampionPanel.
    /// </summary>
    private bool m_is_show_champion_panel = false;


    

    //缓存角色ID category
    public uint CachedRoleID { get; set; }
    /// <summary>
    /// 是否展示冠军动画
    /// </summary>
    public bool IsShowChampionPanel { get { return m_is_show_champion_panel; } set { m_is_show_champion_panel = value; } }


    //竞技场积分
    public int Points
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RacePoints;}
    }
    //当前排名
    
    #region data
    public uint Rank
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.Rank; }
        set { Singleton<UserMgr>.instance.CurrentUser.RaceData.Rank = value; }
    }

    public bool CanAward
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.IsAward; }
        set { Singleton<UserMgr>.instance.CurrentUser.RaceData.IsAward = value; }
    }

    public bool IsOut
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.IsOut; }
        set { Singleton<UserMgr>.instance.CurrentUser.RaceData.IsOut = value; }
    }

    public RaceProto RaceData
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData; }
    }

    /// <summary>
    /// All bracket slots. After SaveDate it holds one FightProto per slot 1..16, sorted by Index,
    /// and ExMonster relies on that order to pair neighbours.
    /// </summary>
    public List<FightProto> FightInfo 
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.FightInfo; }
    }

    /// <summary>
    /// Scripted opponents with their scenes; entry r-1 is fought in round r.
    /// </summary>
    public List<RaceMonsterProto> FightAiInfo
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.RaceMonsterInfo; }
    }

    public uint FightRoleId
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.UseRoleId; }
        set { Singleton<UserMgr>.instance.CurrentUser.RaceData.UseRoleId = value; }
    }

    /// <summary>
    /// Current round: 0 before SaveDate, 1–4 while rounds remain and 5 when finished. Each
    /// ExMonster pass raises it by one.
    /// </summary>
    public int RaceTypeData
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.RaceType; }
        set { Singleton<UserMgr>.instance.CurrentUser.RaceData.RaceType = value; }
    }
    /// <summary>
    /// Holds Utility.ConvertDateTimeInt() as text; CanjoinGame parses it back with Utility.GetTime.
    /// </summary>
    public string RaceJoinTime
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.JoinTime; }
        set { Singleton<UserMgr>.instance.CurrentUser.RaceData.JoinTime = value; }
    }

    /// <summary>
    /// Set when the player gives up a fight. Unlike IsOut, it does not cause the remaining rounds
    /// to be played out.
    /// </summary>
    public bool IsAutoOut
    {
        get { return Singleton<UserMgr>.instance.CurrentUser.RaceData.IsAutoOut; }
        set { Singleton<UserMgr>.instance.CurrentUser.RaceData.IsAutoOut = value; }
    }
    #endregion
    //挑战冷却时间
    public float GetWaitTime
    {
        get 
        {
            // Parses the wait time text from global setup row 0; float.Parse throws if that text
            // is not a number.
            return float.Parse(data_GlobalSetupManager.instance.Find(0).competitiveModeWaitTime);
        }
    }
    public void Update(float deltaTime)
    {

    }
    public void CanjoinGame()
    {
        // A join time that is not today resets everything through Destory. That leaves
        // RaceTypeData at 0, so SatrtFight refuses to start until SaveDate runs again.
        DateTime dt = Utility.GetTime(RaceJoinTime);
        if (!Utility.IsToday(dt))
        {
            Destory();
        }
    }

    public string GetMonsterName(int firstKey, int lastKey,bool isMan)
    {
        // Joins the surname for firstKey with a male or female given name for lastKey. Both go
        // through Utility.GetWordString, and the keys are the ones RandomName stores in
        // FightProto.
        string name = string.Empty;
        if (isMan)
        {
            name = string.Format("{0}{1}", Utility.GetWordString(data_M_SurnameManager.instance.Get(firstKey).surname),
                                Utility.GetWordString(data_M_ManManager.instance.Get(lastKey).manName));
            
        }
        else
        {
            name = string.Format("{0}{1}",Utility.GetWordString(data_M_SurnameManager.instance.Get(firstKey).surname),
                                Utility.GetWordString(data_M_FemaleManager.instance.Get(lastKey).femaleName));
        }
        return name;
    }

    public void Initialize()
    {
        // Later draws use Random.Range(1, size), so ids and keys run from 1 to size-1.
        m_monster_list_size = data_ChallengeRoleManager.instance.Size;
        m_fname_list_size = data_M_SurnameManager.instance.Size;
        m_man_lname_list_size = data_M_ManManager.instance.Size;
        m_female_lname_list_size = data_M_FemaleManager.instance.Size;
    }
    public void Destory()
    {
        // Clears the bracket and flags; FightAiInfo is refilled by SaveRaceMonsterData on the next
        // SaveDate.
        FightInfo.Clear();
        m_group_id_list.Clear();
        m_monster_group_dict.Clear();
        IsOut = false;
        CanAward = false;
        m_fp_list.Clear();
        RaceTypeData = 0;
        FightRoleId = 0;
        Rank = 0;
        RaceJoinTime = string.Empty;
        IsAutoOut = false;
    }

    public void ChampionAward()
    {
        // Adds every item in the champion award list from global setup row 0, then sets CanAward
        // (stored as RaceData.IsAward) to true.
        data_GlobalSetup.CompetitiveModeChampionAwardList cmcal =  data_GlobalSetupManager.instance.Find(0).competitiveModeChampionAwardLs;
        foreach (data_GlobalSetup.CompetitiveModeChampionAwardData item in cmcal.list)
        {
            Singleton<MainPackage>.instance.AddItem(item.itemID, (int)item.count, true, true);
        }
        CanAward = true;
    }
    public void AwardList(int index, ref uint count, ref data_ItemBase item)
    {
        data_GlobalSetup.CompetitiveModeChampionAwardList cmcal = data_GlobalSetupManager.instance.Find(0).competitiveModeChampionAwardLs;
        // An index past the end of the list leaves count and item as the caller passed them.
        if (index >= cmcal.list.Count)
        {
            return;
        }
        item = data_ItemBaseManager.instance.Find(cmcal.list[index].itemID);
        count = cmcal.list[index].count;
    }

    //找到当前可用的组
    public uint FindTableGroup()
    {

        // Picks a group by weight from the competition group row keyed by the fighting role's role
        // field. It returns 0 when either row is missing.
        data_RoleBase rb = data_RoleBaseManager.instance.Find(FightRoleId);
        if (rb == null) {
            return 0;
        }
        data_Competition_Group group = data_Competition_GroupManager.instance.Find(rb.role);
        if (group == null) {
            return 0;
        }
        // Weights go into a pooled list that is released after the pick, while group ids stay in
        // m_group_id_list at the same positions.
        List<int> weightLs = GD.ResouceSystem.ListPool<int>.Get();
        m_group_id_list.Clear();
        foreach (var item in group.groupIDWeightLs.list) {
            weightLs.Add((int)item.weight);
            m_group_id_list.Add(item.groupID);
        }
        int index = Utility.GetRandomWeight(weightLs);
        GD.ResouceSystem.ListPool<int>.Release(weightLs);
        return m_group_id_list[index];
    }

    //找到组的怪物列表
    public data_Competition_Monster FindMonsterList(uint groupId)
    {
        // Scans every monster row, collects those whose groupID matches along with their weights,
        // and returns the row picked by weight, found again by its id.
        m_monster_group_dict.Clear();
        data_Competition_Monster table;

        List<int> weightLs = GD.ResouceSystem.ListPool<int>.Get();
        for (int i = 0; i < data_Competition_MonsterManager.instance.Size; i++)
        {
            table = data_Competition_MonsterManager.instance.Get(i);
            if (table.groupID == groupId) {
                m_monster_group_dict.Add(table.iD);
                weightLs.Add((int)table.monsterWeight);
            }
        }
        int index = Utility.GetRandomWeight(weightLs);
        GD.ResouceSystem.ListPool<int>.Release(weightLs);

        table = data_Competition_MonsterManager.instance.Find(m_monster_group_dict[index]);        

        return table;
    }

    //保存数据
    public void SaveDate()
    {
        // Unity's integer Random.Range excludes the upper bound, so the player's slot me is 1..15.
        int me = UnityEngine.Random.Range(1,MAXRANKING);
        //找到对决组
        uint groupIndex = Singleton<RaceManager>.instance.FindTableGroup();
        //拿到列表
        data_Competition_Monster cm_table = Singleton<RaceManager>.instance.FindMonsterList(groupIndex);
        // One scripted monster is needed per round. With fewer than four, nothing is saved and
        // RaceTypeData keeps its old value.
        m_monster_list = cm_table.monstersLs.list;
        if (m_monster_list.Count<4)
        {
            Debug.Log("怪物数量不足，无法匹配");
            return;
        }
        SaveRaceMonsterData(cm_table);

        // With 16 slots: others = 8 (half the bracket), head_line = 4 (end of the first quarter),
        // last_begin = 12 (end of the third quarter).
        int others = MAXRANKING / 2;
        int head_begin = 1;
        int head_line = others / 2;
        int last_begin = others / 2 + others;
        // group is the player's first-round pair, ceil(me/2). For example, me = 5 gives 2 + 1 = 3,
        // the pair {5,6}.
        int group = me / 2;
        if (Convert.ToBoolean(me & 1))
        {
            group = group + 1;
        }
        
        // The player is added first with keys -1, -1, so AddData skips naming for it.
        AddData(me, true, FightRoleId, false,-1,-1);
        int index;
        // The round-one opponent takes the other slot of the player's pair: an odd me pairs with
        // me+1, an even one with me-1.
        if (Convert.ToBoolean(me & 1))
        {
            index = me + 1;
        }
        else
        {
            index = me - 1;
        }
        AddData(index, false, m_monster_list[0], true,0,0);
        // The round-two opponent goes into the neighbouring pair: odd pair g uses g+1 and even
        // uses g-1. For me = 5, group 3 uses m_group_arr[4] = {7,8}.
        if (Convert.ToBoolean(group & 1))
        {
            AreaGroup(me, m_monster_list[1], m_group_arr[group + 1]);
        }
        else
        {
            AreaGroup(me, m_monster_list[1], m_group_arr[group - 1]);
        }
        // Round three's monster goes into the other quarter of the player's half and round four's
        // into the other half. For me = 5 the third lands in 1..3 and the fourth in 9..15.
        if (me <= others)
        {
            AreaGroup(me, m_monster_list[2], head_begin, head_line, others);
            index = UnityEngine.Random.Range(others + 1, MAXRANKING);
            AddData(index, false, m_monster_list[3], true,0,0);
        }
        else
        {
            AreaGroup(me, m_monster_list[2], others + 1, last_begin, MAXRANKING);
            index = UnityEngine.Random.Range(head_begin, others);
            AddData(index, false, m_monster_list[3], true,0,0);
        }

        
        int member_id;
        int fname_key = 0;
        int lname_key = 0;
        // Walks all 16 slots. AddData skips any slot already taken, so only empty ones get a
        // random challenger id, marked as not scripted.
        for (int i = 1; i <= MAXRANKING; i++ )
        {
            member_id = UnityEngine.Random.Range(1, m_monster_list_size);
            RandomName(member_id, true, ref fname_key, ref lname_key);
            // Both keys are non-negative, so AddData redraws them by looking actorId up in the
            // data_Monster table, replacing the keys just drawn here.
            AddData(i, false, (uint)member_id, false, fname_key, lname_key);
        }
        // Sorting by Index makes FightInfo[2k-2] and FightInfo[2k-1] pair k, which is what
        // ExMonster fights in round one.
        SortFightGroup();
        // Round 1 becomes current, and the stamp lets CanjoinGame tell whether the bracket is from
        // today.
        RaceTypeData = 1;
        RaceJoinTime = Utility.ConvertDateTimeInt().ToString();
    }

    //产生怪物列表信息
    private void SaveRaceMonsterData(data_Competition_Monster table)
    {
        // Monsters and scenes are matched by position. If the two lists differ in length,
        // FightAiInfo is left unchanged.
        if (table.monstersLs.list.Count != table.fightSceneIDLs.list.Count)
        {
            return;
        }
        FightAiInfo.Clear();
        for (int i = 0; i < table.monstersLs.list.Count;i++ )
        {
            RaceMonsterProto race = new RaceMonsterProto();
            race.MonsterId = table.monstersLs.list[i];
            race.SceneId = table.fightSceneIDLs.list[i];
            FightAiInfo.Add(race);
        }
    }

    /// <summary>
    /// 随机名字
    /// </summary>
    /// <param name="a_id">资源ID</param>
    /// <param name="isOther">是否是怪</param>
    /// <param name="fname">姓</param>
    /// <param name="lname">名</param>
    private void RandomName(int a_id,bool isOther,ref int fname,ref int lname)
    {
        // The surname key is always drawn. The given-name key comes from the female or the male
        // list depending on the table row, and keeps its passed-in value when the row is missing.
        fname = UnityEngine.Random.Range(1, m_fname_list_size);
        if (isOther)
        {
            data_ChallengeRole table = data_ChallengeRoleManager.instance.Get(a_id);
            if (table == null)
            {
                return;
            }
            if (table.mainType == 3)
            {
                lname = UnityEngine.Random.Range(1, m_female_lname_list_size);
            }
            else
            {
                lname = UnityEngine.Random.Range(1, m_man_lname_list_size);
            }
        }
        else
        {
            data_Monster table = data_MonsterManager.instance.Find((uint)a_id);
            if (table == null)
            {
                return;
            }
            if (table.role == 2)
            {
                lname = UnityEngine.Random.Range(1, m_female_lname_list_size);
            }
            else
            {
                lname = UnityEngine.Random.Range(1, m_man_lname_list_size);
            }
        }
    }

    //根据序列值排序
    private void SortFightGroup()
    {
        FightInfo.Sort(SortIndex);
    }

    private int SortIndex(FightProto fp1, FightProto fp2)
    {
        // Never returns 0. Index values are unique because AddData will not add a second entry for
        // a taken slot.
        if (fp1.Index < fp2.Index)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    public FightProto GetFightProtoGroup(int index)
    {
        // An index at or past Count yields null.
        if (index >= FightInfo.Count)
        {
            return null;
        }
        return FightInfo[index];
    }

    //-----------------------------------------------
    //产生组参数随机索引值
    private void AreaGroup(int myIndex, uint monsterId, int[] list)
    {
        // Random.Range(int, int) excludes list[1], so the draw is from [list[0], list[1]).
        int index = UnityEngine.Random.Range(list[0], list[1]);
        AddData(index, false, monsterId,true,0,0);
    }
    //产生组参数随机索引值
    private void AreaGroup(int myIndex, uint monsterId, int begin, int line, int end)
    {
        int index;
        // Puts the monster in the half of [begin, end) that the player is not in, split at line. A
        // player at or below line sends it to line+1..end-1, otherwise to begin..line-1.
        if (myIndex <= line)
        {
            index = UnityEngine.Random.Range(line + 1, end);
            AddData(index, false, monsterId,true,0,0);
        }
        else
        {
            index = UnityEngine.Random.Range(begin, line);
            AddData(index, false, monsterId,true,0,0);
        }
    }

    //匹配玩家的血脉值
    public void AddData(int index, bool IsMy , uint actorId, bool isFight,int fNameKey, int lNameKey)
    {
        // Keys of -1 (the player) skip naming. Any non-negative pair is replaced by RandomName,
        // which treats actorId as a data_Monster id.
        if(fNameKey>=0 && lNameKey>=0){
            RandomName((int)actorId, false, ref fNameKey, ref lNameKey);
        }
        //圣帝必须有姓名
        FightProto fp = FightInfo.Find(value => value.Index==index);
        if ( fp == null) //默认加一个位置为空的假象
        {
            fp = new FightProto();
            fp.Index = index;
            fp.FristNameKey = fNameKey;
            fp.LastNameKey = lNameKey;
            fp.IsMy = IsMy;
            fp.MonsterId = actorId;
            fp.FightMonster = isFight;
            // Every slot starts at Seasons 1, meaning it is entered in round one.
            fp.Seasons = (int)RacePhaseType.none + 1;
           
            FightInfo.Add(fp);
        }
    }
    //竞技场战斗
    //------战斗开始------规则是队长打队长
    public void SatrtFight()
    {
        // A player who lost or gave up only sees a bubble, and no fight starts.
        if (IsOut)
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(66u));
            return;
        }
        if (IsAutoOut)
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(66u));
            return;
        }
        RaceMonsterProto aiProto = null;
        // Round r (1–4) fights FightAiInfo[r-1], the scripted monster that SaveDate placed for
        // that round.
        switch (RaceTypeData)
        {
            case 1: aiProto = FightAiInfo[0];
                break;
            case 2: aiProto = FightAiInfo[1];
                break;
            case 3: aiProto = FightAiInfo[2];
                break;
            case 4: aiProto = FightAiInfo[3];
                break;

        }
        // Before SaveDate (0) or after the final (5) there is no fight to start.
        if (RaceTypeData == 0 || RaceTypeData == 5)
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(64u));            
            return;
        }       
        // Fills the battle globals with the opponent's monster id, its AI tree and the scene. It
        // then closes the race window if open and switches to the battle stage.
        Global.GameMode = EGameMode.RaceMode;
        Global.SelectedInfo.EnemyCharacterID = (int)aiProto.MonsterId;
        data_Monster da = data_MonsterManager.instance.Find((uint)Global.SelectedInfo.EnemyCharacterID);
        Global.SelectedInfo.EnemyAITreeName = da.aI;
        Global.SelectedInfo.SelectedSceneID = (int)aiProto.SceneId;
        if (SingletonWindow<RaceMainWindow>.Get() != null) {
            SingletonWindow<RaceMainWindow>.Get().Close();
        }    
        Global.ChangeGameStage(GameDef.EGameStage.battle_stage, true);
    }

    //角色退出战斗
    public void EndFight(bool win,bool isGaveUp)
    {
        // During robot_start the result is not applied to the bracket, and the player is sent to
        // challenge select.
        if (Global.RaceActivityStage == GameDef.EActivityStage.robot_start)
        {
            Singleton<AwardManage>.instance.ShowBubble(Utility.GetWordString(65u));
            Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage,true);
        }
        else
        {
            Global.ChangeGameStage(GameDef.EGameStage.race_stage, true);
            // Giving up only sets IsAutoOut; the round is not advanced.
            if (isGaveUp)
            {
                IsAutoOut = true;
            }
            else
            {
                // ExNextMonster runs first, so after a final win Rank and m_is_show_champion_panel
                // are already set when ShowChampionPanel is called.
                ExNextMonster(win);
                if (win)
                {
                    AddWinAward();
                    if (SingletonWindow<RaceMainWindow>.Get() != null && SingletonWindow<RaceMainWindow>.Get().IsOpened)
                    {
                        SingletonWindow<RaceMainWindow>.Get().ShowChampionPanel();
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// 参加一轮的奖励 
    /// </summary>
    private void AddWinAward()
    {
        // Adds each item in the per-win list from global setup row 0; this runs once per won
        // round, including the final.
        data_GlobalSetup.CompetitiveModeWinScoreList cmcal = data_GlobalSetupManager.instance.Find(0).competitiveModeWinScoreLs;
        foreach (data_GlobalSetup.CompetitiveModeWinScoreData item in cmcal.list)
        {
            Singleton<MainPackage>.instance.AddItem(item.itemID, (int)item.count, true, true);
        }
    }

    private void ExNextMonster(bool win)
    {
        //修改数据
        if (win)
        {      
            // A win settles only the current round.
            ExMonster(win);
        }
        else
        {
            // A loss marks the player out and plays out every remaining round at once, so
            // RaceTypeData ends at finish. The player drops out of later rounds because its
            // Seasons stops rising.
            IsOut = true;
            while (RaceTypeData < (int)RacePhaseType.finish)
            {
                ExMonster(false);
            }
        }               
    }

    private void ExMonster(bool win)
    {
        
        // Settles one round. In round one (RaceTypeData <= 1), all slots are paired as neighbours
        // in FightInfo. In later rounds, the slots whose Seasons equals the current round, the
        // previous round's winners, are collected in slot order and paired.
        FightProto fp1, fp2;
        m_fp_list.Clear();
        int i = 0;

        for (i = 0; i < FightInfo.Count; i++)
        {
            if (RaceTypeData <= (int)RacePhaseType.one)
            {
                    if (Convert.ToBoolean(i & 1))
                    {
                        fp1 = FightInfo[i - 1];
                        fp2 = FightInfo[i];
                        ExMonster(fp1, fp2, win);
                    }
                }
            else
            {
                if (FightInfo[i].Seasons == RaceTypeData)
                {
                    m_fp_list.Add(FightInfo[i]);
                }
            }
        }

        // Pairs the survivors two by two: 8, 4, then 2 survivors give rounds two, three and the
        // final.
        for (i = 0; i < m_fp_list.Count; i++)
        {
            if (Convert.ToBoolean(i & 1))
            {
                fp1 = m_fp_list[i - 1];
                fp2 = m_fp_list[i];
                ExMonster(fp1, fp2, win);
            }
        }
        // One pass is one round; after round four RaceTypeData becomes 5 (finish).
        RaceTypeData++;

        // Only a win in the pass that reaches finish makes the player champion. The loss path also
        // reaches finish, but with win false.
        if (RaceTypeData >= (int)RacePhaseType.finish && win)
        {
            m_is_show_champion_panel = true;
            Rank = 1;
        }
    }

    /// <summary>
    /// Raises Seasons on the winner of the pair. When the player is in the pair, win decides the
    /// result. Otherwise a scripted monster beats a random challenger, and two of the same kind are
    /// settled by Random.Range(0, 2), which yields 0 or 1.
    /// </summary>
    private void ExMonster(FightProto fp1, FightProto fp2, bool win)
    {
        if (fp1.IsMy)
        {
            if (win)
            {
                fp1.Seasons++;
            }
            else
            {
                fp2.Seasons++;
            }
        }
        else if (fp2.IsMy)
        {
            if (win)
            {
                fp2.Seasons++;
            }
            else
            {
                fp1.Seasons++;
            }
        }
        else
        {      
                bool isF;
                if (fp1.FightMonster && fp2.FightMonster)
                {
                    isF = UnityEngine.Random.Range(0, 2) == 0;
                    if (isF)
                    {
                        fp1.Seasons++;
                    }
                    else
                    {
                        fp2.Seasons++;
                    }
                }
                else if (fp1.FightMonster)
                {
                    fp1.Seasons++;
                }
                else if (fp2.FightMonster)
                {
                    fp2.Seasons++;
                }
                else
                {
                    isF = UnityEngine.Random.Range(0, 2) == 0;
                    if (isF)
                    {
                        fp1.Seasons++;
                    }
                    else
                    {
                        fp2.Seasons++;
                    }

                }
        }
    }

    public bool IsRaceFinish()
    {
        // True only once all four rounds have been settled.
        return RaceTypeData == (int)RacePhaseType.finish;
    }

    public uint DoGetCurrentVsRoleId()
    {
        // Returns 0 when the player is out, gave up, or no round is current (RaceTypeData outside
        // 1–4). Otherwise it returns the monster id of this round's scripted opponent.
        if (IsOut || IsAutoOut)
        {
            return 0;
        }

        RaceMonsterProto aiProto = null;
        switch (RaceTypeData)
        {
            case 1: aiProto = FightAiInfo[0];
                break;
            case 2: aiProto = FightAiInfo[1];
                break;
            case 3: aiProto = FightAiInfo[2];
                break;
            case 4: aiProto = FightAiInfo[3];
                break;

        }

        if (aiProto == null) {
            return 0;
        } else {
            return aiProto.MonsterId;
        }
        
    }
}
