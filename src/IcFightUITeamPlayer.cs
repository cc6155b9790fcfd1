using UnityEngine;

/// <summary>
/// Head of another team member on the fight screen: name and health bar.
/// </summary>
public class IcFightUITeamPlayer : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private UISlider m_hp;

    private string m_strName = string.Empty;

    public void UpdateInfo(CBigBossPlayer pPlayer)
    {
        m_strName = pPlayer != null ? pPlayer.m_szName : string.Empty;
        if (m_name != null)
        {
            m_name.text = m_strName;
        }
        UpdateHp(1f);
    }

    public string GetPlayerName()
    {
        return m_strName;
    }

    /// <summary>
    /// Health as a part of the maximum, 0 to 1.
    /// </summary>
    public void UpdateHp(float fRate)
    {
        if (m_hp != null)
        {
            m_hp.sliderValue = Mathf.Clamp01(fRate);
        }
    }
}
