using UnityEngine;

/// <summary>
/// Card draw after a dungeon or courage-sea fight; registered with IcCommonUIManager while
/// open. It shows the settled dungeon (stage, stars, experience and money won) and leads back to
/// the city. After a courage-sea stage it shows the cards the server dealt (IcPlayer.ReadInitShowCard):
/// a tapped card is drawn (IcPlayer.SendGetCourageCard), the server turns them all and pays the one drawn.
/// </summary>
public class IcCombatSettlementUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_mapName;
    [SerializeField]
    private UILabel m_star;
    [SerializeField]
    private UILabel m_exp;
    [SerializeField]
    private UILabel m_money;
    [SerializeField]
    private GameObject m_returnButton;
    [SerializeField]
    private GameObject m_cardPart;
    [SerializeField]
    private GameObject[] m_cards = new GameObject[4];
    [SerializeField]
    private UILabel[] m_cardLabels = new UILabel[4];

    void Awake()
    {
        IcCommonUIManager.Instance.CombatSettlementManage = this;
    }

    void Start()
    {
        if (m_returnButton != null)
        {
            UIEventListener.Get(m_returnButton).onClick = OnTriggerReturnButton;
        }
        for (int i = 0; i < m_cards.Length; i++)
        {
            if (m_cards[i] != null)
            {
                UIEventListener.Get(m_cards[i], i).onClickIndex = OnClickCard;
            }
        }
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.CombatSettlementManage == this)
        {
            IcCommonUIManager.Instance.CombatSettlementManage = null;
        }
    }

    /// <summary>
    /// The result of the settled dungeon mapId.
    /// </summary>
    public void SetResult(int mapId, int stars, int exp, int money)
    {
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
        SetText(m_mapName, setting != null ? setting.trimName : mapId.ToString());
        SetText(m_star, string.Format("{0}/3", stars));
        SetText(m_exp, string.Format("{0} {1}", Language.Get("Exp"), exp));
        SetText(m_money, string.Format("{0} {1}", Language.Get("Gold"), money));
        ShowCourageCards(mapId);
    }

    /// <summary>
    /// The cards dealt for the courage-sea stage mapId, face up; none on another map.
    /// </summary>
    private void ShowCourageCards(int mapId)
    {
        IcPlayer player = CGameWorld.MainRole();
        bool bShow = player.IsInitCourageSeaOk() && player.m_iNowCourageSeaMapId == mapId;
        if (m_cardPart != null)
        {
            m_cardPart.SetActive(bShow);
        }
        for (int i = 0; bShow && i < m_cardLabels.Length; i++)
        {
            stItemInfo pCard = player.m_pCourageCard[i];
            SetText(m_cardLabels[i], pCard != null ? CardText(pCard.m_iItemId, pCard.m_iItemNum) : string.Empty);
        }
    }

    private static string CardText(int itemId, int num)
    {
        CIsItem pItem = CGameWorld.GetItemManager().Search(itemId);
        return pItem != null ? string.Format("{0} x{1}", pItem.Name, num) : string.Empty;
    }

    private void OnClickCard(GameObject go, int iIndex)
    {
        IcPlayer player = CGameWorld.MainRole();
        if (!player.IsInitCourageSeaOk())
        {
            return;
        }
        player.m_iNowCourageCardIndex = iIndex;
        player.SendGetCourageCard();
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    private void OnTriggerReturnButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(IcSceneManager.COMBAT_SETTLEMENT_UI);
        CGameWorld.GetSceneManager().ReturnToCity();
    }

    /// <summary>
    /// The draw is over (DUNGEON_RESULT_STAR_VALUE): map id and the stars the stage keeps, which
    /// gave the prizes their number.
    /// </summary>
    public void ReadCourageCardEnd(CG_CmdPacket pPacket)
    {
        int mapId = pPacket.ReadShort();
        int stars = pPacket.ReadSByte();
        if (mapId == CGameWorld.MainRole().m_iNowCourageSeaMapId)
        {
            SetText(m_star, string.Format("{0}/3", stars));
        }
    }

    /// <summary>
    /// The answer to a card drawn (DUNGEON_RESULT_CARD, ScoreCard): error code, 1 for success;
    /// then the position drawn, the number won, and each position's prize (item id, number).
    /// </summary>
    public void RecvDungeonCard(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetCard);
        int iError = pPacket.ReadSByte();
        if (iError != 1)
        {
            Language.ShowToClientMsg((EToClientMsg)iError);
            return;
        }
        int iIndex = pPacket.ReadSByte();
        int iNum = pPacket.ReadSByte();
        int iCount = pPacket.ReadShort();
        int iWonItem = 0;
        for (int i = 0; i < iCount; i++)
        {
            int itemId = pPacket.ReadShort();
            int num = pPacket.ReadShort();
            if (i < m_cardLabels.Length)
            {
                SetText(m_cardLabels[i], CardText(itemId, num));
            }
            if (i == iIndex)
            {
                iWonItem = itemId;
            }
        }
        CIsItem pItem = CGameWorld.GetItemManager().Search(iWonItem);
        if (pItem != null)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("CourageCardWon"), pItem.Name, iNum));
        }
    }
}
