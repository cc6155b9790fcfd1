/// <summary>Sub ids of c_protocol.MAINTYPE_MAP.</summary>
public enum EClientToChar
{
    ECToC_CommonMisc = 1,
    ECToC_RandJiang = 2,
    ECToC_RandItem = 3,
}
