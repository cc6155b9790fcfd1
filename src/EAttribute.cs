/// <summary>Attribute indexes as the job and money checks name them. EA_Gold is a save attribute.</summary>
public enum EAttribute
{
    EA_Career = (int)IPD.METIER,
    EA_Gold = (int)ESaveAttrIndex.ESaveAttrIndex_Tongban,
}
