/*
 * Plain data record naming a big boss and its map, style and level.
 */
using UnityEngine;

public class CBigBossBaseInfo
{
    public int m_iId;
    public int m_iMapId;
    public EBigBossType m_iStyle;
    public int m_iFbLvl;
    public string m_name = string.Empty;
}
