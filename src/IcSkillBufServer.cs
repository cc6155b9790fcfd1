/*
 * Implements a buff from the server whose visible changes wait for a delay after Init, equal to
 * the skill's m_iSkillLastTime in milliseconds. Update checks each frame whether the delay has
 * passed and then calls DelayInit once. DelayInit applies the role state, scale, appear effect and
 * motion. It then shortens the remaining time by the delay already spent.
 */
using UnityEngine;

public class IcSkillBufServer : CBaseSkill
{
    public int m_roleState;//角色新状态，-1为不改变
    public int m_remainMilliSeconds;

    public override void Init()
    {
        m_bufAddTime = Time.time;
        m_bBufInit = false;
    }

    private bool m_bBufInit = false;
    public override void Clear()
    {
        // Scale is inverted only once DelayInit has been reached; m_bBufInit is set just before it
        // runs.
        if (m_bBufInit)
        {
            InvertChangeModelScale();
        }
        RemoveFollowOwnerEffect();
    }

    /// <summary>
    /// Starts at MaxValue, so until Init sets it, elapsed time is negative and DelayInit cannot
    /// fire.
    /// </summary>
    float m_bufAddTime = float.MaxValue;
    public override void Update()
    {
        if (!m_bBufInit)
        {
            if (m_pAttrInfo != null && (Time.time - m_bufAddTime)*1000 >= m_pAttrInfo.m_iSkillLastTime)
            {
	            m_bBufInit = true;
	            DelayInit();
            }
        }
    }

    //延迟初始化，用以显示受攻击闪白效果
    private void DelayInit()
    {
        if (m_owner == null || m_pAttrInfo == null)
        {
            return;
        }

        m_owner.SetStateAttr(m_roleState);

        ChangeModelScale();

        // 出现动作效果
        int appear = GetAttr((int)eSkillFunctionType.Appear);
        if (appear > 0)
        {
            GameObject nodeObject = null;
            IcEffectParam param = CGameWorld.GetEffectManager().GetEffectParam(appear);
            if (param != null)
            {
                nodeObject = m_owner.GetNode(param.m_node);
                m_followOwnerEffectId = CGameWorld.GetEffectManager().AddEffectFollow(appear, nodeObject, m_owner, GetLastTime());
            }
        }

        // 火神附身，动作效果
        int motion = GetAttr((int)eSkillFunctionType.Motion);
        if (motion != 0)
        {
            m_owner.SetAttackAttr(motion, GetLastTime());
        }

        // 设置剩余时间（减去延迟初始化所用的时间）
        float tsec = (m_remainMilliSeconds - m_pAttrInfo.m_iSkillLastTime) / 1000f;
        SetRemainTime(tsec);
    }
}
