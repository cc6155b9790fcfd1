using UnityEngine;

/// <summary>
/// Per-instance attributes of one item: attribute 0 is the stack count, 1 the strengthen level,
/// 2 and 3 the two role attribute values, 4 and 5 their growth per strengthen level in hundredths,
/// 6 the wing level and 7 the star level; plus the engraving count and up to MAX_END_ATTR extra
/// attributes.
/// </summary>
public class CIsData
{
    public const int MAX_ATTR = 8;
    public const int MAX_END_ATTR = 4;

    public int m_iID;                   // 物品编号
    public long m_HostId;               // 拥有者
    public int m_iMingKeNum;            // 铭刻个数
    public int m_iCountEndAttr;         // 附加属性个数
    public CIsAttrData[] m_endAttr = new CIsAttrData[MAX_END_ATTR];   // 附加属性
    int[] m_attr = new int[MAX_ATTR];

    public CIsData()
    {
    }

    /// <summary>
    /// Clears the attributes, the engraving count and the extra attributes; the ids stay.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < MAX_ATTR; ++i)
        {
            m_attr[i] = 0;
        }
        m_iMingKeNum = 0;
        m_iCountEndAttr = 0;
        for (int i = 0; i < MAX_END_ATTR; ++i)
        {
            m_endAttr[i] = null;
        }
    }

    public int GetAttr(int idx)
    {
        if (idx < 0 || idx >= MAX_ATTR)
        {
            return 0;
        }
        return m_attr[idx];
    }

    public void SetAttr(int idx, int value)
    {
        if (idx < 0 || idx >= MAX_ATTR)
        {
            return;
        }
        m_attr[idx] = value;
    }

    public void AddAttr(int idx, int add)
    {
        if (idx < 0 || idx >= MAX_ATTR)
        {
            return;
        }
        m_attr[idx] += add;
    }

    /// <summary>
    /// Both role attribute values together.
    /// </summary>
    public int GetAttrSum()
    {
        return m_attr[2] + m_attr[3];
    }

    /// <summary>
    /// What one more strengthen level adds to both role attribute values.
    /// </summary>
    public int GetEnhanceSum()
    {
        return m_attr[4] / 100 + m_attr[5] / 100;
    }

    /// <summary>
    /// Combat score of the extra attributes, weighted like the item's own values.
    /// </summary>
    public int GetZhanLi()
    {
        int iZhanLi = 0;
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            CIsAttrData pData = m_endAttr[i];
            if (pData == null || pData.m_eAttrInfo != EAttrInfo.EAI_Normal)
            {
                continue;
            }
            if (pData.m_iIndex >= 0 && pData.m_iIndex < CRoleManager.g_oZhanLiFen.Length)
            {
                iZhanLi += pData.m_iValid * CRoleManager.g_oZhanLiFen[pData.m_iIndex] / CRoleDefine.ZHANLI_FACTOR;
            }
        }
        return iZhanLi;
    }

    /// <summary>
    /// Reads the attributes after the item id: the count as a short; equipment then carries a
    /// byte n with n ints for attributes 1..n, the engraving count as a short and the extra
    /// attributes.
    /// </summary>
    public bool ReadDataInfo(CG_CmdPacket cmd, EIsType eType)
    {
        if (cmd == null)
        {
            return false;
        }
        Clear();
        m_attr[0] = cmd.ReadShort();
        if (!CItemDefine.IsEquipType(eType))
        {
            return true;
        }
        int iNum = cmd.ReadByte();
        for (int i = 1; i <= iNum; ++i)
        {
            SetAttr(i, cmd.ReadInt());
        }
        m_iMingKeNum = cmd.ReadShort();
        return ReadEndAttr(cmd);
    }

    /// <summary>
    /// Reads the stored record after the item id: a byte n with n ints for attributes 0..n-1, the
    /// owner, the engraving count as a short and the extra attributes.
    /// </summary>
    public bool ReadDBData(CG_CmdPacket cmd)
    {
        if (cmd == null)
        {
            return false;
        }
        Clear();
        int iNum = cmd.ReadByte();
        for (int i = 0; i < iNum; ++i)
        {
            SetAttr(i, cmd.ReadInt());
        }
        m_HostId = cmd.ReadInt();
        m_iMingKeNum = cmd.ReadShort();
        return ReadEndAttr(cmd);
    }

    /// <summary>
    /// A byte count, then per extra attribute its definition id as a short and its value as an
    /// int. An unknown definition fails the read.
    /// </summary>
    bool ReadEndAttr(CG_CmdPacket cmd)
    {
        int iCount = cmd.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            short iAttrId = cmd.ReadShort();
            int iValue = cmd.ReadInt();
            CIsObjectAttr pAttr = CGameWorld.GetItemManager().FindObjectAttr(iAttrId);
            if (pAttr == null)
            {
                IcLog.LogWarning(string.Format("CIsData::ReadEndAttr attr({0}) not found", iAttrId));
                return false;
            }
            if (m_iCountEndAttr >= MAX_END_ATTR)
            {
                continue;
            }
            CIsAttrData pData = new CIsAttrData();
            pData.SetAttr(iValue, pAttr, 0);
            m_endAttr[m_iCountEndAttr++] = pData;
        }
        return true;
    }

    /// <summary>
    /// Lets instances be tested as conditions; null is false.
    /// </summary>
    public static implicit operator bool(CIsData data)
    {
        return data != null;
    }
}
