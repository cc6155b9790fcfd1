/// <summary>
/// A message from another player (friend request, stamina gift, invitation): kind, sender, text
/// and time.
/// </summary>
public class strFriendMsg
{
    public int m_iType;
    public int m_iTarId;
    public string m_strInfo = string.Empty;
    public int m_iDoTime;
}
