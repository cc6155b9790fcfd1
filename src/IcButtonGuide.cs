/// <summary>
/// One row of the button-guide table: the menu button (m_iButtonIndex) that opens at role
/// level m_iLvl, in guide order m_iGuideId; m_iShow tells whether it is shown now.
/// </summary>
public class IcButtonGuide
{
    public int m_iLvl = 0;
    public int m_iGuideId = 0;
    public int m_iButtonIndex = 0;
    public bool m_iShow = false;
}
