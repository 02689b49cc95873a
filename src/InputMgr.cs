using System;
using UnityEngine;

/// <summary>
/// The local player's virtual keys and joystick. Windows press and release the keys; the player's
/// update (MainPlayer._OnUpdate) calls Update, which ages the key states and lets the player check
/// its action interrupts against them (HasInput).
/// </summary>
public class InputMgr
{
    /// <summary>How the joystick direction is read.</summary>
    public enum EControlType
    {
        /// <summary>Screen directions.</summary>
        Default = 0,
        /// <summary>Relative to the direction of the locked target.</summary>
        ForEnemy = 1,
    }

    /// <summary>Kinds of key input an interrupt waits for (CheckInputData.InputType).</summary>
    public enum EInputType
    {
        /// <summary>Pressed since the last update.</summary>
        Down = 0,
        /// <summary>Released since the last update.</summary>
        Up = 1,
        /// <summary>Held down.</summary>
        Hold = 2,
        /// <summary>Pressed since the last update, within DoubleClickTime of the previous release.</summary>
        DoubleClick = 3,
    }

    /// <summary>Seconds between a release and the next press that make a double click.</summary>
    public const float DoubleClickTime = 0.3f;

    public static readonly InputMgr Instance = new InputMgr();

    /// <summary>A finger holds the joystick (set by BattleWindow's press on it).</summary>
    public static bool bJoyStickPress;

    /// <summary>One state per EKeyList value, indexed by it.</summary>
    public KeyState[] KeyStates;

    public EControlType ControlType { get; set; }

    /// <summary>Key presses are taken only while true (battle running).</summary>
    public bool canInput;

    private MainPlayer mPlayer;
    private bool mTouching;
    private Vector2 mConstTouchPos;
    private Vector2 mMoveTouchPos;

    public InputMgr()
    {
        string[] names = Enum.GetNames(typeof(EKeyList));
        KeyStates = new KeyState[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            KeyStates[i] = new KeyState { AxisName = names[i] };
        }
    }

    /// <summary>A finger is on the screen.</summary>
    public bool IsTouch
    {
        get { return mTouching; }
    }

    /// <summary>Joystick direction: from the anchor to the finger, normalised (zero without a touch).</summary>
    public Vector2 InputVector
    {
        get
        {
            if (!mTouching)
            {
                return Vector2.zero;
            }
            return (mMoveTouchPos - mConstTouchPos).normalized;
        }
    }

    /// <summary>The device's touch (read in Update): down with its screen position, or up.
    /// A new touch puts the joystick anchor where it starts.</summary>
    public void SetTouch(bool touching, Vector2 position)
    {
        if (touching && !mTouching)
        {
            mConstTouchPos = position;
        }
        mTouching = touching;
        mMoveTouchPos = position;
    }

    /// <summary>The joystick anchor in screen pixels.</summary>
    public Vector2 GetConstTouchPosition()
    {
        return mConstTouchPos;
    }

    /// <summary>The finger's screen position.</summary>
    public Vector2 GetMoveTouchPosition()
    {
        return mMoveTouchPos;
    }

    /// <summary>Moves the joystick anchor (BattleWindow drags it behind the finger).</summary>
    public void SetConstTouchPosition(Vector2 position)
    {
        mConstTouchPos = position;
    }

    /// <summary>Binds the keys to the battle's player and releases them all.</summary>
    public void Init(MainPlayer player)
    {
        mPlayer = player;
        player.InputInstance = this;
        for (int i = 0; i < KeyStates.Length; i++)
        {
            KeyStates[i].Reset();
        }
    }

    public void OnKeyDown(EKeyList key)
    {
        OnKeyDown(KeyStates[(int)key]);
    }

    public void OnKeyUp(EKeyList key)
    {
        OnKeyUp(KeyStates[(int)key]);
    }

    /// <summary>
    /// Presses the key. A key released and pressed again before the next update (the joystick
    /// re-presses its direction every frame) stays held without a new press.
    /// </summary>
    public void OnKeyDown(KeyState key)
    {
        if (!canInput || key.Pressed == 1)
        {
            return;
        }
        if (key.ReleasedTime == 0f && key.PressedTime > 0f)
        {
            key.Pressed = 1;
            key.ReleasedTime = key.PressedTime;
            return;
        }
        // Operation counts the presses in a row.
        key.Operation = key.ReleasedTime <= DoubleClickTime ? key.Operation + 1 : 1;
        key.Pressed = 1;
        key.PressedTime = 0f;
    }

    /// <summary>Releases the key; a key that is not held is left alone.</summary>
    public void OnKeyUp(KeyState key)
    {
        if (key.Pressed == 0)
        {
            return;
        }
        key.Pressed = 0;
        key.ReleasedTime = 0f;
    }

    /// <summary>
    /// Whether the key (an EKeyList value) shows the input type (an EInputType value) in this
    /// update; deltaTime is the update's time, the span a fresh press or release falls in.
    /// </summary>
    public bool HasInput(int key, int type, float deltaTime)
    {
        if (key < 0 || key >= KeyStates.Length)
        {
            return false;
        }
        KeyState state = KeyStates[key];
        switch ((EInputType)type)
        {
            case EInputType.Down:
                return state.PressedTime <= deltaTime;
            case EInputType.Up:
                return state.Pressed == 0 && state.ReleasedTime <= deltaTime;
            case EInputType.Hold:
                return state.Pressed == 1;
            case EInputType.DoubleClick:
                return state.PressedTime <= deltaTime && state.Operation >= 2;
        }
        return false;
    }

    /// <summary>
    /// Reads the device's touch, ages the keys by the player's scaled time and lets the player link actions from them. While
    /// the player's time stands still (scale 0) the keys keep their state, so a press waits.
    /// The joystick directions are released when the finger leaves the stick.
    /// </summary>
    public void Update(float deltaTime, float scale)
    {
        SetTouch(Input.GetMouseButton(0), Input.mousePosition);
        if (!bJoyStickPress || !mTouching)
        {
            OnKeyUp(EKeyList.KL_JoystickUp);
            OnKeyUp(EKeyList.KL_JoystickDown);
            OnKeyUp(EKeyList.KL_JoystickLeft);
            OnKeyUp(EKeyList.KL_JoystickRight);
        }
        float time = deltaTime * scale;
        if (time <= 0f)
        {
            return;
        }
        for (int i = 0; i < KeyStates.Length; i++)
        {
            KeyStates[i].PressedTime += time;
            KeyStates[i].ReleasedTime += time;
        }
        if (canInput && mPlayer != null)
        {
            mPlayer.CheckActionInput(time);
        }
    }
}
