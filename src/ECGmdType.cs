/// <summary>
/// Holds one command type id, CMDT_ProUI_Message, numbered 1222, one above EAppMsgType's value.
/// </summary>
public enum ECGmdType
{
    CMDT_ProUI_Message = 1222,
}
