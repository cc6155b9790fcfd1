/*
 * One target's share of a fight result: the target id, a total damage and hit state, optional
 * per-hit damages, and the index m_doubleIdx that GetHitState singles out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TFightTarget
{
    public long m_iTargetId;
    public Int32 m_iDamageHp;
    public Int32 m_iHitState;
    public Int32 m_doubleIdx;
    public List<Int32> m_damages;
    public long m_iDamageMp;
    public long m_iDamageAttr;
    public long m_iTargetBlend;
    public Int32 m_iEffectId;

    public long m_iRoleAttr;
    public bool m_bUpdateAttr;
    public TFightTarget()
    {
    }

    public int GetDamageHp(int hitIndex)
    {
        // Falls back to the total damage for a missing list or an index outside it, for example
        // index 3 with two entries.
        if (m_damages == null || hitIndex < 0 || hitIndex >= m_damages.Count)
        {
            return m_iDamageHp;
        }
        return m_damages[hitIndex];
    }

    public int GetHitState(int hitIndex)
    {
        // In a double state only the hit at m_doubleIdx reports 4 and all others report 1. State 3
        // stays 3 only from the last listed hit onward, or when there is no list.
        if (CmdDefine.IsHitDoubleState(m_iHitState))
        {
            if (hitIndex == m_doubleIdx)
            {
                return 4;
            }
            return 1;
        }
        if (m_iHitState == 3)
        {
            if (m_damages == null || hitIndex >= m_damages.Count - 1)
            {
                return 3;
            }
            else
            {
                return 1;
            }
        }
        return m_iHitState;
    }
}
