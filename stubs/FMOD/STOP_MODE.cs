// Stand-in for FMOD.Studio.STOP_MODE: how an event stops.
namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }
}
