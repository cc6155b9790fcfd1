/// <summary>
/// A friend's invitation to fight a big boss together.
/// </summary>
public class IcInvitData
{
    public int m_iFriendId;
    public int m_iFightId;
    public CBigBossBaseInfo m_pInfo;
}
