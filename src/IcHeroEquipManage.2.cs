public partial class IcHeroEquipManage
{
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
