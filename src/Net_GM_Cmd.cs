/// <summary>GM sub ids of command 977, apart from the other ids of that command.</summary>
public enum Net_GM_Cmd
{
    GM_DBF_DIY = 40,
    GM_OPERATOR_BEGIN_TIME = 41,
}
