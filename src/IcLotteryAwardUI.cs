using UnityEngine;

/// <summary>
/// Result page of the lottery: the hero or items drawn, with the buttons to go back or draw
/// again.
/// </summary>
public class IcLotteryAwardUI : MonoBehaviour
{
    [SerializeField] private GameObject m_backButton;
    [SerializeField] private GameObject m_againButton;

    /// <summary>
    /// Shows a hero drawn (type id) and its count.
    /// </summary>
    public void ShowAwardJiang(IcLotteryUI pLottery, short iTypeId, short iNum)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Shows an item drawn (item id) and its count.
    /// </summary>
    public void ShowAwardItem(IcLotteryUI pLottery, short iItemId, short iNum)
    {
        throw new System.NotImplementedException();
    }

    public void ReadRandJiang(IcLotteryUI pLottery, CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadRandItem(IcLotteryUI pLottery, CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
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
}
