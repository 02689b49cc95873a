// Stand-in for the gamepad plug-in's key codes.
namespace Gamepad
{
    public enum GamepadKeyCode
    {
        ButtonStart,
        RightShoulder,
    }
}
