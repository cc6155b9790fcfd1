/*
 * Shows one plunder target's level, name, localized rank label and type icon, and its button sends
 * a plunder fight request for that target; clicks do nothing until UpdateInfo has stored a target.
 */
using UnityEngine;

/// <summary>
/// 掠夺项
/// </summary>
public class IcActivityLueDuoItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_lableNameLvl;
    [SerializeField]
    UILabel m_lableRankIndex;
    [SerializeField]
    GameObject m_button;
    [SerializeField]
    UISprite m_icon;

    private stPlunderInfo m_pInfo;

    void Start()
    {
        UIEventListener.Get(m_button).onClick = ClickLueDuo;
    }

    void ClickLueDuo(GameObject go)
    {
        if (m_pInfo == null)
        {
            return;
        }
        CGameWorld.GetArenaDataManage().SendPlunderFight(m_pInfo.m_iDataId);
    }

    public void UpdateInfo(stPlunderInfo pInfo,int iPage)
    {
        if (pInfo == null)
        {
            return;
        }

        m_pInfo = pInfo;

        // Pages above 2 fall back to page 0.
        if(iPage > 2)
        {
            iPage = 0;
        }

        m_lableNameLvl.text = string.Format("Lv.{0}  {1}", pInfo.m_iLvl, pInfo.m_szName);
        if (iPage > 0)
        {
            // The key counts up from the index: index 1 on page 2 gives LueDuo_3.
            m_lableRankIndex.text = Language.Get(string.Format("LueDuo_{0}", (pInfo.m_iIndex + iPage)));
        }
        else
        {
            // On page 0 the key counts down: index 0 gives LueDuo_2.
            m_lableRankIndex.text = Language.Get(string.Format("LueDuo_{0}", (2 - m_pInfo.m_iIndex + iPage)));
        }
            
        m_icon.spriteName = m_pInfo.m_iTypeId.ToString();
    }
}
