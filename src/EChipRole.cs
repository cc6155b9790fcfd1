/// <summary>Save attribute indexes of the currencies as the equipment info panel names them.</summary>
public enum EChipRole
{
    ECR_Gold = (int)ESaveAttrIndex.ESaveAttrIndex_Tongban,
    ECR_DevilMoney = (int)ESaveAttrIndex.ESaveAttrIndex_FengMoShi,
    ECR_Courage = (int)ESaveAttrIndex.ESaveAttrIndex_Courage,
    ECR_GongXian = (int)ESaveAttrIndex.ESaveAttrIndex_GongXian,
}
