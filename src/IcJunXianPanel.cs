using UnityEngine;

/// <summary>
/// Military rank (jun xian) window with its rank skills.
/// </summary>
public class IcJunXianPanel : MonoBehaviour
{
    /// <summary>The level label of each rank skill, in skill order.</summary>
    [SerializeField]
    private UILabel[] m_skillLvls = new UILabel[4];

    /// <summary>
    /// The rank skill at that index was upgraded.
    /// </summary>
    public void UpdateReturn(int iIndex)
    {
        // The level comes from the military level save value, already sent by the server.
        if (iIndex >= 0 && iIndex < m_skillLvls.Length && m_skillLvls[iIndex] != null)
        {
            m_skillLvls[iIndex].text = string.Format("Lv.{0}", CGameWorld.MainRole().GetJunXianSkillLvl(iIndex));
        }
    }
}
