using UnityEngine;

/// <summary>
/// One extra attribute on an item (or one tier of a set bonus): the attribute definition it came
/// from, the role attribute index it raises and by how much.
/// </summary>
public class CIsAttrData
{
    public CIsObjectAttr m_pAttr;       // 属性定义
    public EAttrInfo m_eAttrInfo;       // 属性作用方式
    public int m_iIndex;                // 对应的角色属性
    public int m_iValid;                // 属性数值
    public int m_iLvl;                  // 属性等级
    public int m_iTaoZhuangId;          // 所属套装

    public CIsAttrData()
    {
    }

    /// <summary>
    /// Takes the role attribute index and the kind of effect from the definition.
    /// </summary>
    public void SetAttr(int iValue, CIsObjectAttr pAttr, int iLvl)
    {
        m_pAttr = pAttr;
        m_iValid = iValue;
        m_iLvl = iLvl;
        if (pAttr != null)
        {
            m_iIndex = pAttr.m_iIndex;
            m_eAttrInfo = pAttr.m_eAttrInfo;
        }
    }

    /// <summary>
    /// Attribute name and value, e.g. "攻击+25".
    /// </summary>
    public string GetStrInfo()
    {
        string strName = m_pAttr != null ? m_pAttr.m_szName : CRoleDefine.GetRoleAttrString(m_iIndex);
        return string.Format("{0}+{1}", strName, m_iValid);
    }
}
