/*
 * Keeps a registry of stages keyed by integer type and switches the active one. SetActiveState
 * switches immediately by calling OnExit on the old stage, an optional clear handler and then
 * OnEnter on the new one. SetNextState only queues a type. OnUpdate applies the queued type once
 * the active stage reports IsDone, so stages such as GameStartStage can hold a switch until their
 * loading completes.
 */
using System.Collections.Generic;

public class StageManager : Singleton<StageManager>
{
    private IStage activeState;
    public bool GuideEnd { get { return Global.GuideEnd; } set { Global.GuideEnd = value; } }
    /// <summary>
    /// -1 means nothing is queued; any valid queued type is positive because Register rejects types
    /// of zero or below.
    /// </summary>
    private int nextStateType = -1;
    private Dictionary<int, IStage> stMap = new Dictionary<int, IStage>();

    public IStage ActiveState
    {
        get
        {
            return this.activeState;
        }
    }

    public int StateCount
    {
        get
        {
            return this.stMap.Count;
        }
    }

    public void Initialize()
    {
        // Types 1 to 9 are registered once each; the registration order has no effect on lookup.
        Singleton<StageManager>.instance.Register(1, new GameStartStage());
        Singleton<StageManager>.instance.Register(3, new ArenaStage());
        Singleton<StageManager>.instance.Register(4, new BattleStage());
        Singleton<StageManager>.instance.Register(5, new ChallengeModeStage());
        Singleton<StageManager>.instance.Register(2, new ChallengeSelectModeStage());
        Singleton<StageManager>.instance.Register(6, new SelectSceneStage());
        Singleton<StageManager>.instance.Register(7, new StoryStage());
        Singleton<StageManager>.instance.Register(8, new RaceStage());
        Singleton<StageManager>.instance.Register(9, new GuideStage());
    }

    public void Register(int type, IStage st)
    {
        if ((st != null) && (type > 0))
        {
            // Removing first lets a second registration of the same type replace the old stage
            // instead of making Dictionary.Add throw.
            this.UnRegister(type);
            this.stMap.Add(type, st);
        }
    }

    public void UnRegister(int type)
    {
        if (type > 0)
        {
            if (this.stMap.ContainsKey(type))
            {
                this.stMap.Remove(type);
            }
        }
    }

    /// <summary>
    /// Returns null for unknown types instead of throwing.
    /// </summary>
    public IStage GetState(int type)
    {
        if (!this.stMap.ContainsKey(type))
        {
            return null;
        }
        return this.stMap[type];
    }

    public void SetActiveState(int type, Utility.VoidDelegate clearHandle = null)
    {
        // Unknown types are ignored entirely: the current stage keeps running and OnExit is not
        // called.
        if (this.stMap.ContainsKey(type))
        {
            if (this.activeState != null)
            {
                // Requesting the already active type still runs OnExit and then OnEnter on the
                // same instance.
                this.activeState.OnExit();
            }
            if (clearHandle != null)
            {
                clearHandle();
            }
            this.activeState = this.stMap[type];
            if (this.activeState != null)
            {
                // The integer is cast to GameDef.EGameStage only to give the log line a readable
                // name.
                SingletonMonoBehavior<Logger>.instance.Log(string.Format("enter stage : {0}\n", (GameDef.EGameStage) type));
                this.activeState.OnEnter();
                // Unused assets are unloaded after OnEnter, once the new stage has taken
                // references to what it needs.
                UnityEngine.Resources.UnloadUnusedAssets();
            }
        }
    }

    public void SetNextState(int type)
    {
        if (this.stMap.ContainsKey(type))
        {
            // A later call overwrites an earlier queued type; unregistered types are ignored.
            this.nextStateType = type;
        }
    }

    public void OnUpdate(float deltaTime)
    {
        if (this.nextStateType != -1)
        {
            // With no active stage, the queued stage is entered on the first update.
            bool flag = (this.activeState == null) || this.activeState.IsDone();
            if (flag)
            {
                this.SetActiveState(this.nextStateType, null);
                // The queue is cleared after the switch, so OnEnter runs once per queued request.
                this.nextStateType = -1;
            }
        }
    }

    public void OnExitClient()
    {
        if (this.ActiveState != null)
        {
            this.ActiveState.OnExitClient();
        }
    }

    public void Clear()
    {
        // Drops all registrations and the active reference without calling OnExit on the active
        // stage.
        this.stMap.Clear();
        this.activeState = null;
    }
}
