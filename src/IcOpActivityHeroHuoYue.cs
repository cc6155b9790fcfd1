/*
 * Shows the current hero's name and one row per hero activity type found in the HuoYue data, with
 * progress, award count and a take button, and sends the take request for a type. The page redraws
 * every time it is enabled.
 */
using UnityEngine;

/// <summary>
/// Hero activity (huo yue) page of the operations activity.
/// </summary>
public class IcOpActivityHeroHuoYue : MonoBehaviour
{
    /// <summary>Request 1111 (the achievement module): take a hero task's fragments (type).</summary>
    public const int CMD_ACHIEVEMENT = 1111;

    [SerializeField]
    private UILabel m_heroName = null;

    [SerializeField]
    private GameObject m_list = null;

    [SerializeField]
    private GameObject m_template = null;

    void OnEnable()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        if (m_list == null || m_template == null)
        {
            return;
        }
        IcHuoYueDataManage pData = CGameWorld.GetHuoYueData();
        if (m_heroName != null)
        {
            m_heroName.text = pData.m_pNowHero != null ? pData.m_pNowHero.GetName() : string.Empty;
        }
        CUtil.DeleteAllChildren(m_list);
        // Types without data are skipped, so row order can have gaps against type numbers; each
        // row keeps the type number i for its text key and button.
        for (int i = 0; i < (int)EHeroHuoYueType.Max; i++)
        {
            stHeroHuoYue pHero = pData.FindHeroHuoYue((EHeroHuoYueType)i);
            if (pHero == null)
            {
                continue;
            }
            GameObject row = CUtil.AddChild(m_list, m_template);
            row.name = pHero.m_eType.ToString();
            SetLabel(row, "name", Language.Get(string.Format("HeroHuoYue_{0}", i)));
            // Progress is capped at the need, so 7 done of 5 needed with 2 awards shows 5/5 x2.
            SetLabel(row, "num", string.Format("{0}/{1} x{2}", Mathf.Min(pHero.m_iNum, pHero.m_iNeedNum), pHero.m_iNeedNum, pHero.m_iAwardCount));
            SetLabel(row, "state", pHero.m_bTaken ? Language.Get("Got") : string.Empty);
            GameObject button = CUtil.FindInChildren(row, "take", true);
            if (button != null)
            {
                // Take shows only while the award is untaken and the need is met.
                button.SetActive(!pHero.m_bTaken && pHero.m_iNum >= pHero.m_iNeedNum);
                UIEventListener.Get(button, i).onClickIndex = OnClickTake;
            }
        }
    }

    private void OnClickTake(GameObject go, int iType)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket cmd = pNet != null ? pNet.BeginWrite() : null;
        if (cmd == null)
        {
            return;
        }
        // Packet: 1111 (short), hero activity award sub id (byte), type (byte).
        cmd.WriteShort((short)CMD_ACHIEVEMENT);
        cmd.WriteByte((sbyte)SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE_AWARD);
        cmd.WriteByte((sbyte)iType);
        if (pNet.Send(cmd))
        {
            // The wait starts only when Send reports success.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeroHuoYue);
        }
    }

    private static void SetLabel(GameObject row, string strName, string strText)
    {
        GameObject child = CUtil.FindInChildren(row, strName, true);
        UILabel label = child != null ? child.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = strText;
        }
    }
}
