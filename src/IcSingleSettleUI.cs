using UnityEngine;

/// <summary>
/// The "singlesettlePanel" window: a guild melee won (GUILD_RESULT_LEAGUE_LK_FINAL_REWARD, the
/// answer to IcArenaDataManage.SendResetLuanZhanRank) with the guild contribution it earned
/// (IcUIDataManager.LuanZhangGongXianNum). Return goes back to the city.
/// </summary>
public class IcSingleSettleUI : MonoBehaviour
{
    public const string WINDOW_NAME = "singlesettlePanel";

    [SerializeField]
    private UILabel m_gongXian;
    [SerializeField]
    private GameObject m_returnButton;

    void Start()
    {
        if (m_gongXian != null)
        {
            m_gongXian.text = string.Format(Language.Get("TextLuanZhanGongXian"), CGameWorld.GetUIDataManager().LuanZhangGongXianNum);
        }
        if (m_returnButton != null)
        {
            UIEventListener.Get(m_returnButton).onClick = OnTriggerReturnButton;
        }
    }

    private void OnTriggerReturnButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
        CGameWorld.GetSceneManager().ReturnToCity();
    }
}
