/// <summary>How a server message is shown.</summary>
public enum EMessageType
{
    EMT_TYPE_BOX = 1,
    EMT_TYPE_FLOAT = 2,
    EMT_TYPE_CHAT = 3,
    EMT_TYPE_PAOMA = 4,
}
