/// <summary>Save attribute indexes as the expedition select panel names them.</summary>
public enum EActorMemSaveX
{
    EMSX_YuanZheng_Mecenary_Id = (int)ESaveAttrIndex.ESaveAttrIndex_YZMcneaty,
    EMSX_YuanZheng_Pass_Index = (int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengPass,
    EMSX_Add_Reserved_5 = (int)ESaveAttrIndex.ESaveAttrIndex_Reserved5,
}
