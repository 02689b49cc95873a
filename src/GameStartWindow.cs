/*
 * Runs the boot screen as a small stage machine. Awake hides the start, splash and language panels
 * and enters the logo stage. Update then counts DelayTime down and either goes straight to the
 * splash or shows GameUpdateWindow and lets the asset updater begin. GameUpdateWindow calls
 * OnDownloaded to enter the splash, and when SplashTime runs out, OnStartGame reveals the start
 * panel and version. A language picker shares _language between the panel's toggles and _OnClick.
 * The start button leaves through OnChangeStage once the active GameStartStage reports it is done.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameStartWindow : MonoBehaviour
{
    public static GameStartWindow instance { get; private set; }

    public GameObject BtnStart = null;
    public GameObject LogoGo = null;
    public GameObject SplashObject = null;
    public GameObject StartParent = null;
    public UILabel VersionLabel = null;
    public GameObject LanguageGo = null;
    private GameObject ModelGo = null;

    /// <summary>
    /// _OpenLanguage indexes these 0 to 9 as ChineseSimplified, ChineseTraditional, English,
    /// Russian, Japanese, Vietnamese, Hindi, Indonesian, Thai, Melayu, so the array needs at least
    /// ten entries in that order; it must also be assigned before Awake.
    /// </summary>
    public UIToggle[] toggles = null;

    public GameObject Copyright = null;

    /// <summary>
    /// Update subtracts unscaled frame time from this field itself, so the value is used up once
    /// rather than reset.
    /// </summary>
    public float SplashTime = 1.0f;
    /// <summary>
    /// Logo time before the updater decision, consumed in place; the default 3.0 at 60 frames per
    /// second lasts about 180 frames.
    /// </summary>
    public float DelayTime = 3.0f;

    /// <summary>
    /// Latches after the first accepted start press so OnChangeStage runs once; a press while the
    /// start stage is not done leaves it false.
    /// </summary>
    private bool mClicked = false;

    public enum EStage
    {
        none,
        logo,
        splash,
        start,
        update,
    }

    private EStage _stage = EStage.none;
    /// <summary>
    /// Pending pick in the language panel; _OpenLanguage seeds it from UserSettings, and only
    /// btn_sure passes it on to ChangeLanguage.
    /// </summary>
    private GameDef.ELanguage _language;

    public bool Clicked
    {
        get { return mClicked; }
    }

    /// <summary>
    /// Final stage: hides the update window, splash, logo and language panel and shows StartParent.
    /// Setting start means Update no longer acts, so calling this directly also ends any running
    /// timer.
    /// </summary>
    public void OnStartGame()
    {
        _stage = EStage.start;

        if (GameUpdateWindow.instance != null)
        {
            GameUpdateWindow.instance.Show(false);
        }

        if (StartParent != null)
        {
            StartParent.SetActive(true);
        }

        if (SplashObject != null)
        {
            SplashObject.SetActive(false);
        }

        if (LogoGo != null)
        {
            LogoGo.SetActive(false);
        }

        if (LanguageGo != null)
        {
            LanguageGo.SetActive(false);
        }

        // version
        if (VersionLabel != null)
        {
            // Needs the AssetsUpdater singleton to exist by now.
            VersionLabel.text = "Version : " + GameUpdater.AssetsUpdater.instance.RealClientVersion;
        }
    }
    
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs on a
            // duplicate.
            UnityEngine.Object.Destroy(gameObject);
        }

        if (StartParent != null)
        {
            StartParent.SetActive(false);
        }

        if (SplashObject != null)
        {
            SplashObject.SetActive(false);
        }

        if (LanguageGo != null)
        {
            LanguageGo.SetActive(false);
        }

        _stage = EStage.logo;

        if (UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified || UserSettings.LanguageType == GameDef.ELanguage.ChineseTraditional)
        {
            if (Copyright != null) Copyright.SetActive(false);
        }
        else
        {
            if (Copyright != null) Copyright.SetActive(false);
        }
        for (int i = 0; i < toggles.Length; i++)
        {
            UIEventListener temp = Utility.ScriptGet<UIEventListener>(toggles[i].gameObject);
            temp.onClick = _OnClick;
        }

        // btn_sure, btn_close and language are found by name under this object and share _OnClick;
        // a missing one is simply not wired.
        GameObject logo = Utility.FindNode(gameObject, ("btn_sure"));
        if (logo != null)
        {
            UIEventListener listener = Utility.ScriptGet<UIEventListener>(logo);
            listener.onClick = _OnClick;
        }

        GameObject exit = Utility.FindNode(gameObject, ("btn_close"));
        if (exit != null)
        {
            UIEventListener listener = Utility.ScriptGet<UIEventListener>(exit);
            listener.onClick = _OnClick;
        }

        GameObject language = Utility.FindNode(gameObject, ("language"));
        if (language != null)
        {
            UIEventListener listener = Utility.ScriptGet<UIEventListener>(language);
            listener.onClick = _OnClick;
        }

        // Label2 (2) keeps its x and sits at y -234 for ChineseSimplified or -337 for any other
        // language; btn_sure applies the same rule.
        UILabel label = Utility.FindNode<UILabel>(gameObject, ("Label2 (2)"));
        if (UserSettings.LanguageType == GameDef.ELanguage.ChineseSimplified)
        {
            label.transform.localPosition = new Vector3(label.transform.localPosition.x, -234);
        }
        else
        {
            label.transform.localPosition = new Vector3(label.transform.localPosition.x, -337);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name: muban1 to muban10 pick a language, btn_sure applies
    /// it, btn_close closes without applying, and language opens the panel; other names do nothing.
    /// For example muban3 sets _language to English and checks only its toggle, but nothing is
    /// saved until btn_sure.
    /// </summary>
    private void _OnClick(GameObject go)
    {
        if (go.name == "muban1")
        {
            _language = GameDef.ELanguage.ChineseSimplified;
            _SelectLanguage(go);
        }
        else if (go.name == "muban2")
        {
            _language = GameDef.ELanguage.ChineseTraditional;
            _SelectLanguage(go);
        }
        else if (go.name == "muban3")
        {
            _language = GameDef.ELanguage.English;
            _SelectLanguage(go);
        }
        else if (go.name == "muban4")
        {
            _language = GameDef.ELanguage.Russian;
            _SelectLanguage(go);
        }
        else if (go.name == "muban5")
        {
            _language = GameDef.ELanguage.Japanese;
            _SelectLanguage(go);
        }
        else if (go.name == "muban6")
        {
            _language = GameDef.ELanguage.Vietnamese;
            _SelectLanguage(go);
        }
        else if (go.name == "muban7")
        {
            _language = GameDef.ELanguage.Hindi;
            _SelectLanguage(go);
        }
        else if (go.name == "muban8")
        {
            _language = GameDef.ELanguage.Indonesian;
            _SelectLanguage(go);
        }
        else if (go.name == "muban9")
        {
            _language = GameDef.ELanguage.Thai;
            _SelectLanguage(go);
        }
         else if (go.name == "muban10")
        {
            _language = GameDef.ELanguage.Melayu;
            _SelectLanguage(go);
        }
        else if (go.name == "btn_sure")
        {
            _OpenLanguage(false);

            UILabel label = Utility.FindNode<UILabel>(gameObject, ("Label2 (2)"));
            if (_language == GameDef.ELanguage.ChineseSimplified)
            {
                label.transform.localPosition = new Vector3(label.transform.localPosition.x, -234);
                if (Copyright != null) Copyright.SetActive(true);
            }
            else
            {
                label.transform.localPosition = new Vector3(label.transform.localPosition.x, -337);
                if (Copyright != null) Copyright.SetActive(false);
            }

            // 保存语言
            ClientRoot.instance.Client.ChangeLanguage(_language);
            PreviewLabs.PlayerPrefs.Flush();

            GameSDK.SendPushMessage();
            GameSDK.SendOpenKtMessage(true);
        }
        else if (go.name == "btn_close")
        {
            // UserSettings stays unchanged, and the next open reseeds _language from it.
            _OpenLanguage(false);
        }
        else if (go.name == "language")
        {
            _OpenLanguage(true);
        }
    }

    /// <summary>
    /// Makes the toggles a single choice: every one is cleared, then the clicked object's own
    /// UIToggle, if it has one, is set.
    /// </summary>
    private void _SelectLanguage(GameObject go)
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].value = false;
        }
        UIToggle tmp = go.GetComponent<UIToggle>();
        if (tmp != null)
        {
            tmp.value = true;
        }
    }

    /// <summary>
    /// Shows the language panel when b is true and hides it otherwise, with ModelGo, when set,
    /// taking the opposite state. Opening clears every toggle, then checks the one for the saved
    /// language and copies that language into _language. A language outside the ten cases leaves no
    /// toggle checked and _language as it was.
    /// </summary>
    private void _OpenLanguage(bool b)
    {
        if (null != ModelGo)
        {
            ModelGo.SetActive(!b);
        }
        LanguageGo.SetActive(b);
        if (b)
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i].value = false;
            }

            switch (UserSettings.LanguageType)
            {
                case GameDef.ELanguage.ChineseSimplified:
                    toggles[0].value = true;
                    _language = GameDef.ELanguage.ChineseSimplified;
                    break;
                case GameDef.ELanguage.ChineseTraditional:
                    toggles[1].value = true;
                    _language = GameDef.ELanguage.ChineseTraditional;
                    break;
                case GameDef.ELanguage.English:
                    toggles[2].value = true;
                    _language = GameDef.ELanguage.English;
                    break;
                case GameDef.ELanguage.Russian:
                    toggles[3].value = true;
                    _language = GameDef.ELanguage.Russian;
                    break;
                case GameDef.ELanguage.Japanese:
                    toggles[4].value = true;
                    _language = GameDef.ELanguage.Japanese;
                    break;
                case GameDef.ELanguage.Vietnamese:
                    toggles[5].value = true;
                    _language = GameDef.ELanguage.Vietnamese;
                    break;
                case GameDef.ELanguage.Hindi:
                    toggles[6].value = true;
                    _language = GameDef.ELanguage.Hindi;
                    break;
                case GameDef.ELanguage.Indonesian:
                    toggles[7].value = true;
                    _language = GameDef.ELanguage.Indonesian;
                    break;
                case GameDef.ELanguage.Thai:
                    toggles[8].value = true;
                    _language = GameDef.ELanguage.Thai;
                    break;
                case GameDef.ELanguage.Melayu:
                    toggles[9].value = true;
                    _language = GameDef.ELanguage.Melayu;
                    break;
            }
        }
    }

    private void _OnSplash()
    {
        if (SplashObject != null)
        {
            SplashObject.SetActive(true);
        }

        if (LogoGo != null)
        {
            LogoGo.SetActive(false);
        }
    }

    private void _OnDelayFinished()
    {
        OnStartGame();
    }

    /// <summary>
    /// A press counts only when the active stage is a GameStartStage whose IsDone is true; then
    /// OnChangeStage runs and mClicked blocks later presses. BtnStart must be assigned.
    /// </summary>
    private void Start()
    {
        mClicked = false;

        UIEventListener.Get(BtnStart).onClick = (go) =>
        {
            if (!mClicked)
            {
                GameStartStage stage = Singleton<StageManager>.instance.ActiveState as GameStartStage;
                if (stage != null && stage.IsDone())
                {
                    this.OnChangeStage();
                    mClicked = true;
                }
            }
        };
    }

    public void OnDownloaded()
    {
        _stage = EStage.splash;

        _OnSplash();
    }

    /// <summary>
    /// Unscaled time keeps the countdowns running even when Time.timeScale is zero.
    /// </summary>
    private void Update()
    {
        if (_stage == EStage.logo)
        {
            DelayTime -= Time.unscaledDeltaTime;
            if (DelayTime <= 0)
            {
                // is open update
                bool openUpdater = ClientSetupXmlClass.instance.client.useUpdater;
                if (!openUpdater)
                {
                    this.OnDownloaded();
                }
                else
                {
                    _stage = EStage.update;

                    if (GameUpdateWindow.instance != null)
                    {
                        GameUpdateWindow.instance.Show(true);
                    }

                    if (SplashObject != null)
                    {
                        SplashObject.SetActive(false);
                    }

                    if (LogoGo != null)
                    {
                        LogoGo.SetActive(false);
                    }

                    // After half a second the updater is told to start downloading;
                    // GameUpdateWindow.StartGame later returns control through OnDownloaded.
                    Utility.DelayFinish(0.5f, (text) => { GameUpdater.AssetsUpdater.instance.StartDownload = true; }, true, new object[0]);
                }
            }
        }
        else if (_stage == EStage.splash)
        {
            SplashTime -= Time.unscaledDeltaTime;
            if (SplashTime <= 0)
            {
                // Setting start first stops this branch from firing on later frames.
                _stage = EStage.start;

                _OnDelayFinished();
            }
        }
    }

    /// <summary>
    /// On Android it goes straight to challenge select. Elsewhere a guide_index of zero or less is
    /// set to 1 and the guide stage loads, so the guide appears once, and the start-up SDK messages
    /// are sent. The system-info message goes out on every platform.
    /// </summary>
    public void OnChangeStage()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage);
        }
        else
        {
            // guide
            if (PreviewLabs.PlayerPrefs.GetInt("guide_index") <= 0)
            {
                PreviewLabs.PlayerPrefs.SetInt("guide_index", 1);
                Global.ChangeGameStage(GameDef.EGameStage.guide_stage, true);
            }
            else
            {
                Global.ChangeGameStage(GameDef.EGameStage.challenge_select_stage);
            }

            this.SendInitSDKMessage();
        }

        GameSDK.SendSystemInforMessage();
    }
    
    /// <summary>
    /// Clears instance only if it points here, so a destroyed duplicate does not unset the live
    /// window.
    /// </summary>
    private void OnDestroy()
    {
        BtnStart = null;
        SplashObject = null;
        StartParent = null;
        VersionLabel = null;

        if (instance == this)
        {
            instance = null;
        }
    }

    private void SendInitSDKMessage()
    {
        GameSDK.SendGameCenterLoginMessage();
        GameSDK.SendRePlayInit();
        GameSDK.SendPushMessage();
        GameSDK.SendOpenKtMessage(true);
        GameSDK.SendKTplayRewardMessage();
    }
}
