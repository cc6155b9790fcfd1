/*
 * Implements a skill that lands its hits along a moving visual: a flying effect, the owner's sword
 * effect, or a thrown motion. Update picks the handler from the client effect type. While the
 * visual lives, some types hit enemies whose bounds meet its attack positions and record their ids
 * in m_hitRole for later queries. When the visual ends, the handler either calls
 * mFightData.HitAllTargets, or hits cached or nearby targets, then deletes the skill.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSkillPath : CBaseSkill
{
    List<long> m_hitRole = new List<long>();
    List<long> m_hitRoleTmp = new List<long>();    

    public override void Init()
    {

    }

    /// <summary>
    /// This list is reused each frame as the output buffer for GetSwordStatus.
    /// </summary>
    List<Vector3> m_atkPositions = new List<Vector3>();
    public override void Update()
    {
        if (IsDelete())
        {
            return;
        }

        if (m_owner == null)
        {
            // Without an owner there is no source for hits, so the skill deletes itself.
            Delete();
            return;
        }

        if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE
            || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND
            || GetEffectObjectClient() == eEffectObjectClient.EFFECT_SPLIT_SHOT)
        {
            //新的刀技
            UpdateSwordSkill();
        }
        else if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT
            || GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE)
        {
            UpdateThrowAtSkill();
        }
        else
        {
            UpdateEffectSkill();
        }
    }

    /// <summary>
    /// Once the effect has gone, the final hits are applied and the skill is deleted. While it
    /// lives, NORMAL effects and fight-data skills wait for the end. Other types test each attack
    /// position against enemy bounds, extended in Y, and remove the effect instance at that index
    /// after a hit.
    /// </summary>
    void UpdateEffectSkill()
    {
        IcEffectBase pEffect = CGameWorld.GetEffectManager().GetEffect(mEffectId);
        if (pEffect == null)
        {
            if (mFightData != null)
            {
                mFightData.HitAllTargets(this, GetCaster(), mHitIndex);
            }
            else
            {
                if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
                {
                    IcRole target = GetCachedTarget();
                    if (target != null)
                    {
                        UseSkillTaget(m_owner, target);
                    }
                }
            }
            Delete();
        }
        else
        {
            if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
            {
                return;
            }

            if (mFightData != null)
            {
                return;
            }

            float size = GetFlyColliderSize();
            List<Vector3> atkPositions = pEffect.GetAttackPositions();
            for (int i = 0; i < atkPositions.Count; ++i )
            {
                Vector3 oPosition = atkPositions[i];
                IcRole pNewRole = CGameWorld.GetRoleManager().GetEnemyBoundsIntersectsEffectBounds_ExtendY(m_owner, oPosition, size, m_hitRole, IsDoubleEdge());
                if (pNewRole != null)
                {
                    if(CGameWorld.GetDebugGizmos().m_drawSkill)
                    {
                        CGameWorld.GetDebugGizmos().DrawCube(eDebugGizmosType.general, 0, oPosition, Vector3.one * size, Color.blue);
                    }

                    UseSkillTaget(m_owner, pNewRole);
                    m_hitRole.Add(pNewRole.GetId());

                    pEffect.RemoveInstance(i);
                }
            }
        }
    }

    /// <summary>
    /// The skill ends when the sword effect id no longer matches mEffectId or the sword reports
    /// deletion. Chase and rotate-around types deal damage only then, to their cached targets.
    /// Split shot hits on contact at each attack position.
    /// </summary>
    void UpdateSwordSkill()
    {
        long effectid;
        bool bisDel;
        m_atkPositions.Clear();
        m_owner.GetSwordStatus(out effectid, out bisDel, m_atkPositions);

        // 特效被删除或结束
        if (mEffectId != effectid || bisDel)
        {
            //刀技处理的伤害处理没有动画 所以在这里处理伤害
            if (mFightData != null)
            {
                mFightData.HitAllTargets(this, GetCaster(), mHitIndex);
            }
            else
            {
                if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE
                    || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
                {
                    List<IcRole> targets = GetCachedTargets();
                    if (targets != null && targets.Count > 0)
                    {
                        foreach (IcRole target in targets)
                        {
                            UseSkillTaget(m_owner, target);
                        }
                    }
                }
            }
            Delete();
            return;
        }

        if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE
           || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
        {
            return;
        }

        if (mFightData != null)
        {
            return;
        }

        //处理单体刀技特效和伤害
        float size = GetFlyColliderSize();
        int AtkPositionsCount = m_atkPositions.Count;
        for (int i = 0; i < AtkPositionsCount; i++)
        {
            Vector3 position = m_atkPositions[i];
            IcRole enemy = CGameWorld.GetRoleManager().GetEnemyBoundsIntersectsEffectBounds_ExtendY(m_owner, position, size, m_hitRole, IsDoubleEdge());
            if (enemy != null)
            {
                if (CGameWorld.GetDebugGizmos().m_drawSkill)
                {
                    CGameWorld.GetDebugGizmos().DrawCube(eDebugGizmosType.general, 0, position, (Vector3.one) * size, Color.blue);
                }
                UseSkillTaget(m_owner, enemy);
                m_hitRole.Add(enemy.GetId());
            }
        }
    }

    public IcMotion m_motion = null;
    Vector3 motionPos = new Vector3();
    /// <summary>
    /// While the motion exists, its position is stored each frame. Once it is gone, that last
    /// position serves as the blast centre for ThrowAtBoom, which hits up to AoeRoles targets
    /// within the damage range. Other throws hit the single cached target.
    /// </summary>
    void UpdateThrowAtSkill()
    {
        if (m_motion == null)
        {
            // 投掷技能打中后，由于vampire无对应技能等级，故直接处理。
            if (mFightData != null)
            {
                mFightData.HitAllTargets(this, GetCaster(), mHitIndex);
            }
            else
            {
                if (IsOtherEven((int)eOtherEven.ThrowAtBoom))
                {
                    List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(motionPos, GetDamageRange(), 0, Vector3.forward
                        , GetValidAttr((int)eSkillFunctionType.AoeRoles), GetEffectType(), m_owner);
                    if (targets != null && targets.Count > 0)
                    {
                        foreach (IcRole target in targets)
                        {
                            UseSkillTaget(m_owner, target);
                        }
                    }
                }
                else
                {
                    IcRole target = GetCachedTarget();
                    if (target != null)
                    {
                        UseSkillTaget(m_owner, target);
                    }
                }
            }
            Delete();
            return;
        }

        motionPos = m_motion.GetPosition();
    }

    /// <summary>
    /// A null or dead caster returns -1. Effect and impact classes not aimed at the scene put a
    /// fresh buff carrying the caster id on the target. Other skills deal damage directly: a miss
    /// returns at once, and a hurt type of 0 posts an empty HP event before life/mp is applied.
    /// </summary>
    public override int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
    {
        if (pCaster == null || !pCaster.IsAlive())
        {
            return -1;
        }

        if (pTaget != null && (m_eClassType == eClassType.CS_EFFECT || m_eClassType == eClassType.CS_IMPACT)
            && GetEffectObject() != eEffectObject.EFFECT_SCENE)
        {
            // 加虚拟BUF
            CBaseSkill buf = CreateBufSkill();
            buf.mCasterId = pCaster.GetId();
            pTaget.AddBuf(buf);
        }
        else
        {
            int hurtType = SkillDamage(pCaster, pTaget, true);

            // 没取得攻击目标
            if (hurtType == (int)eSkillHurtType.TYPE_Miss)
            {
                return 0;
            }

            // 提到这里的加血减血，不管闪躲不闪躲的，若丢失就会丢失真正的攻击目标。
            if (hurtType == 0)
            {
                pTaget.AddHpEvent(eHpEventType.none, hurtType, 0, 0, pCaster, this);
            }
            AddLifeMpFirst(pCaster, pTaget);
        }
        return 0;
    }
}
