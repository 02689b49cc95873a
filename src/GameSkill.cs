/*
 * Tracks the cooldown of one skill owned by an actor and loads its table row by skill id. Init
 * sets the id, row, owner and cooldown, Cast starts a cooldown of TotalCD seconds, and Update,
 * called with each frame's deltaTime, counts it down until the state returns to SKILL_NONE. New
 * clears the fields so a pooled instance can be reused.
 */
using UnityEngine;

public class GameSkill : IPoolable
{
    public enum SkillState : int
    { 
        SKILL_CDING = 1,
		SKILL_DESCRESS_TIME = 2,
		SKILL_NONE = 3
    };

    public bool IsAvailable { get { return SkillTable != null; } }
    public SkillState CurrentState { get { return mSkillState; } }


    private SkillState mSkillState = SkillState.SKILL_NONE;
	private data_SkillBase mSkillTable = null;
	private int mSkillID = -1;
	private float mCD = 0;
	
	private GameActor mOwner = null;

    private float mDesTime = 0;

	public data_SkillBase SkillTable 
	{
		get
		{
			if (mSkillTable == null)
			{
				// Lazy lookup with caching. If Find returns null, the lookup runs again on every
				// access, and IsAvailable reports false.
				mSkillTable = data_SkillBaseManager.instance.Find((ushort)mSkillID);
			}
			
			return mSkillTable;
		}
	}

    public string SkillIcon 
	{ 
		get { 
		    return SkillTable.pathicon; 
		} 
	}

	public bool isCding
	{
		get{
			return mSkillState == SkillState.SKILL_CDING;
		}
	}
    
    public float CD { 
        get {
            return mCD;
        }

        set { mCD = value; }
    }

    public float TotalCD {
        get {
            // The table value is multiplied by 0.001, so a skillCd of 1500 gives a TotalCD of 1.5.
            float cd = SkillTable.skillCd * 0.001f;
            return cd;
        }
    }

    public float RemainCD { 
        get {
            if (mSkillState != SkillState.SKILL_CDING)
                return 0;
            // Only a cooling skill reports time left. An mCD above TotalCD is capped, so an mCD of
            // 2 with a TotalCD of 1.5 reports 1.5.
            return Mathf.Clamp(mCD, 0, TotalCD);
        }
    }
    public GameActor Owner { get { return mOwner; } }
    public float cdPercent
    {
        get
        {
            // The ratio is 1 right after Cast and falls toward 0 as Update subtracts time.
            return mCD / TotalCD;
        }
    }

    public int SkillId 
	{
		get { return mSkillID; }
	}


    public void Init(int skID, GameActor owner)
    {
        mSkillID = skID;
        mSkillTable = data_SkillBaseManager.instance.Find((ushort)skID);
        mCD = 0;
        mOwner = owner;
    }

	public void Cast()
	{
        // Calls made while cooling or in SKILL_DESCRESS_TIME are ignored, so a running cooldown is
        // never restarted.
        if (mSkillState == SkillState.SKILL_DESCRESS_TIME || mSkillState == SkillState.SKILL_CDING) return;
		mSkillState = SkillState.SKILL_CDING;

		mCD = TotalCD;
	}


	public void Update(float deltaTime)
	{

        if (mSkillState == SkillState.SKILL_NONE) return;
		
		switch(mSkillState)
		{
            case SkillState.SKILL_CDING:

				// An overshoot is clamped. With mCD at 0.02 and a deltaTime of 0.05, mCD becomes
				// -0.03, is reset to 0, and the skill returns to SKILL_NONE.
				mCD -= deltaTime;
				if (mCD <= 0.0f)
				{
					mCD = 0;
					mSkillState = SkillState.SKILL_NONE;
				}

				break;

            case SkillState.SKILL_DESCRESS_TIME:

				// This state counts mDesTime down first, then starts a full TotalCD cooldown.
				mDesTime -= deltaTime;
				if (mDesTime <= 0.0f)
				{
					mDesTime = 0;
					mCD = TotalCD;

					mSkillState = SkillState.SKILL_CDING;
				}
				break;
		}
	}


    public void Create()
    { 
    }
    public void New()
    {
        // New resets the pooled instance so a later Init starts from an empty id, owner, row and
        // cooldown.
        mSkillID = -1;
        mOwner = null;
        mSkillTable = null;
        mCD = 0;
    }
    public void Delete()
    { 
    
    }
}
