using UnityEngine;

/// <summary>
/// The notice (announcepanel, the city's gonggao button): shows the game's notice text.
/// </summary>
public class IcAnnouncePanel : IcUIPanelInfoManager
{
    [SerializeField] private UILabel m_text;
    [SerializeField] private GameObject m_closeButton;

    void Awake()
    {
        if (m_text != null)
        {
            m_text.text = Language.Get("TextGongGao");
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    void OnClickClose(GameObject go)
    {
        ClosePanel("announcepanel");
    }
}
