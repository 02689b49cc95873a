// Stand-in for UnityEngine.AudioClip: a sound asset (blank: no sound files are loaded).
namespace UnityEngine
{
    /// <summary>A sound asset; only its name exists here.</summary>
    public class AudioClip : Object
    {
    }
}
