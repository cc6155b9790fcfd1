/// <summary>Chat channels.</summary>
public enum ChatType
{
    CT_Normal = 0,
    CT_World = 1,
    CT_Private = 2,
    CT_Guild = 3,
    CT_Team = 4,
    CT_System = 5,
}
