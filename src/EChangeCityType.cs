/// <summary>Which cities (or roles) a story action targets.</summary>
public enum EChangeCityType
{
    None,
    Active,
    RandomClearup,
    RandomUnClearup,
    Stay,
    SelectID,
}
