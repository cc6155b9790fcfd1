/// <summary>Sub ids of ECGmdType.CMDT_ProUI_Message.</summary>
public enum EProUIMsg
{
    PUIM_NewStrength = 1,
}
