using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The own guild window: the guild's details, its members, the players asking to join (with
/// allow and refuse for the leaders), the contribution, log and notice; registered with
/// IcCommonUIManager while open. It asks for the guild, its members and the requests when it
/// opens.
/// </summary>
public class IcMyGuildPanelManage : MonoBehaviour
{
    public const string WINDOW_NAME = "myguildpanel";

    [SerializeField]
    private UILabel m_guildName;
    [SerializeField]
    private UILabel m_guildLvl;
    [SerializeField]
    private UILabel m_huiZhang;
    [SerializeField]
    private UILabel m_memberNum;
    [SerializeField]
    private UILabel m_zhiWei;
    [SerializeField]
    private UILabel m_juanXian;
    [SerializeField]
    private UILabel m_xuanYan;
    [SerializeField]
    private UILabel m_gongGao;
    [SerializeField]
    private UILabel m_riZhi;
    [SerializeField]
    private GameObject m_memberGrid;
    [SerializeField]
    private GameObject m_memberPrefab;
    [SerializeField]
    private GameObject m_requestGrid;
    [SerializeField]
    private GameObject m_requestPrefab;
    [SerializeField]
    private GameObject m_requestButton;
    [SerializeField]
    private GameObject m_closeButton;
    /// <summary>Mask over the window while another window (the hero picker, the shop) is on top.</summary>
    [SerializeField]
    private GameObject m_zheZhao;

    void Awake()
    {
        IcCommonUIManager.Instance.MyGuildPanelManage = this;
    }

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClose;
        }
        if (m_requestButton != null)
        {
            UIEventListener.Get(m_requestButton).onClick = OnLookRequest;
        }
        SetZheZhao(false);
        SetInfo();
        UpdateMemberList();
        UpdateRequestList();
        IcGuildDataManage pManage = CGameWorld.GetGuildDataManage();
        pManage.LookMyGuild();
        pManage.LookAllMember();
        if (CGameWorld.MainRole().m_iGuildZhiWei >= (int)EGuildPowerType.EPT_FuHuiZhang)
        {
            pManage.LookRequestList();
        }
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.MyGuildPanelManage == this)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage = null;
        }
    }

    void OnClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    void OnLookRequest(GameObject go)
    {
        if (CGameWorld.MainRole().m_iGuildZhiWei < (int)EGuildPowerType.EPT_FuHuiZhang)
        {
            IcMessageQueue.PushMessage(Language.Get("Msg_ZhiWeiBuZu"));
            return;
        }
        CGameWorld.GetGuildDataManage().LookRequestList();
    }

    static void SetLabel(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    static string ZhiWeiName(int iZhiWei)
    {
        return Language.Get(((EGuildPowerType)iZhiWei).ToString());
    }

    /// <summary>
    /// Shows the guild's details and the main role's place in it.
    /// </summary>
    public void SetInfo()
    {
        stGuildData pGuild = CGameWorld.GetGuildDataManage().GetMyGuild();
        IcPlayer pMainRole = CGameWorld.MainRole();
        SetLabel(m_guildName, string.IsNullOrEmpty(pGuild.m_iStrName) ? pMainRole.guildName : pGuild.m_iStrName);
        SetLabel(m_guildLvl, string.Format("Lv.{0}", pGuild.m_iLvl));
        SetLabel(m_huiZhang, pGuild.m_strHuiZhang);
        SetLabel(m_memberNum, string.Format("{0}/{1}", pGuild.m_iMemberNum, pGuild.m_iMaxMemberNum));
        SetLabel(m_zhiWei, ZhiWeiName(pMainRole.m_iGuildZhiWei));
        SetLabel(m_juanXian, pGuild.m_iJuanXian.ToString());
        SetLabel(m_xuanYan, pGuild.m_strXuanYan);
        SetLabel(m_gongGao, pGuild.m_strGongGao);
        if (m_requestButton != null)
        {
            m_requestButton.SetActive(pMainRole.m_iGuildZhiWei >= (int)EGuildPowerType.EPT_FuHuiZhang);
        }
    }

    public void SetZheZhao(bool bShow)
    {
        if (m_zheZhao != null)
        {
            m_zheZhao.SetActive(bShow);
        }
    }

    /// <summary>
    /// Lists the members (entries member0, member1, ...): name and level, position, combat score.
    /// </summary>
    public void UpdateMemberList()
    {
        CUtil.DeleteAllChildren(m_memberGrid);
        List<stGuildMemberData> members = CGameWorld.GetGuildDataManage().GetAllGuildMember();
        for (int i = 0; i < members.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_memberGrid, m_memberPrefab);
            if (go == null)
            {
                continue;
            }
            go.name = "member" + i;
            stGuildMemberData pData = members[i];
            SetChildLabel(go, "name", string.Format("{0} Lv.{1}", pData.m_iName, pData.m_iLevel));
            SetChildLabel(go, "zhiwei", ZhiWeiName(pData.m_iZhiWei));
            SetChildLabel(go, "info", pData.m_iLine == 0 ? Language.Get("TextOutLine") : pData.m_iZhanLi.ToString());
        }
        Reposition(m_memberGrid);
    }

    /// <summary>
    /// A member's position changed or one left: asks for the members again.
    /// </summary>
    public void UpdateOperateMemberList()
    {
        CGameWorld.GetGuildDataManage().LookAllMember();
    }

    /// <summary>
    /// Lists the players asking to join (entries request0, request1, ...) with allow and refuse.
    /// </summary>
    public void UpdateRequestList()
    {
        CUtil.DeleteAllChildren(m_requestGrid);
        List<stGuildMemberData> requests = CGameWorld.GetGuildDataManage().GetAllGuildRequest();
        for (int i = 0; i < requests.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_requestGrid, m_requestPrefab);
            if (go == null)
            {
                continue;
            }
            go.name = "request" + i;
            stGuildMemberData pData = requests[i];
            SetChildLabel(go, "name", string.Format("{0} Lv.{1}", pData.m_iName, pData.m_iLevel));
            int iDataId = (int)pData.m_iDataId;
            Transform allow = go.transform.Find("allow");
            if (allow != null)
            {
                UIEventListener.Get(allow.gameObject, iDataId).onClickIndex = OnAllow;
            }
            Transform refuse = go.transform.Find("refuse");
            if (refuse != null)
            {
                UIEventListener.Get(refuse.gameObject, iDataId).onClickIndex = OnRefuse;
            }
        }
        Reposition(m_requestGrid);
    }

    void OnAllow(GameObject go, int iDataId)
    {
        CGameWorld.GetGuildDataManage().SendAnswerRequest(iDataId, true);
    }

    void OnRefuse(GameObject go, int iDataId)
    {
        CGameWorld.GetGuildDataManage().SendAnswerRequest(iDataId, false);
    }

    /// <summary>
    /// A request was answered: it leaves the list, and the members are asked for again.
    /// </summary>
    public void UpdateRequestFormAllowOrRefuse(int iDataId)
    {
        CGameWorld.GetGuildDataManage().RemoveRequest(iDataId);
        UpdateRequestList();
        CGameWorld.GetGuildDataManage().LookAllMember();
        CGameWorld.GetGuildDataManage().LookMyGuild();
    }

    public void UpdateJuanXianInfo(int iZhiWei, int iJuanXian)
    {
        CGameWorld.MainRole().m_iGuildZhiWei = iZhiWei;
        CGameWorld.GetGuildDataManage().GetMyGuild().m_iJuanXian = iJuanXian;
        SetLabel(m_zhiWei, ZhiWeiName(iZhiWei));
        SetLabel(m_juanXian, iJuanXian.ToString());
    }

    /// <summary>
    /// The declaration was changed: shows it as the guild now has it.
    /// </summary>
    public void UpdateXuanYan()
    {
        CGameWorld.GetGuildDataManage().LookMyGuild();
    }

    /// <summary>
    /// The main role changed the notice: shows it as the guild now has it.
    /// </summary>
    public void UpdateGongGaoInfo()
    {
        CGameWorld.GetGuildDataManage().LookMyGuild();
    }

    public void UpdateRiZhiInfo(string strLog)
    {
        SetLabel(m_riZhi, strLog);
    }

    /// <summary>
    /// A hero picked in the hero picker goes up for hire.
    /// </summary>
    public void SelServantAddYongBing(IcRole pRole)
    {
        SetZheZhao(false);
        if (pRole == null)
        {
            return;
        }
        CGameWorld.GetGuildDataManage().SendAddMecenary((int)pRole.m_iDataId);
    }

    static void SetChildLabel(GameObject go, string strChild, string strText)
    {
        Transform child = go.transform.Find(strChild);
        if (child != null)
        {
            SetLabel(child.GetComponent<UILabel>(), strText);
        }
    }

    static void Reposition(GameObject grid)
    {
        UIGrid pGrid = grid != null ? grid.GetComponent<UIGrid>() : null;
        if (pGrid != null)
        {
            pGrid.Reposition();
        }
    }
}
