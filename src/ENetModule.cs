public enum ENetModule
{
    ENetModule_Main_Friend = 1223,
    ENetModule_Main_Look = 1224,
}
