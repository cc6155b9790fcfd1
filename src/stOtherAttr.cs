using UnityEngine;

/// <summary>
/// An extra attribute an item opens at a strengthen level (enhance_other table).
/// </summary>
public class stOtherAttr
{
    public short m_iOpenLvl;
    public short m_iAttrId;
    public short m_iAttrNum;

    /// <summary>
    /// Attribute name, value and the strengthen level that opens it, in grey.
    /// </summary>
    public string GetStrInfo()
    {
        CIsObjectAttr pAttr = CGameWorld.GetItemManager().FindObjectAttr(m_iAttrId);
        string strName = pAttr != null ? pAttr.m_szName : string.Empty;
        return IcColorDB.GetColorFormatStr(Color.gray, string.Format("{0}+{1} (+{2})", strName, m_iAttrNum, m_iOpenLvl));
    }
}
