// Stand-in for GGamepadInput (gamepad plug-in): no gamepad is attached, so no key is ever down.
using Gamepad;

/// <summary>Gamepad key state.</summary>
public static class GGamepadInput
{
    /// <summary>Whether key went down this frame (on any pad, or only the first when allPads is false); always false.</summary>
    public static bool GetKeyDown(GamepadKeyCode key, bool allPads = true) => false;
}
