/*
 * Runs the role and challenge selection scene. At init, in the challenge select stage it creates
 * the story start window and any of four selection windows that are not already open; in other
 * stages it creates an alert or level window according to the game mode, plus a filter window.
 * After loading it hides the main camera, loads the current role's show model under juese and
 * shows the challenge mode window with its panel hidden. _OnUpdate turns that panel on once the
 * model's show animation reaches idle_ground. Clearing restores the camera and destroys the model.
 */
using UnityEngine;
using GD.ResouceSystem;

public class LoginScene : GameSceneBase
{
    /// <summary>
    /// The same object is stored in Global.CurRoleModel; both references are destroyed on clear and
    /// before a new model is loaded.
    /// </summary>
    private GameObject m_role_model;
    Animator m_shuffle_card_animator;
    /// <summary>
    /// Set when the show animation starts in DoLoadModel and cleared by _OnUpdate once the animator
    /// reaches idle_ground.
    /// </summary>
    bool aniPlaying = false;

    protected override void _OnSceneInit()
    {
        // Each null check on SingletonWindow.Get avoids creating a second copy of a window that is
        // still open; StoryStartWindow is created on every init.
        if (Global.GameState == GameDef.EGameStage.challenge_select_stage)
        {
            if (SingletonWindow<SelectChallengeModeWindow>.Get() == null)
            {
                SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectChallengeModeWindow, null, mloader);
            }

            SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.StoryStartWindow, null, mloader);
            if (SingletonWindow<SelectRoleModelWindow>.Get() == null)
            {
                SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectRoleModelWindow, null, mloader);
            }

            if (SingletonWindow<MainPackageWindow>.Get() == null)
            {
                SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.MainPackageWindow, null, mloader);
            }

            if (SingletonWindow<NameListWindow>.Get() == null)
            {
                SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.NameListWindow, null, mloader);
            }
        }
        else
        {
            if (Global.GameMode == EGameMode.ArenaMode)
            {
                SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.AlertDialogueWindow, null, mloader);
            }
            else if (Global.GameMode == EGameMode.ChallengeMode)
            {
                SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.SelectLevelWindow, null, mloader);
            }
            SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.FilterWindow, null, mloader);
        }
    }

    protected override void _OnClear()
    {
        ClientRoot.instance.mainCamera.gameObject.SetActive(true);

        Utility.Destroy(m_role_model);
        Utility.Destroy(Global.CurRoleModel);
    }

    protected override void _OnUpdate(float deltaTime)
    {
        // Both aniPlaying and Global.IsPlayAnimator must be set, and both are cleared when idle is
        // reached, so the panel is revealed only once per show.
        if (aniPlaying && Global.IsPlayAnimator)
        {
            if (null == m_shuffle_card_animator)
            {
                return;
            }
            AnimatorStateInfo stateInfo = m_shuffle_card_animator.GetCurrentAnimatorStateInfo(0);
            // normalizedTime above 0 requires the idle_ground state to have started playing before
            // the window reacts.
            if (stateInfo.normalizedTime > 0 && stateInfo.IsName("Base Layer.idle_ground"))
            {
                aniPlaying = false;
                Global.IsPlayAnimator = false;
                SingletonWindow<SelectChallengeModeWindow>.Get().DoSetPanelActive(true);
                // When mIsHasSkipAni is false the effect plays and the window opens; otherwise
                // only the panel is turned on.
                if (false == SingletonWindow<SelectChallengeModeWindow>.Get().mIsHasSkipAni)
                {
                    SingletonWindow<SelectChallengeModeWindow>.Get().ShowEffect();
                    SingletonWindow<SelectChallengeModeWindow>.Get().Open();
                }

            }
        }
    }

    protected override void _OnSceneWasLoaded()
    {
        // The main camera stays hidden for this scene and is turned back on in _OnClear.
        ClientRoot.instance.mainCamera.gameObject.SetActive(false);

        DoLoadModel();

        // The window object is shown with its panel off; _OnUpdate turns the panel on after the
        // show animation ends.
        SingletonWindow<SelectChallengeModeWindow>.Get().WindowObject.SetActive(true);
        SingletonWindow<SelectChallengeModeWindow>.Get().DoSetPanelActive(false);
        SingletonWindow<SelectChallengeModeWindow>.Get().DoSetEventType(true);
    }

    /// <summary>
    /// Acts only in the challenge select stage, replacing the skin under juese with the current
    /// role's show model.
    /// </summary>
    public void DoLoadModel()
    {
        if (Global.GameState == GameDef.EGameStage.challenge_select_stage)
        {
            GameObject root = GameObject.Find("juese");
            GameObject skin = Utility.FindNode(root, "dog_01_skin");
            // The skin is hidden but its local position, rotation and scale are copied onto the
            // loaded model.
            skin.SetActive(false);

            if (m_role_model != null)
            {
                Utility.Destroy(m_role_model);
            }

            if (null != Global.CurRoleModel)
            {
                Utility.Destroy(Global.CurRoleModel);
            }

            data_RoleBase rb = data_RoleBaseManager.instance.Find(Singleton<UserMgr>.instance.CurRole.RoleID);
            if (rb == null)
            {
                SingletonMonoBehavior<Logger>.instance.Error("错误的角色ID : {0}!\n", Singleton<UserMgr>.instance.CurRole.RoleID);
                return;
            }
            // An empty showModel is logged, but LoadPrefab is still called with it.
            if (string.IsNullOrEmpty(rb.showModel))
            {
                SingletonMonoBehavior<Logger>.instance.Error("角色数据showModel=NULL，角色ID :  {0}\n", Singleton<UserMgr>.instance.CurRole.RoleID);
            }

            // Loading happens in two callbacks: the prefab loads, its equipment loads onto it, and
            // only then is the model placed and animated; both model references are assigned even
            // when model is null.
            ResourceCenter.instance.LoadPrefab(rb.showModel, delegate (GameObject model)
            {
                Singleton<EquipPackage>.instance.LoadEquip(model, delegate ()
                {
                    if (model != null)
                    {
                        Utility.SetIdentityChild(root, model);
                        model.transform.localPosition = skin.transform.localPosition;
                        model.transform.localRotation = skin.transform.localRotation;
                        model.transform.localScale = skin.transform.localScale;

                        m_shuffle_card_animator = model.GetComponent<Animator>();
                        // Starting show and setting aniPlaying lets _OnUpdate watch for the change
                        // to idle_ground.
                        m_shuffle_card_animator.Play("show");

                        FMOD_StudioSystem.instance.PlayOneShot(rb.roleShowSound, model.transform.position);
                        aniPlaying = true;
                    }
                    else
                    {
                        // With no model both flags are cleared, so _OnUpdate does not wait for an
                        // animation and the panel is not revealed there.
                        aniPlaying = false;
                        Global.IsPlayAnimator = false;
                    }
                    m_role_model = model;
                    Global.CurRoleModel = model;
                });
            });
        }
    }

}
