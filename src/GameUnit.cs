using System;
using System.Collections;
using System.Collections.Generic;
using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// Base of every battle unit: identity, transform helpers, the model and its animator, the owned
/// action and hit controllers, behaviour-tree timers and the frame loop. Start runs _SetType then
/// _OnStart; a loaded model runs _OnLoadedModel, _InitModelTransform, then sets Done and calls
/// OnLoadedCallback; Update runs _OnUpdate, the timers and the tree while aiEnabled.
/// </summary>
public abstract class GameUnit : behaviac.Agent
{
    private static int sNextID;

    private readonly string mID = (++sNextID).ToString();
    private GameObject mModel;
    private Animator mAnimator;
    private float mAnimSpeed = 1f;
    private bool mInStaight;

    protected bool m_done;
    protected ActionController mActionController;
    protected HitDefController mHitDefController;
    protected Dictionary<int, ITimer> m_timeDict = new Dictionary<int, ITimer>();

    /// <summary>Called once the model is loaded and the unit is set up.</summary>
    public Action OnLoadedCallback;

    /// <summary>While true the behaviour tree runs every frame.</summary>
    public bool aiEnabled = true;

    /// <summary>Result of the last behaviour-tree load.</summary>
    public bool btloadResult;

    public GameDef.EUnitType UnitType { get; set; }

    public GameDef.EUnitCamp Camp { get; set; }

    /// <summary>Row id in the role (or monster) table.</summary>
    public int TableID { get; set; }

    public string Name { get; set; }

    /// <summary>Id unique to this unit.</summary>
    public string ID
    {
        get { return mID; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion Rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    /// <summary>Yaw in radians; 0 faces +Z.</summary>
    public float Orientation
    {
        get { return transform.eulerAngles.y * Mathf.Deg2Rad; }
        set
        {
            Vector3 euler = transform.eulerAngles;
            euler.y = value * Mathf.Rad2Deg;
            transform.eulerAngles = euler;
        }
    }

    /// <summary>Radius of the character controller, else half the box collider's width.</summary>
    public float Radius
    {
        get
        {
            if (CController != null)
            {
                return CController.radius;
            }
            return CachedBoxCollider != null ? CachedBoxCollider.size.x * 0.5f : 0f;
        }
    }

    public CharacterController CController { get; protected set; }

    public Collider BaseCollider { get; protected set; }

    public BoxCollider CachedBoxCollider { get; protected set; }

    /// <summary>True once the model is loaded (or the unit has none) and the controllers exist.</summary>
    public bool Done
    {
        get { return m_done; }
    }

    /// <summary>False for units that hits cannot grab.</summary>
    public bool CanCapture { get; set; } = true;

    public ActionController OwnActionController
    {
        get { return mActionController; }
    }

    public HitDefController OwnerHitDefController
    {
        get { return mHitDefController; }
    }

    /// <summary>Tag the current action fragment set, read by the behaviour tree.</summary>
    public string ActionTag { get; set; } = string.Empty;

    /// <summary>Asset name of the model last asked for by ChangeModel.</summary>
    public string ActiveModelName { get; protected set; } = string.Empty;

    public GameDef.EAIValue[] AiTypeArray { get; set; }

    private void Start()
    {
        _SetType();
        _OnStart();
        // A model given directly (a scene-placed object) counts as loaded.
        if (mModel != null && !m_done)
        {
            _OnLoadedModel(mModel);
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        _OnUpdate(deltaTime);
        foreach (ITimer timer in m_timeDict.Values)
        {
            timer.FrameUpdate(deltaTime);
        }
        if (aiEnabled)
        {
            btexec();
        }
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        _OnControllerColliderHit(hit);
    }

    protected virtual void OnDestroy()
    {
        _OnDestroy();
        Singleton<GameUnitMgr>.instance.RemoveGameUnit(this);
    }

    /// <summary>Sets UnitType (and camp) for the unit's class.</summary>
    protected abstract void _SetType();

    protected virtual void _OnStart()
    {
    }

    /// <summary>Starts loading the model, through the loader when there is one.</summary>
    public abstract void OnCreate(SceneLoader loader);

    protected virtual void _OnUpdate(float deltaTime)
    {
    }

    protected virtual void _OnDestroy()
    {
        if (mHitDefController != null)
        {
            ObjectPool.Delete<HitDefController>(mHitDefController);
            mHitDefController = null;
        }
    }

    protected abstract void _OnControllerColliderHit(ControllerColliderHit hit);

    /// <summary>Called once per unit, after the first model is attached.</summary>
    protected virtual void _InitModelTransform()
    {
        _ResetCollider();
        SetCacheTransform();
    }

    /// <summary>Gives the root a character controller on the unit layer; hit lookups use the root's colliders.</summary>
    protected virtual void _ResetCollider()
    {
        this.AddComponentIfMissing<CharacterController>();
        Utility.SetObjectLayer(gameObject, GameDef.UNIT_LAYER);
    }

    /// <summary>
    /// Attaches the loaded model. The first model sets the unit up; a later one (ChangeModel) only
    /// replaces the old model and replays the current action's animation.
    /// </summary>
    protected virtual void _OnLoadedModel(GameObject asset)
    {
        _SetModel(asset);
        if (m_done)
        {
            if (mActionController != null && mActionController.ActiveAction != null)
            {
                mActionController.ProcessActiveAnimation(mActionController.ActiveAction);
            }
            return;
        }
        _InitModelTransform();
        m_done = true;
        if (OnLoadedCallback != null)
        {
            OnLoadedCallback();
        }
    }

    /// <summary>Caches the root's collider components.</summary>
    public void SetCacheTransform()
    {
        CController = GetComponent<CharacterController>();
        BaseCollider = CController != null ? CController : GetComponent<Collider>();
        CachedBoxCollider = GetComponent<BoxCollider>();
    }

    /// <summary>Loads the model asset and attaches it when it arrives.</summary>
    public void ChangeModel(string modelName)
    {
        ActiveModelName = modelName;
        ResourceCenter.instance.LoadPrefab(modelName, _OnLoadedModel);
    }

    public GameObject Get_Model()
    {
        return mModel;
    }

    /// <summary>Makes model the unit's model: the old one is destroyed, a separate model sits at the root's origin.</summary>
    protected void _SetModel(GameObject model)
    {
        if (mModel != null && mModel != model && mModel != gameObject)
        {
            Utility.Destroy(mModel);
        }
        mModel = model;
        if (model != gameObject)
        {
            Utility.SetIdentityChild(gameObject, model);
            Utility.SetObjectLayer(model, gameObject.layer);
        }
        mAnimator = model.GetComponentInChildren<Animator>();
        if (mAnimator != null && mInStaight)
        {
            mAnimator.speed = 0f;
        }
    }

    public Animator Get_Animator()
    {
        return mAnimator;
    }

    /// <summary>Cross-fades to a state, starting at normalizedTime and playing at speed.</summary>
    public void CrossFade(string name, float blendTime, float normalizedTime, float speed)
    {
        if (mAnimator == null)
        {
            return;
        }
        mAnimSpeed = speed;
        if (!mInStaight)
        {
            mAnimator.speed = speed;
        }
        mAnimator.CrossFade(name, blendTime, 0, normalizedTime);
    }

    /// <summary>Starts a hit-stop: the animation freezes.</summary>
    public void BeginStaight()
    {
        mInStaight = true;
        if (mAnimator != null)
        {
            mAnimator.speed = 0f;
        }
    }

    /// <summary>Ends a hit-stop: the animation plays on.</summary>
    public void EndStaight()
    {
        mInStaight = false;
        if (mAnimator != null)
        {
            mAnimator.speed = mAnimSpeed;
        }
    }

    /// <summary>Called once when the action enters its pose part; the animation holds its last frame.</summary>
    public virtual void OnEnterPoseTime()
    {
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>Shows or hides the unit after delay seconds.</summary>
    public void _OnVisible(float delay, bool visible)
    {
        StartCoroutine(_SetVisible(delay, visible));
    }

    private IEnumerator _SetVisible(float delay, bool visible)
    {
        yield return new WaitForSeconds(delay);
        SetActive(visible);
    }

    public ITimer Get_Timer(int id)
    {
        ITimer timer;
        m_timeDict.TryGetValue(id, out timer);
        return timer;
    }

    /// <summary>Starts a timer under id unless one runs already.</summary>
    public void addTimeUpdateListener(int id)
    {
        if (!m_timeDict.ContainsKey(id))
        {
            AITimer timer = new AITimer();
            timer.StartTime();
            m_timeDict.Add(id, timer);
        }
    }

    public void removeTimeUpdateListener(int id)
    {
        m_timeDict.Remove(id);
    }

    /// <summary>Clears the load state before a pooled unit is used again.</summary>
    public virtual void Reset()
    {
        m_done = false;
        OnLoadedCallback = null;
    }
}
