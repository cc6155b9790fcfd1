using UnityEngine;

/// <summary>
/// The rules window: shows the rules of the kind of play set in the UI data (ruleType).
/// </summary>
public class IcRuleCheck : MonoBehaviour
{
    private const string WINDOW_NAME = "rulecheck";

    [SerializeField] UILabel m_content;
    [SerializeField] GameObject m_close;

    /// <summary>
    /// Opens the rules window and returns it; null when the window could not be opened.
    /// </summary>
    public static IcRuleCheck CreateInstance()
    {
        IcCommonUIManager.Instance.ShowWindow(WINDOW_NAME, EWindowOpenType.EWT_None, true);
        GameObject win = CGameWorld.GetUIManager() != null ? CGameWorld.GetUIManager().GetWindow(WINDOW_NAME) : null;
        return win != null ? win.GetComponentInChildren<IcRuleCheck>() : null;
    }

    void Start()
    {
        UIEventListener.Get(m_close).onClick = OnClickClose;
    }

    void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
    }

    /// <summary>
    /// The rule type is set after the window opens, so the text is taken each frame.
    /// </summary>
    void Update()
    {
        if (m_content != null && CGameWorld.GetUIDataManager() != null)
        {
            m_content.text = Language.Get(string.Format("RuleText_{0}", (int)CGameWorld.GetUIDataManager().ruleType));
        }
    }
}
