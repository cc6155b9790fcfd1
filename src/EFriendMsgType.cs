public enum EFriendMsgType
{
    FriendMsg_SomeOneInviteFriend = 1,
    /// <summary>A friend gave stamina (the friend panel's take-stamina tab reads kind 43).</summary>
    FriendMsg_SomeOneAddTiLi = 43,
}
