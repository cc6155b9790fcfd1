/// <summary>Attribute indexes as the formation panels name them. EFA_Money is a save attribute.</summary>
public enum EFighterAttr
{
    EFA_LEVEL = (int)IPD.LEVEL,
    EFA_Star = (int)IPD.POWER,
    EFA_Money = (int)ESaveAttrIndex.ESaveAttrIndex_Tongban,
}
