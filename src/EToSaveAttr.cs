/// <summary>Save attribute indexes as the skill and role panels name them (values of ESaveAttrIndex).</summary>
public enum EToSaveAttr
{
    ESA_SkillPoint = (int)ESaveAttrIndex.ESaveAttrIndex_SkillPoint,
    ESA_Money = (int)ESaveAttrIndex.ESaveAttrIndex_Tongban,
}
