/*
 * Keeps battle points per category in an int array indexed by EScoreType. It also keeps a time
 * score that grows at a configured rate, and two timers that stop themselves at configured
 * maximums. The sum properties add fixed index ranges of the enum and clamp negative totals to 0.
 * OnUpdate moves each timer only while its flag is on. Reset zeroes every category, sets the time
 * score back to its base and turns all flags off, so BeginUpdateTime has to be set after Reset.
 * SaveMaxScore keeps the best value per category in prefs, keyed by the enum name.
 */
using UnityEngine;
using System;

public class BattleScore
{
    /// <summary>
    /// Order matters: AttackScore sums st_hit to st_break (0–7), SkillScore sums st_gedangfanji to
    /// st_hpbeiji (8–12, including st_time), and DefenseScore sums st_gedang to the end (13–15).
    /// Max sets the array length. Renaming a member changes its prefs key.
    /// </summary>
    public enum EScoreType
    {
        st_hit,
        st_crite,
        st_touchwall,
        st_touchground,
        st_zuiji,
        st_zuijilianji,
        st_beiji,
        st_break,
        st_gedangfanji,
        st_weixiangongji,
        st_time,
        st_shiqibeiji,
        st_hpbeiji,
        st_gedang,
        st_miss,
        st_kuaishuhuifu,

        Max
    }


    #region Attribute
    public long TotalScore
    {
        get
        {
            long score = 0;
            // Includes the time score, since GetScore substitutes it for st_time.
            for (int i = 0; i < mScores.Length; ++i)
            {
                score += GetScore((EScoreType)i);
            }
            return score < 0 ? 0 : score;
        }
    }
    public long BattleTotalScore
    {
        get
        {
            long score = 0;
            for (int i = 0; i < mScores.Length; ++i)
            {
                EScoreType type = (EScoreType)i;
                // Leaves out the time score and the st_shiqibeiji and st_hpbeiji entries.
                if (type == EScoreType.st_time || type == EScoreType.st_shiqibeiji || type == EScoreType.st_hpbeiji)
                    continue;
                score += GetScore(type);
            }
            return score < 0 ? 0 : score;
        }
    }
    public long AttackScore
    {
        get
        {
            long score = 0;
            for (int i = 0, iEnd = (int)EScoreType.st_gedangfanji; i < iEnd; ++i)
            {
                score += GetScore((EScoreType)i);
            }
            return score < 0 ? 0 : score;
        }
    }
    public long SkillScore
    {
        get
        {
            long score = 0;
            for (int i = (int)EScoreType.st_gedangfanji, iEnd = (int)EScoreType.st_gedang; i < iEnd; ++i)
            {
                score += GetScore((EScoreType)i);
            }
            return score < 0 ? 0 : score;
        }
    }
    public long DefenseScore
    {
        get
        {
            long score = 0;
            for (int i = (int)EScoreType.st_gedang, iEnd = (int)EScoreType.Max; i < iEnd; ++i)
            {
                score += GetScore((EScoreType)i);
            }
            return score < 0 ? 0 : score;
        }
    }
    public bool BeginUpdateTime
    {
        get { return mBeginUpdateTime; }
        set { mBeginUpdateTime = value; }
    }
    public float BouneTime
    {
        get { return mBouneTime; }
        set 
        {
            mBouneTime = value;
            // Reaching d2MaxTime stops the timer but leaves the value as it is, so it can
            // overshoot by one frame's delta.
            if(mBouneTime>=Singleton<GameSetupXmlClass>.instance.settlement.d2MaxTime)
            {
                BeginBouneTimer = false;
            }
        }
    }
    public bool BeginBouneTimer
    {
        get { return mBeginBouneTimer; }
        set { mBeginBouneTimer = value; }
    }
    public float KnockOutExTime
    {
        get { return mKnockOutExTime; }
        set 
        { 
            mKnockOutExTime = value;
            // Same rule as BouneTime, using c2MaxTime.
            if(mKnockOutExTime >= Singleton<GameSetupXmlClass>.instance.settlement.c2MaxTime)
            {
                BeginKnockOutExTimer = false;
            }
        }
    }
    public bool BeginKnockOutExTimer
    {
        get { return mBeginKnockOutExTimer; }
        set { mBeginKnockOutExTimer = value; }
    }
    #endregion

    #region Method
    public void AddScore(EScoreType type,int val)
    {
        // The index must lie below Max.
        mScores[(int)type] += val;
    }
    public void SetScore(EScoreType type, int val)
    {
        mScores[(int)type] = val;
    }

    public int GetScore(EScoreType type)
    {
        // The array slot for st_time is never read. The float time score is truncated instead, so
        // 123.9 reads as 123.
        if(type == EScoreType.st_time)
            return (int)mTimeScore;
        return mScores[(int)type];
    }
    public void Reset()
    {
        for (int i = 0; i < mScores.Length; ++i )
        {
            mScores[i] = 0;
        }
        // The time score restarts from the configured base rather than 0.
        mTimeScore = Singleton<GameSetupXmlClass>.instance.settlement.xBase;
        BeginUpdateTime = false;
        BeginKnockOutExTimer = false;
        BeginBouneTimer = false;
    }

    public void OnUpdate(float deltaTime)
    {
        UpdateKnockOutExTimer(deltaTime);
        UpdateBouneTimer(deltaTime);
        UpdateTimeScore(deltaTime);
    }

    public void SaveMaxScore()
    {
        for (int i = 0; i < mScores.Length; ++i)
        {
            string tp = ((EScoreType)i).ToString();
            int val = PreviewLabs.PlayerPrefs.GetInt(tp);
            int var = GetScore((EScoreType)i);
            // Only a strictly higher value overwrites the stored best.
            if (var > val)
            {
                PreviewLabs.PlayerPrefs.SetInt(tp, var);
            }
        }
    }
    #endregion

    private void UpdateKnockOutExTimer(float deltaTime)
    {
        if (!mBeginKnockOutExTimer)
        {
            return;
        }
        KnockOutExTime += deltaTime;
    }
    private void UpdateBouneTimer(float deltaTime)
    {
        if (!BeginBouneTimer)
        {
            return;
        }
        BouneTime += deltaTime;
    }
    private void UpdateTimeScore(float deltaTime)
    {
        if (!BeginUpdateTime)
        {
            return;
        }
        // Grows by x points per second. For example, with x = 10, two seconds add 20.
        mTimeScore += Singleton<GameSetupXmlClass>.instance.settlement.x * deltaTime;
    }

    #region Member
    private bool mBeginKnockOutExTimer = false;
    private float mKnockOutExTime = 0;
    private bool mBeginBouneTimer = false;
    private float mBouneTime = 0;
    private float mTimeScore = 0;
    private bool mBeginUpdateTime = false;
    private int[] mScores = new int[(int)EScoreType.Max];
    #endregion
}
