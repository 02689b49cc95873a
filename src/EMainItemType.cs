/// <summary>Item main types; equal to Item.MainType.</summary>
public enum EMainItemType
{
    Equip = 2,
}
