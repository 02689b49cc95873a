using UnityEngine;

/// <summary>
/// The battle camera. In the battle stage it keeps the main camera behind the followed unit
/// (StartUnitCamera), facing the look-at unit, framed as the menu camera of game_setup.xml
/// (1.6 m up, 6 m back, pitched 8 degrees down). Camera animations hold the camera for their
/// length; shakes shake it. A component made on first use that survives scene loads and works
/// in LateUpdate, after the units have moved.
/// </summary>
public class CameraCon : MonoBehaviour
{
    /// <summary>Which part of the game the camera serves.</summary>
    public enum EStage
    {
        none,
        battle,
        story,
    }

    /// <summary>Height and distance behind the followed unit, and the downward pitch in degrees.</summary>
    private const float Height = 1.6f;
    private const float Distance = 6f;
    private const float Pitch = 8f;

    /// <summary>The camera moved; the stages set it to ClientRoot's main camera.</summary>
    public static Camera mainCam;

    private static CameraCon s_instance;

    public static CameraCon instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("CameraCon");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<CameraCon>();
            }
            return s_instance;
        }
    }

    public EStage Stage { get; set; }

    private GameActor mFollowUnit;
    private GameActor mLookAtUnit;
    private bool mExEffect;

    private string mAnimation;
    private float mAnimationLeft;
    private bool mResetAfterAnimation;

    private float mShakeTime;
    private float mShakeLeft;
    private float mShakeFreq;
    private float mShakeAmp;
    private Vector3 mShakeOffset;

    /// <summary>Forgets the units, animation, shake and ex effect; with resetSetting the camera
    /// setting too.</summary>
    public void Init(bool resetSetting)
    {
        mFollowUnit = null;
        mLookAtUnit = null;
        mExEffect = false;
        StopCameraAnimation();
        _StopShake();
        if (resetSetting)
        {
            ResetCameraSetting();
        }
    }

    /// <summary>The unit the camera faces.</summary>
    public void SetLookAtUnit(GameActor unit)
    {
        mLookAtUnit = unit;
    }

    /// <summary>Follows the unit and puts the camera behind it at once.</summary>
    public void StartUnitCamera(GameActor unit)
    {
        mFollowUnit = unit;
        _Follow();
    }

    /// <summary>While the ex effect is on (a break cutscene plays), the camera holds still.</summary>
    public void SetExEffect(bool on)
    {
        mExEffect = on;
    }

    /// <summary>A camera effect group: its camera moves are not played (no renderer here).</summary>
    public void AddCameraEffectData(ProtoBuf.CameraGroup group)
    {
    }

    /// <summary>Ends the camera effect: the default framing is back.</summary>
    public void ResetCameraSetting()
    {
    }

    /// <summary>
    /// Plays the named camera animation for lengthMs milliseconds; the camera stops following
    /// meanwhile. With resetAfter the camera setting is reset when it ends.
    /// </summary>
    public void DoCameraAnimation(string name, int lengthMs, bool resetAfter)
    {
        mAnimation = name;
        mAnimationLeft = lengthMs * 0.001f;
        mResetAfterAnimation = resetAfter;
    }

    public void StopCameraAnimation()
    {
        mAnimation = null;
        mAnimationLeft = 0f;
    }

    /// <summary>Stops following and shaking; the camera stays where it is.</summary>
    public void Stop()
    {
        mFollowUnit = null;
        mLookAtUnit = null;
        _StopShake();
    }

    /// <summary>Leaving a stage: everything stops.</summary>
    public void ExitInStage()
    {
        StopCameraAnimation();
        Stop();
        mExEffect = false;
    }

    /// <summary>Shakes the camera for time seconds, freq times a second, amplitude metres at the
    /// start fading to nothing.</summary>
    public void Shake(float time, float freq, float amplitude)
    {
        if (time <= 0f)
        {
            return;
        }
        mShakeTime = mShakeLeft = time;
        mShakeFreq = freq;
        mShakeAmp = amplitude;
    }

    private void LateUpdate()
    {
        float dt = Time.deltaTime;
        if (mAnimation != null)
        {
            mAnimationLeft -= dt;
            if (mAnimationLeft <= 0f)
            {
                StopCameraAnimation();
                if (mResetAfterAnimation)
                {
                    ResetCameraSetting();
                }
            }
        }
        if (mainCam == null)
        {
            return;
        }
        Transform cam = mainCam.transform;
        // The last shake offset comes off before the camera is placed or shaken again.
        cam.position -= mShakeOffset;
        mShakeOffset = Vector3.zero;
        _Follow();
        if (mShakeLeft > 0f)
        {
            mShakeLeft -= dt;
            float t = mShakeTime - mShakeLeft;
            float wave = Mathf.PI * 2f * mShakeFreq * t;
            float amp = mShakeAmp * Mathf.Max(mShakeLeft, 0f) / mShakeTime;
            mShakeOffset = (cam.right * (float)System.Math.Sin(wave) + cam.up * (float)System.Math.Cos(wave * 1.3f)) * amp;
            cam.position += mShakeOffset;
        }
    }

    private void _StopShake()
    {
        mShakeLeft = 0f;
    }

    private void _Follow()
    {
        if (mainCam == null || mFollowUnit == null || Stage == EStage.story || mExEffect || mAnimation != null)
        {
            return;
        }
        Vector3 pos = mFollowUnit.Position;
        Vector3 dir = mLookAtUnit != null ? mLookAtUnit.Position - pos : mFollowUnit.transform.forward;
        dir.y = 0f;
        if (dir.sqrMagnitude < 1e-4f)
        {
            dir = mFollowUnit.transform.forward;
            dir.y = 0f;
        }
        dir = dir.normalized;
        mainCam.transform.position = pos - dir * Distance + Vector3.up * Height;
        mainCam.transform.rotation = Quaternion.LookRotation(dir) * Quaternion.Euler(Pitch, 0f, 0f);
    }
}
