/// <summary>Chat channels as the chat sender names them (values of ChatType).</summary>
public enum eTipChannel
{
    TipChannel_Normal = (int)ChatType.CT_World,
    TipChannel_Private = (int)ChatType.CT_Private,
    TipChannel_Guild = (int)ChatType.CT_Guild,
    TipChannel_Party = (int)ChatType.CT_Team,
    TipChannel_By_Property = (int)ChatType.CT_System,
}
