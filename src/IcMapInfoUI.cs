using UnityEngine;

/// <summary>
/// Stage info popup of the world map: the stage's name, stars, cost and rewards, with the buttons
/// to fight the stage, to sweep it (once it has three stars) and to close the popup.
/// </summary>
public class IcMapInfoUI : MonoBehaviour
{
    private const int MAX_STAR = 3;

    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_desc;
    [SerializeField]
    private UILabel m_star;
    [SerializeField]
    private UILabel m_cost;
    [SerializeField]
    private UILabel m_award;
    [SerializeField]
    private UILabel m_saoDangResult;
    [SerializeField]
    private GameObject m_fightButton;
    [SerializeField]
    private GameObject m_saoDangButton;
    [SerializeField]
    private GameObject m_closeButton;

    private int m_iMapId = 0;

    void Start()
    {
        if (m_fightButton != null)
        {
            UIEventListener.Get(m_fightButton).onClick = OnTriggerFightButton;
        }
        if (m_saoDangButton != null)
        {
            UIEventListener.Get(m_saoDangButton).onClick = OnTriggerSaoDangButton;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    public void SetData(int iMapId)
    {
        m_iMapId = iMapId;
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(iMapId);
        if (setting == null)
        {
            return;
        }
        int star = CGameWorld.MainRole().GetGuanStar((short)iMapId);
        SetText(m_name, setting.trimName);
        SetText(m_desc, setting.mapDesc);
        SetText(m_star, string.Format("{0}/{1}", star, MAX_STAR));
        SetText(m_cost, string.Format("{0} {1}", Language.Get("TiLi"), setting.exhaustion));
        SetText(m_award, string.Format("{0} {1}  {2} {3}", Language.Get("Exp"), setting.m_awardExp, Language.Get("Gold"), setting.m_awardMoney));
        SetText(m_saoDangResult, string.Empty);
        if (m_saoDangButton != null)
        {
            m_saoDangButton.SetActive(star >= MAX_STAR);
        }
    }

    /// <summary>
    /// Draws the stage shown again (its stars or the player's stamina changed).
    /// </summary>
    public void Refresh()
    {
        if (m_iMapId > 0)
        {
            SetData(m_iMapId);
        }
    }

    /// <summary>
    /// The result of a sweep: how often the stage was swept and what it gave.
    /// </summary>
    public void ShowSaoDang(int count, int exp, int money)
    {
        Refresh();
        SetText(m_saoDangResult, string.Format(Language.Get("FormatSaoDangResult"), count, exp, money));
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    /// <summary>
    /// Checks the level and stamina the stage asks, then leaves the world map for the city
    /// screen and asks the server to enter the stage.
    /// </summary>
    private void OnTriggerFightButton(GameObject go)
    {
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_iMapId);
        if (setting == null)
        {
            return;
        }
        IcPlayer player = CGameWorld.MainRole();
        if (player.GetLevel() < setting.intoLvl)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return;
        }
        if (player.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tili) < setting.exhaustion)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_TiLi);
            return;
        }
        IcCommonUIManager.Instance.FightLandId = IcWorldMap.instance.GetLandIdByMapId(m_iMapId);
        IcCommonUIManager.Instance.DeleteWindow("worldmapui");
        IcWorldMap.instance.Close();
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        CGameWorld.GetSceneManager().ChangeToMapServer(m_iMapId);
    }

    private void OnTriggerSaoDangButton(GameObject go)
    {
        IcWorldMap.instance.SendSaoDangDungeon(m_iMapId, 1);
    }

    private void OnTriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
