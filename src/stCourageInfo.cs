/*
 * Plain data record: stage open level, map, position, and four-slot award and monster id arrays.
 */
using UnityEngine;

public class stCourageInfo
{
    public int m_iId;
    public int m_iOpenLvl;
    public int m_iMapId;
    public Vector3 m_iPosition = new Vector3(0,0,0);
    public int[] m_iAwardType = new int[4];
    public int[] m_iAwardValue = new int[4];
    public int[] m_iMonsterId = new int[4];
}
