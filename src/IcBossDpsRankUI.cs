using UnityEngine;
using System.Text;

/// <summary>
/// Damage ranking of the world boss fight; registered with IcCommonUIManager while open.
/// </summary>
public class IcBossDpsRankUI : MonoBehaviour
{
    /// <summary>
    /// One line per ranked player: place, name and damage.
    /// </summary>
    [SerializeField] private UILabel m_rankList;
    [SerializeField] private UILabel m_myDps;

    void Awake()
    {
        IcCommonUIManager.Instance.BossDpsRankUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.BossDpsRankUIManage == this)
        {
            IcCommonUIManager.Instance.BossDpsRankUIManage = null;
        }
    }

    /// <summary>
    /// BOSS_PAIHANGBANG: the number of players (byte), then per player, best first, the name and
    /// the damage done to the boss (int).
    /// </summary>
    public void ReadRankInfo(CG_CmdPacket pPacket)
    {
        int iCount = pPacket.ReadSByte();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < iCount; i++)
        {
            string strName = pPacket.ReadString();
            int iDps = pPacket.ReadInt();
            if (sb.Length > 0)
            {
                sb.Append('\n');
            }
            sb.AppendFormat("{0}. {1} {2}", i + 1, strName, iDps);
        }
        if (m_rankList != null)
        {
            m_rankList.text = sb.ToString();
        }
    }

    /// <summary>
    /// BOSS_PAIHANGBANG_MYSELF: the player's own place (short, 0 when not ranked) and damage (int).
    /// </summary>
    public void ReadMyDps(CG_CmdPacket pPacket)
    {
        int iRank = pPacket.ReadShort();
        int iDps = pPacket.ReadInt();
        if (m_myDps != null)
        {
            m_myDps.text = string.Format(Language.Get("FormatMyBossDps"), iRank > 0 ? iRank.ToString() : "-", iDps);
        }
    }
}
