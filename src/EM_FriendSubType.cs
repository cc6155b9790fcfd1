/// <summary>
/// Sub ids of ENetModule.ENetModule_Main_Friend, the same in the request and in its answer (1104).
/// FriendList, FriendMsg and Result only come from the server.
/// </summary>
public enum EM_FriendSubType
{
    EM_FriendSubType_RecFriend = 1,
    EM_FriendSubType_SelectFriend = 2,
    EM_FriendSubType_QingQiuAdd = 3,
    EM_FriendSubType_QingQiuReplay = 4,
    EM_FriendSubType_DeleteFriend = 5,
    EM_FriendSubType_BlackFriend = 6,
    EM_FriendSubType_GetTiLi = 7,
    EM_FriendSubType_AddTiLi = 8,
    EM_FriendSubType_FriendList = 9,
    EM_FriendSubType_FriendMsg = 10,
    EM_FriendSubType_Result = 11,
}
