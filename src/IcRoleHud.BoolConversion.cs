public partial class IcRoleHud
{
    /// <summary>
    /// True for an existing head display, as in "if (m_hud)".
    /// </summary>
    public static implicit operator bool(IcRoleHud hud)
    {
        return hud != null;
    }
}
