/*
 * Holds one scene record from a binary table and the singleton that loads and finds such records.
 * SceneBase.Load reads every field in a fixed order through one chained Loader. Three nested types
 * each wrap a single list of ints for the player, enemy and qte positions. SceneBaseManager.Load
 * registers factories for all four types with NewHelper, then passes the path, scenebase.tbl and
 * Version to the base Manager load. Find looks records up by baseid.
 */
using Table;
using System.Collections.Generic;

public class SceneBase : Binary, IKey
{
    private uint                           m_baseid;
    private String                         m_name;
    private String                         m_FightScnIcon;
    private uint                           m_NameIndex;
    private String                         m_bgm;
    private String                         m_loading_pic;
    private player_bornposList             m_player_bornposLs;
    private float                          m_player_angal;
    private enemy_bornposList              m_enemy_bornposLs;
    private float                          m_enemy_angal;
    private uint                           m_enemy_1;
    private uint                           m_enemy_2;
    private uint                           m_enemy_3;
    private uint                           m_enemy_4;
    private uint                           m_enemy_5;
    private uint                           m_enemy_6;
    private String                         m_award_m;
    private String                         m_award_n;
    private String                         m_award_x;
    private String                         m_award_y;
    private qte_posList                    m_qte_posLs;
    /// <summary>
    /// Widens baseid to the ulong IKey needs; Find takes a uint, so every key fits.
    /// </summary>
    public ulong Key ()
    {
        return this.m_baseid;
    }
    /// <summary>
    /// Wraps one list of ints as a Binary type so it can sit in the parent's chained Load;
    /// enemy_bornposList and qte_posList are built the same way.
    /// </summary>
    public class player_bornposList: Binary
    {
        public player_bornposList()
        {
        }

        private List<int> m_list;
        public List<int> list
        {
            get
            {
                return this.m_list;
            }
        }

        /// <summary>
        /// Reads the single list starting at index and returns the Loader's Size after the read, as
        /// every Load in this table does.
        /// </summary>
        public override int Load(byte[] buffer, int index)
        {
            Loader loader = new Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    public class enemy_bornposList: Binary
    {
        public enemy_bornposList()
        {
        }

        private List<int> m_list;
        public List<int> list
        {
            get
            {
                return this.m_list;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            Loader loader = new Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    public class qte_posList: Binary
    {
        public qte_posList()
        {
        }

        private List<int> m_list;
        public List<int> list
        {
            get
            {
                return this.m_list;
            }
        }

        public override int Load(byte[] buffer, int index)
        {
            Loader loader = new Loader(ref buffer, index);
            loader.Load(ref m_list);
            return loader.Size;
        }
    }

    public uint baseid
    {
        get { return m_baseid; }
    }
    public string name
    {
        get { return m_name;}
    }
    public string fightScnIcon
    {
        get { return m_FightScnIcon;}
    }
    public uint nameIndex
    {
        get { return m_NameIndex; }
    }
    public string bgm
    {
        get { return m_bgm;}
    }
    public string loadingPic
    {
        get { return m_loading_pic;}
    }
    public player_bornposList playerBornposLs
    {
        get { return m_player_bornposLs; }
    }
    public float playerAngal
    {
        get { return m_player_angal; }
    }
    public enemy_bornposList enemyBornposLs
    {
        get { return m_enemy_bornposLs; }
    }
    public float enemyAngal
    {
        get { return m_enemy_angal; }
    }
    public uint enemy1
    {
        get { return m_enemy_1; }
    }
    public uint enemy2
    {
        get { return m_enemy_2; }
    }
    public uint enemy3
    {
        get { return m_enemy_3; }
    }
    public uint enemy4
    {
        get { return m_enemy_4; }
    }
    public uint enemy5
    {
        get { return m_enemy_5; }
    }
    public uint enemy6
    {
        get { return m_enemy_6; }
    }
    public string awardM
    {
        get { return m_award_m;}
    }
    public string awardN
    {
        get { return m_award_n;}
    }
    public string awardX
    {
        get { return m_award_x;}
    }
    public string awardY
    {
        get { return m_award_y;}
    }
    public qte_posList qtePosLs
    {
        get { return m_qte_posLs; }
    }

    /// <summary>
    /// The chain order is the record layout: each field is read right after the previous one, so
    /// adding, dropping or reordering a field shifts everything after it and must match
    /// scenebase.tbl. For example m_player_angal follows the player position list, so a misread
    /// list would misplace it and every later field.
    /// </summary>
    public override int Load(byte[] buffer, int index)
    {
        Loader loader = new Loader(ref buffer, index);
        loader.Load(ref m_baseid)
            .Load(ref m_name)
            .Load(ref m_FightScnIcon)
            .Load(ref m_NameIndex)
            .Load(ref m_bgm)
            .Load(ref m_loading_pic)
            .Load(ref m_player_bornposLs)
            .Load(ref m_player_angal)
            .Load(ref m_enemy_bornposLs)
            .Load(ref m_enemy_angal)
            .Load(ref m_enemy_1)
            .Load(ref m_enemy_2)
            .Load(ref m_enemy_3)
            .Load(ref m_enemy_4)
            .Load(ref m_enemy_5)
            .Load(ref m_enemy_6)
            .Load(ref m_award_m)
            .Load(ref m_award_n)
            .Load(ref m_award_x)
            .Load(ref m_award_y)
            .Load(ref m_qte_posLs)
            ;
        return loader.Size;
    }
    
    /// <summary>
    /// Passed with the file name to the base Manager load.
    /// </summary>
    public const uint Version = 1227328141u;
}

public sealed class SceneBaseManager : Manager<SceneBase>
{
    private SceneBaseManager()
    {

    }

    /// <summary>
    /// Built once at type initialisation; the private constructor leaves this as the only instance.
    /// </summary>
    private static readonly SceneBaseManager ms_instance = new SceneBaseManager();
    public static SceneBaseManager instance
    {
        get { return ms_instance; }
    }

    public string source
    {
        get { return "scenebase.tbl"; }
    }

    /// <summary>
    /// Register has to run first because it resets NewHelper to this table's types; the bool is the
    /// base load's result.
    /// </summary>
    public bool Load(string path)
    {
        Register();
        return Load(path, source, SceneBase.Version);
    }

    public SceneBase Find(uint key)
    {
		return FindInternal(key);        
    }

    /// <summary>
    /// Clears NewHelper first, so types registered for a table loaded earlier are dropped. Only
    /// SceneBase and its three nested types stay registered until another manager registers its
    /// own.
    /// </summary>
    private static void Register()
    {
        NewHelper.Clear();

        NewHelper.Register(typeof(SceneBase), NewSceneBase);
        NewHelper.Register(typeof(SceneBase.player_bornposList), NewSceneBaseplayer_bornposList);
        NewHelper.Register(typeof(SceneBase.enemy_bornposList), NewSceneBaseenemy_bornposList);
        NewHelper.Register(typeof(SceneBase.qte_posList), NewSceneBaseqte_posList);
    }

    /// <summary>
    /// Each factory returns a fresh, unloaded instance as object for NewHelper to store against its
    /// type.
    /// </summary>
    public static object NewSceneBase() { return new SceneBase();}
    public static object NewSceneBaseplayer_bornposList() { return new SceneBase.player_bornposList();}
    public static object NewSceneBaseenemy_bornposList() { return new SceneBase.enemy_bornposList();}
    public static object NewSceneBaseqte_posList() { return new SceneBase.qte_posList();}
}
