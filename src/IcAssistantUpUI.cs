using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The assistant (helper heroes) window: the data ids of the heroes put into its slots, in
/// slot order. Registered with IcCommonUIManager while open. A slot opens at its assistant_level
/// row; the assistant_property rows are the bonuses; Confirm sends the heroes
/// (CRoleManager.AddRoleUpAttr) and they become the main role's assistants.
/// </summary>
public class IcAssistantUpUI : MonoBehaviour
{
    public List<int> m_SelHeroid = new List<int>();

    [SerializeField]
    private GameObject[] m_slots = new GameObject[8];
    [SerializeField]
    private UILabel[] m_properties = new UILabel[2];
    [SerializeField]
    private UILabel m_power = null;
    [SerializeField]
    private IcServantSelect m_selectServant = null;
    [SerializeField]
    private GameObject m_confirm = null;
    [SerializeField]
    private GameObject m_close = null;

    void Awake()
    {
        IcCommonUIManager.Instance.AssistantUpUIManage = this;
    }

    void Start()
    {
        m_SelHeroid = new List<int>(CGameWorld.MainRole().m_assisTantAddition);
        for (int i = 0; i < m_slots.Length; i++)
        {
            int iIndex = i;
            UIEventListener.Get(m_slots[i]).onClick = go => ClickSlot(iIndex);
        }
        UIEventListener.Get(m_confirm).onClick = ClickConfirm;
        UIEventListener.Get(m_close).onClick = go => IcCommonUIManager.Instance.DeleteWindow("assistantUpPanel");
        m_selectServant.gameObject.SetActive(false);
        UpdateInfo();
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AssistantUpUIManage == this)
        {
            IcCommonUIManager.Instance.AssistantUpUIManage = null;
        }
    }

    /// <summary>Slots open at the main role's level (as CRoleManager.AddRoleUpAttr counts them).</summary>
    int OpenSlots()
    {
        List<int> levels = CGameWorld.GetRoleManager().m_assistantLevel;
        int iCount = 0;
        for (int i = 0; i < levels.Count && i < m_slots.Length; i++)
        {
            if (CGameWorld.MainRole().GetLevel() >= levels[i])
                iCount++;
        }
        return iCount;
    }

    void UpdateInfo()
    {
        List<int> levels = CGameWorld.GetRoleManager().m_assistantLevel;
        for (int i = 0; i < m_slots.Length; i++)
        {
            IcRole pRole = i < m_SelHeroid.Count ? CGameWorld.MainRole().GetServantByDataId(m_SelHeroid[i]) : null;
            string text = pRole != null ? pRole.GetName() : string.Empty;
            if (i >= OpenSlots() && i < levels.Count)
                text = string.Format(Language.Get("FormatLvlOpen"), levels[i]);
            m_slots[i].GetComponentInChildren<UILabel>().text = text;
        }
        List<StAssistantProperty> properties = CGameWorld.GetRoleManager().m_assistantProperty;
        for (int i = 0; i < m_properties.Length && i < properties.Count; i++)
        {
            m_properties[i].text = properties[i].des;
        }
        CGameWorld.MainRole().AssistantUpdateInfo();
        m_power.text = string.Format(Language.Get("TextUpAssisTant"), CGameWorld.MainRole().upAssisTantZhanli);
    }

    void ClickSlot(int iIndex)
    {
        if (iIndex >= OpenSlots())
        {
            IcMessageBox.ShowMessage(string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().m_assistantLevel[iIndex]));
            return;
        }
        m_selectServant.SelectType = EServantSelectType.Type_AssisTant;
        m_selectServant.Index = iIndex;
        m_selectServant.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the heroes when every open slot holds one (the rule of AddRoleUpAttr); they are then
    /// the assistants whose power counts.
    /// </summary>
    void ClickConfirm(GameObject go)
    {
        if (m_SelHeroid.Count != OpenSlots())
        {
            IcMessageBox.ShowMessage(Language.Get("TextAssistantFill"));
            return;
        }
        CGameWorld.GetRoleManager().m_assistantRoles = new List<int>(m_SelHeroid);
        CGameWorld.GetRoleManager().AddRoleUpAttr();
        CGameWorld.MainRole().m_assisTantAddition = new List<int>(m_SelHeroid);
        UpdateInfo();
    }

    /// <summary>
    /// Puts the hero into the next slot.
    /// </summary>
    public void ChangeServantToFightList(IcRole pRole)
    {
        if (pRole != null && !m_SelHeroid.Contains(pRole.m_iDataId))
        {
            m_SelHeroid.Add(pRole.m_iDataId);
        }
        UpdateInfo();
    }

    /// <summary>
    /// Takes the hero out of slot iIndex.
    /// </summary>
    public void RemoveServantList(int iIndex)
    {
        if (iIndex >= 0 && iIndex < m_SelHeroid.Count)
        {
            m_SelHeroid.RemoveAt(iIndex);
        }
        UpdateInfo();
    }
}
