/// <summary>Passive-chance bounds of a trap, and the temporary attribute holding the chance.</summary>
public enum eTmpAttribute
{
    eFactor_BeiDongPro = (int)IPD.ENPERY,
    BeiDong_LowerLimit = 20,
    BeiDong_UpperLimit = 80,
}
