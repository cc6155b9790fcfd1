/*
 * Builds and drives a pick list whose entries are the main role's servants, guild mercenaries or
 * guild members, depending on SelectType. Each time the object is enabled, UpdateInfo clears
 * m_list and fetches exactly one list for the current SelectType. It then creates an
 * IcServantSelectItem per entry from m_templateList and repositions the grid. Items call back into
 * ClickServant, ClickYuanZhengMecenary or ClickGuildDuoChengServant, which pass the choice on to
 * the main role, a manager or whichever panel is open. SelectType, MecenaryType and Index must be
 * set before the object is activated, because OnEnable reads them at once.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 佣兵协防unity类
/// </summary>
public class IcServantSelect : MonoBehaviour
{

    [SerializeField]
    private UILabel m_lableTip;
    [SerializeField]
    private GameObject m_close;
    //下阵
    [SerializeField]
    private GameObject m_downZhen;

    [SerializeField]
    private GameObject m_list;
    [SerializeField]
    private GameObject m_templateList;

    /// <summary>
    /// Mercenary chosen in ClickYuanZhengMecenary. It is held until the confirmation box answers so
    /// MsgCallBackSendHireMecenary can send it, and it is cleared on every new click and after
    /// sending.
    /// </summary>
    private stGuildMecenary m_pNowMecenary;

    void Start()
    {
        // m_close gets no null check, unlike m_downZhen, so it must be assigned in the inspector.
        UIEventListener.Get(m_close).onClick = OnClose;
        if (m_downZhen != null)
        {
            UIEventListener.Get(m_downZhen).onClick = TriggerDownZhenButton;
        }
    }
    void OnEnable()
    {
        // Rebuilds on each enable, so an instance that OnClose only hid shows current data when
        // shown again.
        UpdateInfo();
    }
    void OnClose(GameObject go)
    {
        // Type 0 (formation), Challenge, ArenaTower and AssisTant only deactivate the object so
        // the instance is kept; every other type destroys it.
        if (SelectType == 0 ||
            SelectType == EServantSelectType.Type_Challenge ||
            SelectType == EServantSelectType.Type_ArenaTower ||
            SelectType == EServantSelectType.Type_AssisTant)
        {
            gameObject.SetActive(false);
        }
        else
        {
            CUtil.Destroy(gameObject);
        }
    }
    void TriggerDownZhenButton(GameObject go)
    {
        // Assistant and arena tower choices are removed through their own panel managers, with no
        // request sent.
        if (SelectType == EServantSelectType.Type_AssisTant)
        {
            IcCommonUIManager.Instance.AssistantUpUIManage.RemoveServantList(Index);
            OnClose(null);
            return;
        }
        if (SelectType == EServantSelectType.Type_ArenaTower)
        {
            IcCommonUIManager.Instance.ArenaTower.SetServant(null);
            OnClose(null);
            return;
        }
        // For formation slots, nothing happens when slot Index holds no servant.
        if (CGameWorld.MainRole().GetZhenServant(Index) == null)
        {
            return;
        }
        // The panel closes and the servant wait starts only when the send call returns true.
        if (CGameWorld.MainRole().SendRemoveZhenServant((sbyte)Index))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant);
            OnClose(null);
        }
    }
    /// <summary>
    /// Selects the data source in UpdateInfo and the action in ClickServant, TriggerDownZhenButton
    /// and OnClose; the value 0 is the formation case.
    /// </summary>
    public EServantSelectType SelectType
    {
        get;
        set;
    }

    /// <summary>
    /// Passed with the chosen mercenary to SendHireMecenary.
    /// </summary>
    public ESelectMecenaryType MecenaryType
    {
        get;
        set;
    }

    /// <summary>
    /// Formation slot for adding and removing; for the assistant type it is the position given to
    /// RemoveServantList.
    /// </summary>
    public int Index
    {
        get;
        set;
    }
    public void UpdateInfo()
    {
        if (null != m_lableTip)
        {
            m_lableTip.text = Language.Get("TextSelectHero");
        }
        // At most one of these lists is filled, and the first non-null one decides which
        // UpdateInfo overload the items receive.
        List<IcRole> pList = null;
        List<stGuildMecenary> Mecelist = null;
        List<stGuildMemberData> pMemberList = null;
        if (SelectType == 0)
        {
            pList = CGameWorld.MainRole().GetAllServantListNoZhen();
            // Formation candidates are ordered by Compare: strongest first.
            pList.Sort(Compare);
        }
        else if (SelectType == EServantSelectType.Type_Servant)
        {
            pList = CGameWorld.MainRole().GetServantListByLvl(0);
        }
        else if (SelectType == EServantSelectType.Type_YongBing)
        {
            pList = CGameWorld.MainRole().GetGuildYongBingList();
        }
        else if (SelectType == EServantSelectType.Type_Mecenary)
        {
            if (null != m_lableTip)
            {
                m_lableTip.text = Language.Get("TextSelectMecenary");
            }
            Mecelist = CGameWorld.GetGuildDataManage().GetAllYuanZhengMecenary(20);
        }
        else if (SelectType == EServantSelectType.Type_DuoCheng)
        {
            pMemberList = CGameWorld.GetGuildDataManage().GetAllGuildInviteMembers();
        }
        else if (SelectType == EServantSelectType.Type_Challenge)
        {
            pList = CGameWorld.GetChallengeManage().GetServantListByZhanLi();
        }
        else if (SelectType == EServantSelectType.Type_ArenaTower)
        {
            pList = IcArenaTowerPanel.Instance.GetServantListByZhanLi();
        }
        else if (SelectType == EServantSelectType.Type_AssisTant)
        {
            pList = CGameWorld.MainRole().GetServantListByMDateId(false, false);
        }

        // Old items are removed first so repeated enables do not stack entries.
        CUtil.DeleteAllChildren(m_list);
        if (pList != null)
        {
            for (int i = 0; i < pList.Count; ++i)
            {
                // A child is created for every entry, but a null entry leaves its child unfilled.
                IcServantSelectItem pItem = CUtil.AddChild(m_list, m_templateList).GetComponent<IcServantSelectItem>();
                if (null != pItem &&
                    pList[i] != null)
                {
                    pItem.UpdateInfo(this, pList[i]);
                }
            }
        }
        else if (Mecelist != null)
        {
            for (int i = 0; i < Mecelist.Count; ++i)
            {
                IcServantSelectItem pItem = CUtil.AddChild(m_list, m_templateList).GetComponent<IcServantSelectItem>();
                if (null != pItem &&
                    Mecelist[i] != null)
                {
                    pItem.UpdateInfo(this, Mecelist[i]);
                }
            }
        }
        else if (pMemberList != null)
        {
            for (int i = 0; i < pMemberList.Count; ++i)
            {
                IcServantSelectItem pItem = CUtil.AddChild(m_list, m_templateList).GetComponent<IcServantSelectItem>();
                if (null != pItem &&
                    pMemberList[i] != null)
                {
                    pItem.UpdateInfo(this, pMemberList[i]);
                }
            }
        }
        // m_list must carry a UIGrid; this also runs when no list was fetched, leaving an empty
        // grid.
        m_list.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Sort comparison: a null role sorts before any non-null one. Non-null roles order by
    /// GetZhanLi descending, then level descending. Example: x with 500 and level 10, y with 500
    /// and level 12, gives 1, so y comes first.
    /// </summary>
    public static int Compare(IcRole x, IcRole y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
        }
        int ix = x.GetZhanLi();
        int iy = y.GetZhanLi();
        if (ix > iy)
        {
            return -1;
        }
        else if (ix < iy)
        {
            return 1;
        }


        ix = x.GetAttr((int)(IPD.LEVEL));
        iy = y.GetAttr((int)(IPD.LEVEL));

        if (ix > iy)
        {
            return -1;
        }
        else if (ix < iy)
        {
            return 1;
        }
        return 0;
    }

    public void ClickServant(IcRole pRole)
    {
        if (pRole == null)
            return;
        // Formation: the wait starts only if AddZhenServant accepts the role; the list is not
        // closed here.
        if (SelectType == 0)
        {
            if(CGameWorld.MainRole().AddZhenServant(pRole, Index))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant);
            }
        }
        else if (SelectType == EServantSelectType.Type_Challenge)
        {
            ClickChallengeServant(pRole);
        }
        else if (SelectType == EServantSelectType.Type_ArenaTower)
        {
            IcCommonUIManager.Instance.ArenaTower.SetServant(pRole);
            OnClose(null);
        }
        else
        {
            // Other types close first, publish the role through UIDataManager, and notify only the
            // first open panel in this order.
            OnClose(null);
            CGameWorld.GetUIDataManager().SelectRole = pRole;
            CGameWorld.GetUIDataManager().SelectItem = null;
            if (null != IcCommonUIManager.Instance.MakePanelManage)
            {
                IcCommonUIManager.Instance.MakePanelManage.SelectRoleUpdateInfo();
            }
            else if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
            {
                // The guild panel receives the role directly, so the shared SelectRole is cleared
                // again.
                CGameWorld.GetUIDataManager().SelectRole = null;
                IcCommonUIManager.Instance.MyGuildPanelManage.SelServantAddYongBing(pRole);
            }
            else if (null != IcCommonUIManager.Instance.ActivityManage)
            {
                IcCommonUIManager.Instance.ActivityManage.UpdateSelectQiYuan();
            }
            else if (null != IcCommonUIManager.Instance.AssistantUpUIManage)
            {
                IcCommonUIManager.Instance.AssistantUpUIManage.ChangeServantToFightList(pRole);
            }
        }
    }

    public void ClickChallengeServant(IcRole pRole)
    {
        OnClose(null);
        CGameWorld.GetUIDataManager().SelectRole = null;
        CGameWorld.GetUIDataManager().SelectItem = null;
        // Only the role's data id is sent, after the shared selections are cleared.
        CGameWorld.GetChallengeManage().SendSelectRole(pRole.m_iDataId);
    }

    public void ClickYuanZhengMecenary(stGuildMecenary pMecenary)
    {
        m_pNowMecenary = null;
        if (pMecenary == null)
        {
            return;
        }
        // Mercenaries above the main role's level are refused with a message and no confirmation.
        if (pMecenary.m_pCre.GetAttr((int)IPD.LEVEL) > CGameWorld.MainRole().GetLevel())
        {
            IcMessageQueue.PushMessage(Language.Get("TextMecenaryLvlError"));
            return;
        }
        m_pNowMecenary = pMecenary;
        // The hire request waits for the player to confirm the box.
        IcMessageBox.ShowMessage(Language.Get("TextAskSelectMecenary"), MsgCallBackSendHireMecenary);

    }

    private void MsgCallBackSendHireMecenary(object[] arg)
    {
        OnClose(null);
        CGameWorld.GetUIDataManager().SelectRole = null;
        CGameWorld.GetUIDataManager().SelectItem = null;
        CGameWorld.GetGuildDataManage().SendHireMecenary(m_pNowMecenary, MecenaryType);
        m_pNowMecenary = null;
    }
    public void ClickGuildDuoChengServant(stGuildMemberData pData)
    {
        CGameWorld.GetUIDataManager().SelectRole = null;
        CGameWorld.GetUIDataManager().SelectItem = null;
        // Pushed as a fixed literal, not through Language.Get like the other texts.
        IcMessageQueue.PushMessage("邀请");
        // pData gets no null check here, unlike the other click handlers.
        CGameWorld.GetGuildDataManage().LookXinYangCityInvite((int)pData.m_iDataId);
    }
}
