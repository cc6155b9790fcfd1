/// <summary>Chat channels, numbered as on the wire (IcChatUIData.SetChatInfo, Send*Chat).</summary>
public enum ChatType
{
    CT_World = 0,
    CT_Guild = 1,
    CT_Team = 2,
    CT_Private = 3,
    CT_Normal = 4,
    CT_System = 5,
}
