/// <summary>
/// Holds one application message type id, for the operation activity, numbered 1221.
/// </summary>
public enum EAppMsgType
{
    EAppMsgType_OperationActivity = 1221,
}
