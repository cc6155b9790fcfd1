/// <summary>Sub ids of ENetModule.ENetModule_Main_Friend.</summary>
public enum EM_FriendSubType
{
    EM_FriendSubType_RecFriend = 1,
    EM_FriendSubType_SelectFriend = 2,
}
