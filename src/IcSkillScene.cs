/*
 * Implements a skill anchored at the world point mPosition. Init shows its appear effect there.
 * For client skills with an owner, Init also applies the first life/mp change; other skills only
 * start their timer. Update acts only for client skills. It deletes the skill when its time runs
 * out and, at each interval, applies life/mp to targets around mPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSkillScene : CBaseSkill
{
    public bool m_bClientSkill = false;

    public override void Init()
    {
        int appear = GetAttr((int)eSkillFunctionType.Appear);
        if (appear > 0)
        {
            CGameWorld.GetEffectManager().AddEffectPosition(appear, mPosition, GetLastTime(), Quaternion.identity);
        }

        if (m_bClientSkill && m_owner != null)
        {
            UseSkillMap();
        }
        else
        {
            SetSkill_StartTime();
        }
    }

    /// <summary>
    /// A missing or dead owner gets nothing applied, and the timer is not started.
    /// </summary>
    int UseSkillMap()
    {
        if (m_owner == null || !m_owner.IsAlive())
        {
            return -1;
        }

        AddLifeMpFirst(m_owner);

        // 持续时间开始
        SetSkill_StartTime();

        return 0;
    }

    public override void Clear()
    {
    }

    public override void Update()
    {
        if (IsDelete())
        {
            return;
        }

        // Server-driven scene skills do no timing or ticks here.
        if (m_bClientSkill)
        {
            // 结束运行
            if (GetRemainTime() < 0)
            {
                Delete();
                return;
            }

            if (GetRemainSpaceTime() > 0)
            {
                return;
            }
            this.SetSkill_SpaceTime();

            LoopCountMap();

        }
    }

    /// <summary>
    /// Collects up to AoeRoles targets within the damage range and DamageAngle, centred on
    /// mPosition and facing along the owner's forward. A circle is drawn for 360 degrees or more,
    /// and an arc otherwise. With HIT_STOP, each target's attackers and hide-move buff are also
    /// cleared.
    /// </summary>
    void LoopCountMap()
    {
        if (m_owner == null)
        {
            return;
        }

        // 检测目标
        int maxRoleCount = (int)GetValidAttr((int)eSkillFunctionType.AoeRoles);
        float damageAngle = GetAttr((int)eSkillFunctionType.DamageAngle);

        List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(mPosition,
            GetDamageRange(), damageAngle, m_owner.GetForward(), maxRoleCount, m_pAttrInfo.m_eSkillEffectType, m_owner);

        // debug.
        if (IsDrawDebug())
        {
            if (damageAngle >= 360)
            {
                IcDebugGizmos.DrawCircle(mPosition, GetDamageRange());
            }
            else
            {
                IcDebugGizmos.DrawArc(mPosition, m_owner.GetForward(), GetDamageRange(), damageAngle);
            }
        }
        DrawTargets(targets);

        if (targets != null && targets.Count > 0)
        {
            foreach (IcRole pPlayer in targets)
            {
                // 加血加蓝增加状态
                AddLifeMp(pPlayer, m_owner);

                // 攻击的 仙侍 死亡
                if (GetHitState() == (int)eSkillHitState.HIT_STOP)
                {
                    pPlayer.ClearAttackedMe();
                    
                    pPlayer.ClearHideMoveBuf();
                }
            }
        }
    }
}
