using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The crystal war window (crystalContention): the guilds that broke the crystal, best first, as
/// the server ranks them, and the button that enters the war's map (tuanzhan row 103).
/// </summary>
public class IcCrystalContentionUI : MonoBehaviour
{
    const string WINDOW_NAME = "crystalContention";
    const int CRYSTAL_TUANZHAN_ID = 103;

    private static IcCrystalContentionUI mInstance;

    public static IcCrystalContentionUI Instance
    {
        get
        {
            return mInstance;
        }
    }

    [SerializeField]
    private UILabel m_rankLabel = null;
    [SerializeField]
    private GameObject m_enterButton = null;
    [SerializeField]
    private GameObject m_closeButton = null;

    void Awake()
    {
        mInstance = this;
        UIEventListener.Get(m_enterButton).onClick = OnClickEnter;
        UIEventListener.Get(m_closeButton).onClick = OnClickClose;
    }

    void Start()
    {
        UpdateRank();
        CGameWorld.GetGuildDataManage().LookCrystalRank();
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    /// <summary>
    /// One line a guild: place, name, level and score.
    /// </summary>
    public void UpdateRank()
    {
        List<stGuildData> pRank = CGameWorld.GetGuildDataManage().GetCrystalRank();
        List<string> lines = new List<string>();
        for (int i = 0; i < pRank.Count; i++)
        {
            lines.Add(string.Format(Language.Get("Crystal_RankLine"), i + 1, pRank[i].m_iStrName, pRank[i].m_iLvl, pRank[i].m_iJuanXian));
        }
        m_rankLabel.text = lines.Count > 0 ? string.Join("\n", lines.ToArray()) : Language.Get("Crystal_RankNone");
    }

    void OnClickEnter(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
        CGameWorld.GetSceneManager().IntoTuanZhan(CRYSTAL_TUANZHAN_ID);
    }

    void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
    }
}
