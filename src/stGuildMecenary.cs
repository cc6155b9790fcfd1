/// <summary>
/// A hero a guild member put up for hire: the hero, its owner, combat score and hire price.
/// </summary>
public class stGuildMecenary
{
    public int m_iDataId;
    public int m_iRoleDataId;
    public int m_iZhanLi;
    public int m_iGuYongMoney;
    public CBaseCreature m_pCre;

    public int GetGuYongMoney()
    {
        return m_iGuYongMoney;
    }
}
