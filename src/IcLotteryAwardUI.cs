using UnityEngine;

/// <summary>
/// Result page of the lottery: the hero or items drawn, with the buttons to go back or draw
/// again. Each award is a slot made from m_templateSlot under m_awards; m_name names the last
/// one. A draw's reply holds the count of awards (byte), then for each its type id and count
/// (shorts): a count of 0 is a hero of that type, else an item whose id is the negated type id.
/// Back returns to the tab of the draw; again draws the same again.
/// </summary>
public class IcLotteryAwardUI : MonoBehaviour
{
    [SerializeField] private GameObject m_backButton;
    [SerializeField] private GameObject m_againButton;
    [SerializeField] private GameObject m_awards;
    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private UILabel m_name;
    private IcLotteryUI m_pLottery;
    private bool m_bJiang;
    private bool m_bTen;

    void Awake()
    {
        if (m_backButton != null)
        {
            UIEventListener.Get(m_backButton).onClick = OnBack;
        }
        if (m_againButton != null)
        {
            UIEventListener.Get(m_againButton).onClick = OnAgain;
        }
    }

    void OnBack(GameObject go)
    {
        if (m_pLottery == null)
        {
            return;
        }
        if (m_bJiang)
        {
            m_pLottery.ShowJiangUI();
        }
        else
        {
            m_pLottery.ShowItemUI();
        }
    }

    void OnAgain(GameObject go)
    {
        if (m_pLottery == null)
        {
            return;
        }
        if (m_bJiang)
        {
            m_pLottery.CheckRandJiang(m_bTen ? eRandJiangType.ERandJiangType_Ten : eRandJiangType.ERandJiangType_One);
        }
        else
        {
            m_pLottery.CheckRandItem(m_bTen ? eRandItemType.ERandItemType_Ten : eRandItemType.ERandItemType_One);
        }
    }

    /// <summary>
    /// Shows a hero drawn (type id) and its count.
    /// </summary>
    public void ShowAwardJiang(IcLotteryUI pLottery, short iTypeId, short iNum)
    {
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
        IcSlot pSlot = AddSlot();
        if (pSlot != null && pInfo != null)
        {
            pSlot.ServedObj = pInfo;
            pSlot.IsEnable = false;
        }
        SetName(pInfo != null ? pInfo.GetName() : string.Empty);
    }

    /// <summary>
    /// Shows an item drawn (item id) and its count.
    /// </summary>
    public void ShowAwardItem(IcLotteryUI pLottery, short iItemId, short iNum)
    {
        CIsItem pItem = CGameWorld.GetItemManager().Search(iItemId);
        IcSlot pSlot = AddSlot();
        if (pSlot != null && pItem != null)
        {
            pSlot.ServedObj = pItem;
            pSlot.Num = iNum;
            pSlot.IsEnable = false;
        }
        SetName(pItem != null ? pItem.QualityName : string.Empty);
    }

    public void ReadRandJiang(IcLotteryUI pLottery, CG_CmdPacket pPacket)
    {
        m_bJiang = true;
        ReadAwards(pLottery, pPacket);
    }

    public void ReadRandItem(IcLotteryUI pLottery, CG_CmdPacket pPacket)
    {
        m_bJiang = false;
        ReadAwards(pLottery, pPacket);
    }

    public void SetBackButton(bool bShow)
    {
        if (m_backButton != null)
        {
            m_backButton.SetActive(bShow);
        }
    }

    public void SetAgainUI(bool bShow)
    {
        if (m_againButton != null)
        {
            m_againButton.SetActive(bShow);
        }
    }

    private void ReadAwards(IcLotteryUI pLottery, CG_CmdPacket pPacket)
    {
        if (m_awards != null)
        {
            CUtil.DeleteAllChildren(m_awards);
        }
        m_pLottery = pLottery;
        int iCount = pPacket.ReadSByte();
        m_bTen = iCount > 1;
        for (int i = 0; i < iCount; i++)
        {
            short iTypeId = pPacket.ReadShort();
            short iNum = pPacket.ReadShort();
            if (iNum == 0)
            {
                ShowAwardJiang(pLottery, iTypeId, iNum);
            }
            else
            {
                ShowAwardItem(pLottery, (short)(-iTypeId), iNum);
            }
        }
        SetBackButton(true);
        SetAgainUI(true);
    }

    private IcSlot AddSlot()
    {
        if (m_awards == null || m_templateSlot == null)
        {
            return null;
        }
        GameObject go = CUtil.AddChild(m_awards, m_templateSlot);
        return go != null ? go.GetComponent<IcSlot>() : null;
    }

    private void SetName(string strName)
    {
        if (m_name != null)
        {
            m_name.text = strName;
        }
    }
}
