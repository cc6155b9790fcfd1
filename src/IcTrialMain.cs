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
    [SerializeField]
    private GameObject m_challengeButton;
    [SerializeField]
    private GameObject m_resetButton;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (m_challengeButton != null)
        {
            UIEventListener.Get(m_challengeButton).onClick = TriggerChallengeButton;
        }
        if (m_resetButton != null)
        {
            UIEventListener.Get(m_resetButton).onClick = TriggerResetButton;
        }
        UpdateRemainChance(false);
        // The last run's floors (EVENT_C_QUICK_TOWER_END, one line each), told while the page was closed.
        int floors = CGameWorld.GetTrialManager().GetDisplays().Count;
        if (floors > 0)
        {
            SetQuickShiLianEffect(floors);
        }
    }

    /// <summary>
    /// Asks the server into the tower; its first floor is fought there.
    /// </summary>
    void TriggerChallengeButton(GameObject go)
    {
        CGameWorld.GetSceneManager().ChangeToMapServer(GameDefine_Globe.MAP_TRIAL_TOWER_ID);
    }

    /// <summary>
    /// Spends one of today's resets: the floors won pay again (answered by EVENT_C_TOWER_RESET).
    /// </summary>
    void TriggerResetButton(GameObject go)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket cmd = pNet.BeginWrite();
        cmd.WriteShort(977);
        cmd.WriteByte((sbyte)EActSubCmd.EActSubCmd_TowerReset);
        if (pNet.Send(cmd) && IcCommonUIManager.Instance.ActivityManage != null)
        {
            IcCommonUIManager.Instance.ActivityManage.BeginWait();
        }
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
            CGameWorld.GetTrialManager().ClearDisplay();
        }
        if (bReset && IcCommonUIManager.Instance.ActivityManage != null)
        {
            IcCommonUIManager.Instance.ActivityManage.SetTip();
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
        m_quickResult.text = IcRichText.ToLabelText(sb.ToString());
        UpdateRemainChance(false);
    }
}
