/// <summary>The city field ChangeCityAttribute changes.</summary>
public enum EChangeCityAttrType
{
    CityType,
    CityScale,
    FarmFlourish,
    CommerceFlourish,
    MilitaryFlourish,
    Camp,
}
