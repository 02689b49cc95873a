/// <summary>Named indexes into RoleProto.AttrArray; equal to GameDef.EAttrType.</summary>
public enum EBaseAttributeType
{
    maxHP = (int)GameDef.EAttrType.TypeMaxHp,
    curHP = (int)GameDef.EAttrType.TypeCurrentHp,
}
