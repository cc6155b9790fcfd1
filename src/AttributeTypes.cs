/// <summary>Attribute index as the recruit panel names it (the slot IPD calls FASTANESS).</summary>
public enum AttributeTypes
{
    ATTR_HUNQISHU = (int)IPD.FASTANESS,
}
