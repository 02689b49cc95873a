using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// Shows a pooled effect prefab. With an owner it is bound to the owner's bone (bindMode 0: it
/// follows) or placed there once (other modes); without one it is placed at the given world
/// position. StopEffect returns it to the effect pool; an effect with a DelayDestroy returns
/// there by itself when its time is up.
/// </summary>
public class PlayEffectEvent : GameEvent
{
    private const int StopModeUnique = 16;

    private string mResName;
    private GameActor mOwner;
    private Transform mRoot;
    private bool mHasRoot;
    private Vector3 mOffset;
    private Vector3 mScale;
    private Vector3 mEuler;
    private int mBindMode;
    private int mStopMode;
    private string mBindGo;
    private bool mReleaseWhenShown;
    private bool mStopped;
    private GameObject mEffect;
    private int mLayer;

    /// <summary>EventData.StopMode bits: 2 action end, 4 hurt, 8 interrupt, 16 unique.</summary>
    public int StopMode
    {
        get { return mStopMode; }
    }

    public string Resname
    {
        get { return mResName; }
    }

    /// <summary>The effect was put on the ex-camera layer because its owner was in ex mode.</summary>
    public bool InExMode { get; private set; }

    /// <summary>offsetOrPos is the offset from the bone (owner) or the world position (no owner);
    /// euler is the rotation in degrees, relative to the bone with an owner.</summary>
    public void Init(string fx, GameActor owner, Vector3 offsetOrPos, Vector3 scale, Vector3 euler,
        int bindMode, int stopMode, string bindGo)
    {
        _Init(fx, owner != null ? owner.transform : null, offsetOrPos, scale, euler, bindMode, stopMode, bindGo);
        mOwner = owner;
        // A world effect is held by no one once shown, so its event goes back to the pool then.
        mReleaseWhenShown = owner == null;
    }

    protected void _Init(string fx, Transform root, Vector3 offsetOrPos, Vector3 scale, Vector3 euler,
        int bindMode, int stopMode, string bindGo)
    {
        mResName = fx;
        mOwner = null;
        mRoot = root;
        mHasRoot = root != null;
        mOffset = offsetOrPos;
        mScale = scale;
        mEuler = euler;
        mBindMode = bindMode;
        mStopMode = stopMode;
        mBindGo = bindGo;
        mReleaseWhenShown = false;
        mStopped = false;
        mEffect = null;
        InExMode = false;
    }

    /// <summary>Spawns the effect from the pool (or loads the prefab) and shows it. An owner keeps
    /// only one unique (StopMode 16) effect per resource.</summary>
    public override void Execute()
    {
        if (string.IsNullOrEmpty(mResName))
        {
            _Done();
            return;
        }
        if (mOwner != null && !mOwner.AddPlayerEffectEvent(this))
        {
            return;
        }
        GameObject go = PoolManager.instance.Spawn(PoolManager.PoolFlag.effect, mResName,
            ResourceCenter.instance.GetOriginalObject(mResName));
        if (go != null)
        {
            _Show(go);
        }
        else
        {
            ResourceCenter.instance.LoadPrefab(mResName, _Show);
        }
    }

    /// <summary>Returns the effect to the pool.</summary>
    public void StopEffect()
    {
        mStopped = true;
        if (mEffect != null)
        {
            GameEventManager.instance.DestroyEffect(mResName, mEffect);
        }
        mEffect = null;
    }

    /// <summary>Puts the effect back on the layer it had before ex mode.</summary>
    public void ResetLayer()
    {
        if (mEffect != null)
        {
            Utility.SetObjectLayer(mEffect, mLayer);
        }
        InExMode = false;
    }

    /// <summary>The effect goes back to the pool (GameEventManager.DestroyEffect), on its own layer.</summary>
    public void OnEffectReturned(GameObject go)
    {
        if (mEffect == go)
        {
            ResetLayer();
            mEffect = null;
        }
    }

    private void _Show(GameObject go)
    {
        if (go == null)
        {
            _Done();
            return;
        }
        // Stopped, or the owner gone, while the prefab loaded.
        if (mStopped || mHasRoot && mRoot == null)
        {
            PoolManager.instance.Despawn(PoolManager.PoolFlag.effect, mResName, go);
            return;
        }
        _Place(go.transform);
        mEffect = go;
        mLayer = go.layer;
        if (mOwner != null && mOwner.InExMode)
        {
            InExMode = true;
            Utility.SetObjectLayer(go, GameDef.EXCAMERA_LAYER);
        }
        GameEventManager.instance.AddEffect(go, this);
        Utility.PlayEffect(go);
        // A DelayDestroy on the effect then hands it back to the pool when its time is up; a unique
        // effect stays until StopEffect (the message would hide it at once).
        if (mStopMode != StopModeUnique)
        {
            Singleton<Utils.MessageBus.GameMessageBus>.instance.Post(new FxDelaySetMsg
            {
                StopMode = mStopMode,
                InstanceID = go.GetInstanceID(),
                ResName = mResName,
            });
        }
        _Done();
    }

    private void _Done()
    {
        if (mReleaseWhenShown)
        {
            GameEventManager.instance.EffectEventPool.Release(this);
        }
    }

    private void _Place(Transform effect)
    {
        Transform bone = mRoot;
        if (mRoot != null && !string.IsNullOrEmpty(mBindGo))
        {
            Transform found = Utility.FindTransform(mRoot, mBindGo);
            if (found != null)
            {
                bone = found;
            }
        }
        if (bone != null && mBindMode == 0)
        {
            effect.SetParent(bone, false);
            effect.localPosition = mOffset;
            effect.localRotation = Quaternion.Euler(mEuler);
        }
        else
        {
            effect.SetParent(null, false);
            effect.position = bone != null ? bone.position + bone.rotation * mOffset : mOffset;
            effect.rotation = bone != null ? bone.rotation * Quaternion.Euler(mEuler) : Quaternion.Euler(mEuler);
        }
        effect.localScale = mScale;
    }
}
