/// <summary>
/// One role of the account as the role choice screen shows it; data id 0 is an empty slot.
/// </summary>
public class IcLoginRoleInfo
{
    public int m_iDataId;
    public string m_strName = string.Empty;
    public int m_iTypeId;
    public int m_iLevel;

    /// <summary>
    /// Name, hero type and level (shorts).
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_strName = pPacket.ReadString();
        m_iTypeId = pPacket.ReadShort();
        m_iLevel = pPacket.ReadShort();
        return true;
    }
}
