public partial class IcHeroEquipManage
{
    /// <summary>
    /// Until a hero's head is picked the screen is the fighting hero's: Start builds the bag for
    /// m_NowRole before it selects a head.
    /// </summary>
    void Awake()
    {
        m_NowRole = CGameWorld.FightRole();
    }

    /// <summary>
    /// Experience items were used on the hero: the hero's info and the item counts are shown
    /// again.
    /// </summary>
    public void RefreshUseExpItem()
    {
        UpdateRoleInfo(m_NowRole);
        RefreshItemBackNum();
    }
}
