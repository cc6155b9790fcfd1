/*
 * Fills and shows a popup with another player's details, and hides it when the close object is
 * clicked. UpdateInfo takes one stArenaLookData, turns the panel on, writes each assigned label
 * and icon, and rebuilds a row of servant slots from a template. Start hooks the close click to
 * CloseLookPlayerUI, which only deactivates the GameObject, so the next UpdateInfo call opens the
 * panel again.
 */
using UnityEngine;

public class IcLookFightListUI : MonoBehaviour
{
    [SerializeField]
    GameObject m_closeObj;
    [SerializeField]
    GameObject m_lookServants;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    UISprite m_lookHeroIcon;
    [SerializeField]
    UILabel m_lookHeroName;
    [SerializeField]
    UILabel m_lookHeroLvl;
    [SerializeField]
    UILabel m_lookWinNum;
    [SerializeField]
    UILabel m_lookFight;
    [SerializeField]
    UILabel m_lookGuild;
    [SerializeField]
    IcScreenText m_lookRank;
    void Start()
    {
        if (null != m_closeObj)
        {
            UIEventListener.Get(m_closeObj).onClick = CloseLookPlayerUI;
        }
    }

	/// <summary>
	/// Null data returns before SetActive, so a hidden panel stays hidden. Each widget is optional:
	/// an unassigned reference skips only that field.
	/// </summary>
	public void UpdateInfo(stArenaLookData pData)
    {
        if (pData == null)
        {
            return;
        }

        gameObject.SetActive(true);

        if (null != m_lookHeroIcon)
        {
            // The sprite name is the type id as text, e.g. type 1005 selects sprite "1005".
            m_lookHeroIcon.spriteName = pData.m_iTypeId.ToString();
        }

        if (null != m_lookHeroName)
        {
            m_lookHeroName.text = pData.m_szName;
        }

        if (null != m_lookHeroLvl)
        {
            m_lookHeroLvl.text = string.Format(Language.Get("LvlFormat"), pData.m_iLevel);
        }

        if (null != m_lookWinNum)
        {
            m_lookWinNum.text = pData.m_iWinNum.ToString();
        }

        if (null != m_lookFight)
        {
            m_lookFight.text = pData.m_iZhanLi.ToString();
        }

        if (null != m_lookGuild)
        {
            if (string.IsNullOrEmpty(pData.m_szGuildName))
            {
                m_lookGuild.text = Language.Get("TextNoGuild");
            }
            else
            {
                m_lookGuild.text = pData.m_szGuildName;
            }
        }

        if (m_lookRank != null)
        {
            m_lookRank.pivot = UIWidget.Pivot.Left;
            // The pivot is set before the content. The content is joined by string concatenation,
            // so rank 7 gives "10_0_0_7".
            m_lookRank.content = 10 + "_0_0_" + pData.m_iRank;
        }



        // Old slots are deleted first so repeated calls don't stack children.
        CUtil.DeleteAllChildren(m_lookServants);
        // Only the first three servant entries are read. The x position comes from i, so null
        // entries leave gaps: slots sit at -132, 0 and 132, and a lone servant at index 1 appears
        // at 0.
        for (int i = 0; i < 3; ++i)
        {
            if (pData.m_oServant[i] != null)
            {
                GameObject go = CUtil.AddChild(m_lookServants, m_templateSlot);
                go.transform.localPosition = new Vector3(-132 + i * 132, 0, 0);

                IcSlot ic = go.GetComponent<IcSlot>();
                if (null != ic)
                {
                    ic.ServedObj = pData.m_oServant[i];
                    ic.IsEnable = false;
                    // The name is the bracketed name followed by "Lv" and attribute 22, e.g.
                    // "XLv5".
                    ic.Name = string.Format("{0}Lv{1}", pData.m_oServant[i].BracketsName, pData.m_oServant[i].GetAttr(22));
                }
            }
        }
    }

    void CloseLookPlayerUI(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
