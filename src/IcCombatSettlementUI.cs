using UnityEngine;

/// <summary>
/// Card draw after a dungeon or courage-sea fight; registered with IcCommonUIManager while
/// open. It shows the settled dungeon (stage, stars, experience and money won) and leads back to
/// the city.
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

    public void ReadCourageCardEnd(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void RecvDungeonCard(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }
}
