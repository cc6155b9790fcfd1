using System.Collections.Generic;

/// <summary>
/// Daily activity (活跃度): what was done today per kind, the points and the state of each point
/// box; and the hero activity: tasks that give fragments of one hero, and the hero summoned with
/// activity.
/// </summary>
public class IcHuoYueDataManage
{
    public const int BOX_CAN_TAKE = 1;
    public const int BOX_TAKEN = 2;

    Dictionary<int, int> m_oHuoYueNum = new Dictionary<int, int>();
    List<int> m_oBoxState = new List<int>();
    int m_iHuoYue;

    Dictionary<EHeroHuoYueType, stHeroHuoYue> m_oHeroHuoYue = new Dictionary<EHeroHuoYueType, stHeroHuoYue>();
    /// <summary>The hero whose fragments the hero activity gives.</summary>
    public IcRoleInfo m_pNowHero;
    public short NowZhaoHuanTypeId { get; set; }
    public short NowZhaoHuanCount { get; set; }

    public bool Load()
    {
        ClearData();
        return true;
    }

    public void ClearData()
    {
        m_oHuoYueNum.Clear();
        m_oBoxState.Clear();
        m_iHuoYue = 0;
        m_oHeroHuoYue.Clear();
        m_pNowHero = null;
        NowZhaoHuanTypeId = 0;
        NowZhaoHuanCount = 0;
    }

    /// <summary>
    /// Everything: a byte count of kinds, per kind its type (byte) and count (short); the points
    /// (int); a byte count of boxes and each box's state (byte: 1 can take, 2 taken).
    /// </summary>
    public void ReadAllHuoYueInfo(CG_CmdPacket pPacket)
    {
        m_oHuoYueNum.Clear();
        int iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iType = pPacket.ReadByte();
            m_oHuoYueNum[iType] = pPacket.ReadShort();
        }
        m_iHuoYue = pPacket.ReadInt();
        m_oBoxState.Clear();
        int iBoxNum = pPacket.ReadByte();
        for (int i = 0; i < iBoxNum; ++i)
        {
            m_oBoxState.Add(pPacket.ReadByte());
        }
    }

    /// <summary>
    /// One kind done again: type (byte), its count (short) and the points (int).
    /// </summary>
    public void UpdateHuoYueInfo(CG_CmdPacket pPacket)
    {
        int iType = pPacket.ReadByte();
        m_oHuoYueNum[iType] = pPacket.ReadShort();
        m_iHuoYue = pPacket.ReadInt();
    }

    /// <summary>
    /// A box changed: index and state (bytes).
    /// </summary>
    public void UpdateState(CG_CmdPacket pPacket)
    {
        int index = pPacket.ReadByte();
        int iState = pPacket.ReadByte();
        while (m_oBoxState.Count <= index)
        {
            m_oBoxState.Add(0);
        }
        m_oBoxState[index] = iState;
    }

    /// <summary>Today's count per kind (EHuoYueType), the points and the boxes' states.</summary>
    public Dictionary<int, int> GetHuoYueNums()
    {
        return m_oHuoYueNum;
    }

    public int GetHuoYue()
    {
        return m_iHuoYue;
    }

    public List<int> GetBoxStates()
    {
        return m_oBoxState;
    }

    /// <summary>
    /// A point box can be opened.
    /// </summary>
    public bool IsHasNoTakeHuoYue()
    {
        return m_oBoxState.Contains(BOX_CAN_TAKE);
    }

    /// <summary>
    /// The hero activity: hero type (short), a byte count of tasks, per task its type (byte),
    /// count, count needed and fragments given (shorts) and taken flag (byte).
    /// </summary>
    public void ReadHeroHuoYueAll(CG_CmdPacket pPacket)
    {
        m_oHeroHuoYue.Clear();
        int iTypeId = pPacket.ReadShort();
        m_pNowHero = CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
        int iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            stHeroHuoYue pHero = new stHeroHuoYue();
            pHero.m_eType = (EHeroHuoYueType)pPacket.ReadByte();
            pHero.m_iNum = pPacket.ReadShort();
            pHero.m_iNeedNum = pPacket.ReadShort();
            pHero.m_iAwardCount = pPacket.ReadShort();
            pHero.m_bTaken = pPacket.ReadByte() != 0;
            m_oHeroHuoYue[pHero.m_eType] = pHero;
        }
    }

    public stHeroHuoYue FindHeroHuoYue(EHeroHuoYueType eType)
    {
        stHeroHuoYue pHero = null;
        m_oHeroHuoYue.TryGetValue(eType, out pHero);
        return pHero;
    }

    /// <summary>
    /// A hero task was done once more.
    /// </summary>
    public void AddHeroHuoYue(EHeroHuoYueType eType)
    {
        stHeroHuoYue pHero = FindHeroHuoYue(eType);
        if (pHero != null)
        {
            pHero.m_iNum++;
        }
    }

    /// <summary>
    /// A hero task's fragments were taken.
    /// </summary>
    public void FinishedHeroHuoYue(EHeroHuoYueType eType)
    {
        stHeroHuoYue pHero = FindHeroHuoYue(eType);
        if (pHero != null)
        {
            pHero.m_bTaken = true;
        }
    }

    public bool IsHaveHeroHuoYueAward()
    {
        foreach (stHeroHuoYue pHero in m_oHeroHuoYue.Values)
        {
            if (!pHero.m_bTaken && pHero.m_iNeedNum > 0 && pHero.m_iNum >= pHero.m_iNeedNum)
            {
                return true;
            }
        }
        return false;
    }
}
