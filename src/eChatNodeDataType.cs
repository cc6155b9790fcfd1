/// <summary>Kind of a data node attached to a chat message, as sent by the server.</summary>
public enum eChatNodeDataType
{
    eChatNodeDataItem,
    eChatNodeDataRole,
    eChatNodeDataPet,
}
