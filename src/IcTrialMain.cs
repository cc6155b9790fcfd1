using UnityEngine;

/// <summary>
/// The trial tower screen of the activity panel; the live one is reachable through instance.
/// </summary>
public class IcTrialMain : MonoBehaviour
{
    public static IcTrialMain instance = null;

    [SerializeField]
    private UILabel m_remainChance;
    [SerializeField]
    private UILabel m_quickResult;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Redraws the remaining tries of the tower (after a reset when bReset).
    /// </summary>
    public void UpdateRemainChance(bool bReset)
    {
        if (m_remainChance == null)
        {
            return;
        }
        // The tower's resets left today (the day value the activity panel shows as well).
        int num = CGameWorld.MainRole().GetDoEven(8, 6);
        m_remainChance.text = num > 0 ? string.Format(Language.Get("FormatDayResetMap"), num) : Language.Get("TextDayDoResetMap");
        if (bReset && m_quickResult != null)
        {
            m_quickResult.text = string.Empty;
        }
    }

    /// <summary>
    /// Plays the quick-trial effect for the given number of floors cleared.
    /// </summary>
    public void SetQuickShiLianEffect(int low)
    {
        if (m_quickResult == null)
        {
            return;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(string.Format(Language.Get("FormatQuickShiLian"), low));
        foreach (string line in CGameWorld.GetTrialManager().GetDisplays())
        {
            sb.Append('\n').Append(line);
        }
        m_quickResult.text = sb.ToString();
        UpdateRemainChance(false);
    }
}
