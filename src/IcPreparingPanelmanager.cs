/*
 * Registers itself as IcCommonUIManager's PreparingPanelManager from Awake until OnDestroy and
 * runs the decomposition page. The button toggles the page, and opening it refreshes its
 * IcGetPreParManager list.
 */
using UnityEngine;

/// <summary>
/// The formation (preparing) window with its decomposition page; registered with
/// IcCommonUIManager while open.
/// </summary>
public class IcPreparingPanelmanager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_fenJiePage = null;

    [SerializeField]
    private GameObject m_fenJieButton = null;

    void Awake()
    {
        IcCommonUIManager.Instance.PreparingPanelManager = this;
    }

    void Start()
    {
        if (m_fenJieButton != null)
        {
            UIEventListener.Get(m_fenJieButton, -1).onClick = OnClickFenJie;
        }
    }

    void OnDestroy()
    {
        // Clears the registration only if it still points here, so a newer window's registration
        // survives.
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.PreparingPanelManager == this)
        {
            IcCommonUIManager.Instance.PreparingPanelManager = null;
        }
    }

    private void OnClickFenJie(GameObject go)
    {
        // A second click hides the open page.
        if (m_fenJiePage != null && m_fenJiePage.activeSelf)
        {
            m_fenJiePage.SetActive(false);
            return;
        }
        TriggerFenJieEvent();
    }

    /// <summary>
    /// Opens the decomposition page (from the grade guide).
    /// </summary>
    public void TriggerFenJieEvent()
    {
        if (m_fenJiePage == null)
        {
            return;
        }
        m_fenJiePage.SetActive(true);
        UpdateFenJiePanel();
    }

    public void UpdateFenJiePanel()
    {
        // Nothing is refreshed while the page is hidden; TriggerFenJieEvent refreshes it on
        // opening.
        if (m_fenJiePage == null || !m_fenJiePage.activeSelf)
        {
            return;
        }
        IcGetPreParManager list = m_fenJiePage.GetComponent<IcGetPreParManager>();
        if (list != null)
        {
            list.UpdateAllServant();
        }
    }
}
