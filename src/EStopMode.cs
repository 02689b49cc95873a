/// <summary>
/// How an effect ends (EventData.StopMode). The value is a bit mask whose bits 2, 4, 8 and 16
/// GameActor reads (action end, hurt, interrupt, unique); BindTime takes the low bit.
/// </summary>
public enum EStopMode
{
    BindTime = 1,
}
