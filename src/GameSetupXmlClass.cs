using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// The game-setup XML (xml/game_setup.xml): selection and camera defaults, score rules, combat
/// constants, rate prompts and SDK ids. Used as Singleton&lt;GameSetupXmlClass&gt;.instance.
/// </summary>
[XmlRoot("game_setup")]
public class GameSetupXmlClass
{
    /// <summary>The file, relative to the resource folders.</summary>
    public const string FileName = "xml/game_setup.xml";

    /// <summary>Selectable ids, the menu camera and the guide battle.</summary>
    public class SelectData
    {
        /// <summary>Comma-separated role ids offered for selection.</summary>
        public string characterIDs;
        /// <summary>Comma-separated scene ids of the level select.</summary>
        public string sceneIDs;
        /// <summary>Menu camera position and Euler rotation, "x,y,z".</summary>
        public string campos;
        public string camrot;
        public float camfov;
        /// <summary>Scene id of the menu scene.</summary>
        public int startscene;
        public int guideCharacterID;
        public int guideSceneID;
        public int guideEnemyID;
        /// <summary>Seconds before the beaten or winning enemy is hidden.</summary>
        public float delayDestroyTime;
    }

    /// <summary>Grade thresholds and score points of the battle settlement.</summary>
    public class SettlementData
    {
        /// <summary>Total score below which the grade is c, b, a, s.</summary>
        public int clevel;
        public int blevel;
        public int alevel;
        public int slevel;
        /// <summary>Time score at the start and its change per second.</summary>
        public float xBase;
        public float x;
        /// <summary>Points per hit, crit, chase combo, counter, dodge, guard break.</summary>
        public int a1;
        public int a2;
        public int c2;
        public int d2;
        public int f;
        public int g;
        /// <summary>Points for a morale attack (h1) or a skill (h2) made at low morale.</summary>
        public int h1;
        public int h2;
        /// <summary>Morale share (0..1) at or below which h1/h2 count.</summary>
        public float h1Val;
        public float h2Val;
        /// <summary>Points (negative: a loss) when the player is hit on morale (j1) or health (j2).</summary>
        public int j1;
        public int j2;
        /// <summary>Seconds each chase-combo (c2) or counter (d2) hit adds to its running timer, and the time at which that timer stops.</summary>
        public float c2AddTime;
        public float c2MaxTime;
        public float d2AddTime;
        public float d2MaxTime;
    }

    /// <summary>Combat constants.</summary>
    public class CombatData
    {
        /// <summary>Time scale and length in seconds of the end-of-battle slow motion.</summary>
        public float End_slow;
        public float Ts;
        /// <summary>Half-extent in NGUI units of the damage numbers' random drift.</summary>
        public float Damage_UI_Range_Max_x;
        public float Damage_UI_Range_Max_y;
        /// <summary>Distance in metres within which a dodged tracking bullet shows "miss".</summary>
        public float Dodge_hint_Range;
        /// <summary>Morale defence that cancels all morale damage.</summary>
        public float A;
        /// <summary>Least morale regain acceleration after a skill.</summary>
        public float Acm;
        /// <summary>Regain delay per share of morale spent, and its cap in seconds.</summary>
        public float T;
        public float Tm;
        /// <summary>Regain speed factor after a guard break.</summary>
        public float BreakX;
        /// <summary>Bar delays in seconds of the break award and of morale taken.</summary>
        public float BreakTimeX;
        public float spTime;
        /// <summary>Seconds before a dropped loot starts to act.</summary>
        public float EET;
    }

    /// <summary>A rate prompt, shown once the player has fought battleTimes battles.</summary>
    public class RateSystem
    {
        [XmlAttribute]
        public int battleTimes;
        [XmlAttribute]
        public string url;
    }

    /// <summary>A Game Center leaderboard category by id.</summary>
    public class GameCenterRank
    {
        [XmlAttribute]
        public int id;
        [XmlText]
        public string category;
    }

    public SelectData select = new SelectData();
    public SettlementData settlement = new SettlementData();
    public CombatData combat = new CombatData();
    /// <summary>Game id and version sent with the SDK logs.</summary>
    public int GameID;
    public string GameVersion;
    /// <summary>The file's rate and leaderboard entries, keyed into the dictionaries by Load.</summary>
    [XmlElement("rate")]
    public List<RateSystem> rateList = new List<RateSystem>();
    [XmlElement("gameCenterRank")]
    public List<GameCenterRank> gameCenterRankList = new List<GameCenterRank>();
    /// <summary>Rate prompts by battle count.</summary>
    [XmlIgnore]
    public Dictionary<int, RateSystem> rateDict = new Dictionary<int, RateSystem>();
    /// <summary>Leaderboard categories by id.</summary>
    [XmlIgnore]
    public Dictionary<int, string> GameCenterRankDict = new Dictionary<int, string>();

    /// <summary>Reads the file (patch folder first); false when no copy exists.</summary>
    public bool Load()
    {
        string path = ResourceCenter.GetFilePath(FileName);
        if (path == null)
        {
            Debug.LogError("Game setup not found: " + FileName);
            return false;
        }
        GameSetupXmlClass data;
        using (FileStream stream = File.OpenRead(path))
        {
            data = (GameSetupXmlClass)new XmlSerializer(typeof(GameSetupXmlClass)).Deserialize(stream);
        }
        select = data.select;
        settlement = data.settlement;
        combat = data.combat;
        GameID = data.GameID;
        GameVersion = data.GameVersion;
        rateList = data.rateList;
        gameCenterRankList = data.gameCenterRankList;
        rateDict.Clear();
        foreach (RateSystem rate in rateList)
        {
            rateDict[rate.battleTimes] = rate;
        }
        GameCenterRankDict.Clear();
        foreach (GameCenterRank rank in gameCenterRankList)
        {
            GameCenterRankDict[rank.id] = rank.category;
        }
        return true;
    }
}
