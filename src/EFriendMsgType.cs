public enum EFriendMsgType
{
    FriendMsg_SomeOneInviteFriend = 1,
}
