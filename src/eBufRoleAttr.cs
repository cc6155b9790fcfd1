/// <summary>
/// Buff role attribute flags; the only named value is 1.
/// </summary>
public enum eBufRoleAttr
{
    BUFR_RESCUE_FRIENDS = 1,
}
