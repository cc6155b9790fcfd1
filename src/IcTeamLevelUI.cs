/*
 * One entry in the team boss level list: UpdateData keeps a boss info and shows its opening level
 * and a map background named by the map id. A click passes that info's id and this object to the
 * shared onIndexObj callback.
 */
using UnityEngine;

public class IcTeamLevelUI : MonoBehaviour
{
    [SerializeField]
    UILabel m_lvlOpen = null;

    [SerializeField]
    UISprite m_mapBg = null;

    CBigBossBaseInfo m_pInfo = null;

    /// <summary>
    ///  levelOpen 内容设置
    /// </summary>
    string LvlOpen
    {
        set
        {
            if (m_lvlOpen != null)
            {
                m_lvlOpen.text = value;
            }
        }
    }

    /// <summary>
    /// 地图背景
    /// </summary>
    string MapBg
    {
        set
        {
            if (m_mapBg != null)
            {
                m_mapBg.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="pInfo"></param>
    public void UpdateData(CBigBossBaseInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }
        m_pInfo = pInfo;

        // m_iFbLvl fills the localized opening-level format.
        LvlOpen = string.Format(Language.Get("FormatLvlOpen"), pInfo.m_iFbLvl);
        MapBg = pInfo.m_iMapId.ToString();
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    void OnClick()
    {
        // Expects UpdateData to have run first, since the id comes from m_pInfo.
        if (IcCommonUIManager.Instance.onIndexObj != null)
        {
            IcCommonUIManager.Instance.onIndexObj(m_pInfo.m_iId, gameObject);
        }
    }

}
