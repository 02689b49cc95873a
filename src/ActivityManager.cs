/*
 * Drives a daily race activity from a schedule string read from global setup. ActivityTime parses
 * that string into daily cycle windows and continuous date spans, and it answers whether a moment
 * falls inside one. ActivityManager asks it at Initialize and whenever a countdown expires, sets
 * Global.RaceActivityStage to Handing or UnOpen, and keeps one countdown to the next start or end.
 * Update must be fed frame deltas for those countdowns to run. Each stage change destroys or
 * readies the RaceManager race data.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class ActivityManager : Singleton<ActivityManager>, IManager
{
    /// <summary>
    /// Seconds left until the next window opens. Update counts it down only while the stage is
    /// UnOpen and it is above zero, so zero means nothing is scheduled.
    /// </summary>
    private float m_start_activity_time = 0;
    /// <summary>
    /// Seconds left until the current cycle window closes. It stays zero while the activity is open
    /// with no daily end, so Update then never moves the stage out of Handing.
    /// </summary>
    private float m_end_activity_time = 0;

    public void Initialize()
    {
        // With no setup rows, race_activity_time stays null and both countdowns stay zero, so
        // Update never reaches SetActivityStage.
        if (data_GlobalSetupManager.instance.Size <= 0)
        {
            return;
        }
        // Only the first row is read. A null or empty string makes ActivityTime treat the activity
        // as always open.
        string open_time_str = data_GlobalSetupManager.instance.Find(0).competitiveModeOpenTimes;
        race_activity_time = new ActivityTime(open_time_str);

        SetActivityStage();
    }

    public void Destory()
    {
        // Zeroing both countdowns stops Update from scheduling anything until Initialize runs
        // again.
        Global.RaceActivityStage = GameDef.EActivityStage.UnOpen;
        m_start_activity_time = 0;
        m_end_activity_time = 0;
    }

    public void Update(float deltaTime)
    {
        if (Global.RaceActivityStage == GameDef.EActivityStage.UnOpen)
        {
            if (m_start_activity_time > 0)
            {
                m_start_activity_time -= deltaTime;
                if(m_start_activity_time <= 0)
                {
                    // SetActivityStage reads the clock again: a window that is not open now (a
                    // weekday off the list) stays shut and counts down to the next start.
                    StartRace();
                    SetActivityStage();
                }
            }
        }
        else if(Global.RaceActivityStage == GameDef.EActivityStage.Handing)
        {
            if (m_end_activity_time > 0)
            {
                m_end_activity_time -= deltaTime;
                if( m_end_activity_time <= 0)
                {
                    // AccountRace destroys race data before SetActivityStage reads the clock
                    // again; a window still open then counts down to its end once more.
                    AccountRace();
                    SetActivityStage();
                }
            }
        }
    }

    private void SetActivityStage()
    {
        ActivityTime.PartTime cur = new ActivityTime.PartTime(DateTime.Now);
        int open_time_number = race_activity_time.GetOpenTimeNumber();
        if(race_activity_time.CheckContainTime())
        {
            Global.RaceActivityStage = GameDef.EActivityStage.Handing;
            // GetOpenTimeNumber is one-based, hence the minus one to index the open cycle window.
            // When always open, or open by a continuous span, it returns -1: there is no daily
            // end, and the end countdown stays as it is.
            if (open_time_number > 0)
            {
                // GetStringTimeData returns a time such as 22:0:0, and Convert.ToDateTime reads a
                // time-only string as that time on today's date.
                DateTime dt = Convert.ToDateTime(race_activity_time.GetStringTimeData(open_time_number - 1, false));
                string timeend = Utility.ConvertDateTimeInt(dt).ToString();
                // CheckContainTime still counts the end second as open, so the close lands a second later.
                m_end_activity_time = Utility.GetCDTime(timeend) + 1;
                // A window that crosses midnight, open before midnight, ends tomorrow.
                if (m_end_activity_time <= 0)
                {
                    m_end_activity_time += 24 * 60 * 60;
                }
            }

            // This runs whether or not an end countdown was set, so always-open and
            // continuous-span schedules also allow joining.
            Singleton<RaceManager>.instance.CanjoinGame();
        }
        else
        {
            Global.RaceActivityStage = GameDef.EActivityStage.UnOpen;

            // 计算时间到开始的时间
            for (int i = 0; i < race_activity_time.CycleTime.Count; ++i)
            {
                DateTime dt = Convert.ToDateTime(race_activity_time.GetStringTimeData(i, true));
                string timeend = Utility.ConvertDateTimeInt(dt).ToString();
                m_start_activity_time = Utility.GetCDTime(timeend);
                if (m_start_activity_time > 0)
                    break;
            }
            // Every start today has passed (or is this second), so aim at the first window's start
            // tomorrow. Example: first start 20:0:0 and now 21:00 gives about 23 hours. A schedule
            // of continuous spans alone has no daily start.
            if(m_start_activity_time <= 0 && race_activity_time.CycleTime.Count > 0)
            {
                DateTime date = Convert.ToDateTime(race_activity_time.GetStringTimeData(0, true)).AddDays(1);
                string timeend = Utility.ConvertDateTimeInt(date).ToString();
                m_start_activity_time = Utility.GetCDTime(timeend);
            }

            // Race data is destroyed whenever the activity is found shut, before StartRace below
            // initializes it again.
            Singleton<RaceManager>.instance.Destory();
        }
        // Both branches reach this, so every stage decision ends with RaceManager.Initialize.
        StartRace();
    }

    private void AccountRace()
    {
        Singleton<RaceManager>.instance.Destory();//活动结束时销毁Race数据。
    }

    private void StartRace()
    {
        Singleton<RaceManager>.instance.Initialize();
    }

    /// <summary>
    /// The parsed schedule. It is null until Initialize finds a setup row.
    /// </summary>
    private ActivityTime race_activity_time;
    public ActivityTime RaceTime
    {
        get
        {
            return race_activity_time;
        }
    }
}

public class ActivityTime
{
    /// <summary>
    /// One window: begin and end points plus the DayOfWeek numbers, Sunday 0 to Saturday 6, on
    /// which it may be open.
    /// </summary>
    public class ActivityTimeSingle
    {
        public PartTime beginTime;
        public PartTime endTime;
        public List<int> weekday = new List<int>();
        public ActivityTimeSingle()
        {
            beginTime = new PartTime();
            endTime = new PartTime();
        }
    }

    /// <summary>
    /// A calendar point where -1 in any field is a wildcard. Seconds stay 0 when the point is
    /// parsed from schedule text.
    /// </summary>
    public struct PartTime
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;
        public int second;
        public PartTime(DateTime time)
        {
            year = time.Year;
            month = time.Month;
            day = time.Day;
            hour = time.Hour;
            minute = time.Minute;
            second = time.Second;
        }

        /// <summary>
        /// Compares field by field from year down to second and decides at the first field that
        /// differs. If dst holds -1 there, the result is true whatever the later fields hold.
        /// Example: dst year -1 against any real src year returns true at once, so an all-wildcard
        /// date passes both operators and leaves the time of day to CheckOneDay.
        /// </summary>
        public static bool operator >= (PartTime src, PartTime dst)
        {
            if(src.year != dst.year)
            {
                return (src.year > dst.year || dst.year == -1);
            }else if(src.month != dst.month)
            {
                return (src.month > dst.month || dst.month == -1);
            }else if(src.day != dst.day)
            {
                return (src.day > dst.day || dst.day == -1);
            }else if(src.hour != dst.hour)
            {
                return (src.hour > dst.hour || dst.hour == -1);
            }
            else if (src.minute != dst.minute)
            {
                return (src.minute > dst.minute || dst.minute == -1);
            }
            else if (src.second != dst.second)
            {
                return (src.second > dst.second || dst.second == -1);
            }
            // Equal in every field counts as both >= and <=, so the bounds are inclusive.
            return true;
        }

        /// <summary>
        /// Mirror of &gt;= with the same wildcard rule: -1 at the first differing field returns
        /// true.
        /// </summary>
        public static bool operator <= (PartTime src, PartTime dst)
        {
            if (src.year != dst.year)
            {
                return (src.year < dst.year || dst.year == -1);
            }
            else if (src.month != dst.month)
            {
                return (src.month < dst.month || dst.month == -1);
            }
            else if (src.day != dst.day)
            {
                return (src.day < dst.day || dst.day == -1);
            }
            else if (src.hour != dst.hour)
            {
                return (src.hour < dst.hour || dst.hour == -1);
            }
            else if (src.minute != dst.minute)
            {
                return (src.minute < dst.minute || dst.minute == -1);
            }
            else if (src.second != dst.second)
            {
                return (src.second < dst.second || dst.second == -1);
            }
            return true;
        }

        /// <summary>
        /// Compares only the hour, minute and second of the DateTime, ignoring its date, with the
        /// same wildcard rule. CheckOneDay uses these for the daily time check.
        /// </summary>
        public static bool operator >=(DateTime src, PartTime dst)
        {
            if (src.Hour != dst.hour)
            {
                return (src.Hour > dst.hour || dst.hour == -1);
            }
            else if (src.Minute != dst.minute)
            {
                return (src.Minute > dst.minute || dst.minute == -1);
            }
            else if (src.Second != dst.second)
            {
                return (src.Second > dst.second || dst.second == -1);
            }
            return true;
        }

        public static bool operator <=(DateTime src, PartTime dst)
        {
            if (src.Hour != dst.hour)
            {
                return (src.Hour < dst.hour || dst.hour == -1);
            }
            else if (src.Minute != dst.minute)
            {
                return (src.Minute < dst.minute || dst.minute == -1);
            }
            else if (src.Second != dst.second)
            {
                return (src.Second < dst.second || dst.second == -1);
            }
            return true;
        }
    };

    /// <summary>
    /// Set when the schedule string is null or empty. Every time then counts as open, and
    /// GetOpenTimeNumber returns -1.
    /// </summary>
    private bool m_is_total_open = false;

    /// <summary>
    /// Daily windows, tested against both the date range and the time of day.
    /// </summary>
    private List<ActivityTimeSingle> m_cycle_time = new List<ActivityTimeSingle>();
    /// <summary>
    /// Continuous spans, tested against the date range and weekdays only, with no daily time check.
    /// </summary>
    private List<ActivityTimeSingle> m_continuous_time = new List<ActivityTimeSingle>();

    public List<ActivityTimeSingle> CycleTime
    {
        get
        {
            return m_cycle_time;
        }
    }

    public ActivityTime(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            m_is_total_open = false;
            ParserStrToActivityTime(str, m_cycle_time, m_continuous_time);
        }
        else
        {
            m_is_total_open = true;
        }
    }


    public bool CheckContainTime()
    {
        return CheckContainTime(DateTime.Now);
    }

    public bool CheckContainTime(DateTime time)
    {
        if(m_is_total_open)
        {
            return true;
        }
        PartTime current = new PartTime(time);

        // 周期性时间段
        for (int i = 0; i < m_cycle_time.Count; ++i)
        {
            // A cycle window must pass four checks: current between the begin and end points
            // (where wildcards decide), the time of day inside the daily range, and today's
            // weekday in its list.
            if (current >= m_cycle_time[i].beginTime && current <= m_cycle_time[i].endTime
                && CheckOneDay(m_cycle_time[i], time) && CheckInWeekList(m_cycle_time[i].weekday, time))
            {
                return true;
            }
        }

        // 连续性时间段
        for (int i = 0; i < m_continuous_time.Count; ++i)
        {
            // A span skips the daily check, so with concrete dates it stays open through the
            // nights between its begin and end points.
            if (current >= m_continuous_time[i].beginTime && current <= m_continuous_time[i].endTime
                && CheckInWeekList(m_continuous_time[i].weekday, time))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives a cycle window's begin or end as hour:minute:second without zero padding, such as
    /// 20:0:0, for callers to parse. An index outside the cycle list gives an empty string.
    /// </summary>
    public string GetStringTimeData(int index, bool isBegin)
    {
        if(index < 0 || index >= m_cycle_time.Count)
        {
            return string.Empty;
        }
        PartTime partTime = (isBegin ? m_cycle_time[index].beginTime : m_cycle_time[index].endTime);
        return partTime.hour + ":" + partTime.minute + ":" + partTime.second;
    }

    /// <summary>
    /// Repeats the cycle-window test of CheckContainTime and returns the one-based position of the
    /// first match. It returns -1 when the schedule is always open, when no cycle window matches,
    /// or when only a continuous span is open.
    /// </summary>
    public int GetOpenTimeNumber()
    {
        if(m_is_total_open)
        {
            return -1;
        }
        PartTime current = new PartTime(DateTime.Now);

        DateTime time = DateTime.Now;
        // 周期性时间段
        for (int i = 0; i < m_cycle_time.Count; ++i)
        {
            if (current >= m_cycle_time[i].beginTime && current <= m_cycle_time[i].endTime
                && CheckOneDay(m_cycle_time[i], time) && CheckInWeekList(m_cycle_time[i].weekday, time))
            {
                return i + 1;
            }
        }
        return -1;
    }

    // 检查单天时间
    // current时间是否在time单天时间范围内
    private bool CheckOneDay(ActivityTimeSingle time, DateTime current)
    {
        // CheckHour tells whether begin is not later than end within a day. Equal begin and end
        // make a same-day window that matches only that one second.
        if (CheckHour(time.beginTime, time.endTime))
        {
            if (current >= time.beginTime && current <= time.endTime)
            {
                return true;
            }
        }
        else
        {
            // The window crosses midnight: open from begin to midnight and from midnight to end.
            if (current >= time.beginTime || current <= time.endTime)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Orders two points by hour, then minute, then second, ignoring dates and treating -1 as a
    /// plain number. It returns true when begin comes first or both are equal.
    /// </summary>
    private bool CheckHour(PartTime begin, PartTime end)
    {
        if(begin.hour != end.hour)
        {
            return begin.hour < end.hour;
        }else if(begin.minute != end.minute)
        {
            return begin.minute < end.minute;
        }else if(begin.second != end.second)
        {
            return begin.second < end.second;
        }
        return true;
    }

    // 在weekday表示的周时间内
    private bool CheckInWeekList(List<int> list, DateTime current)
    {
        // Matches (int)DayOfWeek against the list. An empty list never matches.
        for (int i = 0; i < list.Count; ++i)
        {
            if((int)(current.DayOfWeek) == list[i])
            {
                return true;
            }
        }
        return false;
    }
    // 解析相关
    private void ParserStrToActivityTime(string str, List<ActivityTimeSingle> cycleTime, List<ActivityTimeSingle> contiTime)
    {
        // Entries with neither '^' nor '~', such as the empty piece after a trailing ';', are
        // dropped. An entry holding both is read as a cycle window.
        string[] timeStrs = str.Split(new char[] { ';' });

        for (int i = 0; i < timeStrs.Length; ++i)
        {
            if (timeStrs[i].Contains('^'))
            {
                cycleTime.Add(ParserStrToCycleTime(timeStrs[i]));
            }
            else if (timeStrs[i].Contains('~'))
            {
                contiTime.Add(ParserStrToContinuousTime(timeStrs[i]));
            }
        }
    }

    private ActivityTimeSingle ParserStrToCycleTime(string str)
    {
        ActivityTimeSingle result = new ActivityTimeSingle();

        // Splits into begin and the rest, then splits the rest at '[' into end and the weekday
        // text. The Substring drops the last character, the closing bracket. An entry with no '['
        // makes the indexing throw.
        string[] beginStr = str.Split(new char[] { '^' });

        result.beginTime = ParserStrToPartTime(beginStr[0]);

        string[] endStr = beginStr[1].Split(new char[] { '[' });

        result.endTime = ParserStrToPartTime(endStr[0]);

        string week = endStr[1].Substring(0, endStr[1].Length - 1);
        result.weekday = ParserStrToWeek(week);
        return result;
    }

    private ActivityTimeSingle ParserStrToContinuousTime(string str)
    {
        ActivityTimeSingle result = new ActivityTimeSingle();

        // Same layout as a cycle entry, with '~' between begin and end.
        string[] beginStr = str.Split(new char[] { '~' });

        result.beginTime = ParserStrToPartTime(beginStr[0]);

        string[] endStr = beginStr[1].Split(new char[] { '[' });

        result.endTime = ParserStrToPartTime(endStr[0]);

        string week = endStr[1].Substring(0, endStr[1].Length - 1);
        result.weekday = ParserStrToWeek(week);
        return result;
    }

    private PartTime ParserStrToPartTime(string str)
    {
        PartTime p = new PartTime();
        string[] strData = str.Split(new char[] { '.' });
        p.year = ParserStrToInt(strData[0]);
        p.month = ParserStrToInt(strData[1]);
        string[] temp = strData[2].Split(new char[] { '/' });
        p.day = ParserStrToInt(temp[0]);
        string[] times = temp[1].Split(new char[] { ':' });
        p.hour = ParserStrToInt(times[0]);
        p.minute = ParserStrToInt(times[1]);
        return p;
    }

    private int ParserStrToInt(string str)
    {
        // '*' becomes the -1 wildcard. Any other text goes to int.Parse, which throws on
        // non-numeric text.
        if (str == "*")
        {
            return -1;
        }
        return int.Parse(str);
    }

    private List<int> ParserStrToWeek(string str)
    {
        List<int> list = new List<int>();
        // Empty or '*' means every day, 0 through 6. Otherwise a comma list such as 1,3,5 is
        // parsed as it stands, with no range check.
        if (string.IsNullOrEmpty(str) || str == "*")
        {
            for (int i = 0; i < 7; ++i)
            {
                list.Add(i);
            }
        }
        else
        {
            string[] strlist = str.Split(new char[]{','});
            for (int i = 0; i < strlist.Length; ++i)
            {
                list.Add(int.Parse(strlist[i]));
            }
        }
        return list;
    }
}
