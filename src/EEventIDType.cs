/// <summary>What a follow-up event id names: Normal is one event, any other value an event group.</summary>
public enum EEventIDType
{
    Normal = 0,
}
