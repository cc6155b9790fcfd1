using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gift window (level gifts and daily login awards); registered with IcCommonUIManager while
/// open. One IcMeiRiDengLuItem row per day of the daily award table, made from m_dayItem under
/// m_dayItems; a level award taken or an achievement award shows a tip. Opened with gotoTarget
/// EMD_HuoYue it also shows the daily activity page m_huoYue: the kinds done today with their
/// counts, the points and each point box's state (IcHuoYueDataManage).
/// </summary>
public class IcLiBaoManage : MonoBehaviour
{
    [SerializeField] private GameObject m_dayItems;
    [SerializeField] private GameObject m_dayItem;
    [SerializeField] private GameObject m_closeButton;
    [SerializeField] private GameObject m_huoYue;
    [SerializeField] private UILabel m_huoYueKinds;
    [SerializeField] private UILabel m_huoYuePoints;
    [SerializeField] private UILabel m_huoYueBoxes;

    void Awake()
    {
        IcCommonUIManager.Instance.LiBaoManage = this;
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    void Start()
    {
        bool bHuoYue = IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_HuoYue;
        if (bHuoYue)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }
        if (m_huoYue != null)
        {
            m_huoYue.SetActive(bHuoYue);
        }
        TriggerFromServer();
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.LiBaoManage == this)
        {
            IcCommonUIManager.Instance.LiBaoManage = null;
        }
    }

    /// <summary>
    /// An award of the achievements was received: the rows show what is taken now.
    /// </summary>
    public void TriggerFromServer()
    {
        if (m_huoYue != null && m_huoYue.activeSelf)
        {
            UpdateHuoYue();
        }
        UpdateDayItems();
    }

    private void UpdateHuoYue()
    {
        IcHuoYueDataManage pData = CGameWorld.GetHuoYueData();
        List<string> oKinds = new List<string>();
        foreach (KeyValuePair<int, int> pair in pData.GetHuoYueNums())
        {
            oKinds.Add(string.Format(Language.Get("HuoYue_Kind"), Language.Get(((EHuoYueType)pair.Key).ToString()), pair.Value));
        }
        List<string> oBoxes = new List<string>();
        List<int> oStates = pData.GetBoxStates();
        for (int i = 0; i < oStates.Count; i++)
        {
            oBoxes.Add(string.Format(Language.Get("HuoYue_Box"), i + 1, Language.Get("HuoYue_BoxState_" + oStates[i])));
        }
        if (m_huoYueKinds != null)
        {
            m_huoYueKinds.text = oKinds.Count > 0 ? string.Join(", ", oKinds) : Language.Get("HuoYue_None");
        }
        if (m_huoYuePoints != null)
        {
            m_huoYuePoints.text = string.Format(Language.Get("HuoYue_Points"), pData.GetHuoYue());
        }
        if (m_huoYueBoxes != null)
        {
            m_huoYueBoxes.text = string.Join(", ", oBoxes);
        }
    }

    /// <summary>
    /// Asks for the daily login award of day iDay (1009 / OPT_ACTIVITY_TYPE_DAY_AWARD, day).
    /// </summary>
    public void SendGetDayAward(sbyte iDay)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pkt = pNet.BeginWrite();
        if (pkt == null)
        {
            return;
        }
        pkt.WriteShort(1009);
        pkt.WriteByte((sbyte)OptActivityType2.OPT_ACTIVITY_TYPE_DAY_AWARD);
        pkt.WriteByte(iDay);
        if (pNet.Send(pkt))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyAward);
        }
    }

    /// <summary>
    /// The level award iAwardId was taken.
    /// </summary>
    public void UpdateAwardItem(int iAwardId)
    {
        IcMessageQueue.PushMessage(Language.Get("Award_Already"));
    }

    /// <summary>
    /// The daily award of row iIndex (day iIndex + 1) was taken: its row shows it.
    /// </summary>
    public void UpdateMeiRiItem(int iIndex)
    {
        if (m_dayItems == null || iIndex < 0 || iIndex >= m_dayItems.transform.childCount)
        {
            return;
        }
        IcMeiRiDengLuItem pItem = m_dayItems.transform.GetChild(iIndex).GetComponent<IcMeiRiDengLuItem>();
        if (pItem != null)
        {
            pItem.UpdateOnReceive();
        }
    }

    private void UpdateDayItems()
    {
        if (m_dayItems == null || m_dayItem == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_dayItems);
        int iCount = CGameWorld.GetItemManager().GetDayAwardCount();
        for (int i = 0; i < iCount; i++)
        {
            GameObject go = CUtil.AddChild(m_dayItems, m_dayItem);
            IcMeiRiDengLuItem pItem = go != null ? go.GetComponent<IcMeiRiDengLuItem>() : null;
            if (pItem != null)
            {
                pItem.UpdateInfo(i + 1, CGameWorld.GetItemManager().GetDayAward(i + 1));
            }
        }
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("libaopanel");
    }
}
