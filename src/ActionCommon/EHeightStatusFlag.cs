using System;

namespace ActionCommon
{
    /// <summary>
    /// Height state of an action as a flag: the value is 1 &lt;&lt; ActionData.HeightStatus.
    /// </summary>
    [Flags]
    public enum EHeightStatusFlag
    {
        None = 0,
        Stand = 1 << 0,
        Ground = 1 << 1,
        LowAir = 1 << 2,
    }
}
