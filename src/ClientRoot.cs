using UnityEngine;

/// <summary>
/// The app root in the "main" scene. It creates the managers and the client, registers the stages
/// and enters the first one, drives the stages and the managers that need a tick each frame, and
/// passes quit and pause on to the code that saves.
/// </summary>
public class ClientRoot : MonoBehaviour
{
    public static ClientRoot instance { get; private set; }

    public Camera mainCamera;
    public Camera uiCamera;
    public Transform nguiRoot;
    public FMOD_PlayBgm LoadingBGM;

    /// <summary>Joystick drag (screen pixels) below which the direction keys stay as they are.</summary>
    public float MinInputMagnitude = 20f;

    /// <summary>
    /// Sectors of the joystick angle, measured clockwise from straight up (BattleWindow): up is
    /// (x, y], right (x, y], left [x, y); anything else is down.
    /// </summary>
    public Vector2 JoystickUpRange = new Vector2(-45f, 45f);
    public Vector2 JoystickRightRange = new Vector2(45f, 135f);
    public Vector2 JoystickLeftRange = new Vector2(-135f, -45f);

    public Client Client { get; private set; }

    /// <summary>The patch stage, run before the first stage while the client setup asks for it.</summary>
    private GameUpdateStage mUpdateStage;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<Logger>();
        gameObject.AddComponent<GD.ResouceSystem.ResourceCenter>();
        gameObject.AddComponent<WindowManager>();
        Client = new Client();
        Singleton<ClockMgr>.instance.Initialize();
    }

    private void Start()
    {
        Singleton<StageManager>.instance.Initialize();
        if (ClientSetupXmlClass.instance.client.useUpdater)
        {
            mUpdateStage = new GameUpdateStage();
            mUpdateStage.OnEnter();
        }
        else
        {
            Singleton<StageManager>.instance.SetActiveState((int)GameDef.EGameStage.startup_stage);
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        Singleton<ClockMgr>.instance.Update();
        Client.Update(Time.unscaledDeltaTime);
        if (mUpdateStage != null)
        {
            // The first stage reads the client files, so it waits until the patch is in place.
            mUpdateStage.OnUpdate(deltaTime);
            if (Singleton<GameUpdater.AssetsUpdater>.instance.Stage == GameUpdater.AssetsUpdater.EStage.done)
            {
                mUpdateStage.OnExit();
                mUpdateStage = null;
                Singleton<StageManager>.instance.SetActiveState((int)GameDef.EGameStage.startup_stage);
            }
            else
            {
                // The managers below read the profile and tables the first stage loads.
                return;
            }
        }

        StageManager stages = Singleton<StageManager>.instance;
        stages.OnUpdate(deltaTime);
        if (stages.ActiveState != null)
        {
            stages.ActiveState.OnUpdate(deltaTime);
        }

        Singleton<ActivityManager>.instance.Update(deltaTime);
        Singleton<AwardManage>.instance.Update(deltaTime);
        Singleton<ShopManager>.instance.Update(deltaTime);
        Singleton<GameEventManager>.instance.OnUpdate();
        NativeSDK.Bridge.Deliver(GameSDK.PlatformMessage);
    }

    /// <summary>Going to the background saves, as a quit would.</summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            _Save();
        }
    }

    private void OnApplicationQuit()
    {
        Singleton<StageManager>.instance.OnExitClient();
        _Save();
    }

    /// <summary>Snapshots an interrupted challenge run, then writes the profile and the prefs.</summary>
    private void _Save()
    {
        Singleton<ChallengeDataManage>.instance.OnApplicationQuit();
        Singleton<UserMgr>.instance.SaveUserData();
        PreviewLabs.PlayerPrefs.Flush();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
