/// <summary>
/// Network module ids; the numbering jumps from 1224 to 1235 before guild.
/// </summary>
public enum ENetModule
{
    ENetModule_Main_Friend = 1223,
    ENetModule_Main_Look = 1224,
    ENetModule_Main_Guild = 1235,
    ENetModule_Main_Mail = 1236,
}
