/*
 * Runs a trap role that loads its model, sets up physics and colliders, and plays an attack state
 * on a repeating timer. EntityLoaded builds the object and reads a comma-separated trapInterval
 * value into the timer sequence. ActivateTrap starts a coroutine over that sequence,
 * DeactivateTrap stops it, and m_bActivated guards both. Collider scripts report roles entering
 * and leaving through OnTriggerEnter and OnTriggerExit into m_triggerRoles, and Hit applies a
 * randomly chosen skill to each attackable role in that list. Sight-range traps re-check
 * activation from Update each time the arbitration regulator is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 机关角色类
/// </summary>
public class IcTrap : IcRole
{
    /// <summary>
    /// Activation guard. ActivateTrap and DeactivateTrap return early when the trap is already in
    /// the requested state, so repeated calls do not restart the timer.
    /// </summary>
    private bool m_bActivated = false;
    /// <summary>
    /// Fallback of a single zero interval, used when no intervals are given. The one list object is
    /// shared by every trap that falls back to it.
    /// </summary>
    private static List<float> s_trapIntervals = new List<float>() { 0f };
    private List<float> m_intervals;
    /// <summary>
    /// The running timer coroutine. It is null after DeactivateTrap.
    /// </summary>
    private IcCoroutine m_timerHandler;
    IcCollider[] m_scripts;
    /// <summary>
    /// Roles currently inside the trap's colliders. OnTriggerEnter checks Contains, so the list
    /// holds no duplicates.
    /// </summary>
    List<IcRole> m_triggerRoles = new List<IcRole>();

    /// <summary>
    /// Scratch list reused by GetHitRolesByTrigger, so m_triggerRoles is never modified while it is
    /// being enumerated.
    /// </summary>
    private List<IcRole> m_tmpTobeRemove = new List<IcRole>();

    public IcTrap()
    {
    }


    protected override void EntityLoaded(UnityEngine.Object asset)
    {
        // The loaded flag is set before the early returns, so it is set even when the asset or
        // base object is missing.
        m_bRoleLoaded = true;

        if (asset == null)
        {
            return;
        }

        if (m_gameObject == null)
            return;

        GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
        if (go == null)
            return;

        // 将实体加载到基础节点上
        CUtil.AddChild(m_gameObject.transform, go.transform, true);

        // The layer is applied to the whole hierarchy, including the model just attached.
        CUtil.SetLayerRecursively(m_gameObject, CUtil.TrapLayer_0_31);

        IcEntity entity = m_gameObject.AddComponent<IcEntity>();
        entity.SetOwner(this);

        // Scale, rotation, position adjustment and IcRoleAction are applied only when the show
        // data has a model.
        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            float roleScale = GetRoleShowData().modelScale;
            Vector3 roleScaleVec = new Vector3(roleScale, roleScale, roleScale);
            m_gameObject.transform.localScale = roleScaleVec;
            m_gameObject.transform.rotation = m_initRotation;

            AdjustPosition();

            m_roleAction = m_gameObject.AddComponent<IcRoleAction>();
        }

        InitStateMachine();
        InitAnimator();
        InitActorNode();
        InitHud();

        // LoopTrapSight gates each sight check on IsGoalArbitrationReady.
        m_pGoalArbitrationRegulator = new IcRegulator(0.5f, false);

        // ------------------------------------------------------------------------
        // 启动角色特效
        m_roleEffect = m_gameObject.AddComponent<IcRoleEffect>();
        Appear();

        InitColliders();

        // 设置定时间隔
        List<float> intervals = new List<float>();
        // Example: "2,1.5" gives [2, 1.5]. "2,x" stops at the bad piece but keeps [2], which is
        // then used. An empty value leaves the list empty, so SetTimerSequence falls back to [0].
        ParseInterval(intervals, m_extraData.GetData("trapInterval"));
        SetTimerSequence(intervals);

        // 有载具的默认激活
        if (GetAttackMode() == EAttackModel.onVehicle)
        {
            // Traps in vehicle mode start active. Other traps wait for the sight check or a manual
            // call.
            ActivateTrap();
        }

        // 随机预设一个被动幅度
        SetTmpAttr((int)eTmpAttribute.eFactor_BeiDongPro, IcRandom.Random((int)eTmpAttribute.BeiDong_LowerLimit, (int)eTmpAttribute.BeiDong_UpperLimit));

        // The IcAssetBundle component in the children is destroyed once setup is done.
        IcAssetBundle ab = m_gameObject.GetComponentInChildren<IcAssetBundle>();
        CUtil.Destroy(ab);

        SetPositionY(0);
    }

    /// <summary>
    /// 解析trapInterval值
    /// </summary>
    public bool ParseInterval(List<float> param, string text)
    {
        // Nothing is parsed unless both param and m_extraData are non-null. param is cleared
        // first, and an empty text returns false with an empty list.
        if ((param != null) && (m_extraData != null))
        {
            param.Clear();

            string data = text;
            if (!String.IsNullOrEmpty(data))
            {
                string[] nums = data.Split(new char[] { ',' });
                if ((nums != null) && (nums.Length > 0))
                {
                    float val;
                    for (int i = 0; i < nums.Length; i++)
                    {
                        // Each piece is parsed with the current culture's number format. The first
                        // failure returns false and keeps the values added before it.
                        if (Single.TryParse(nums[i], out val))
                        {
                            param.Add(val);
                        }
                        else
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
        }

        return false;
    }


    // ------------------------------------------------------------------------
    // 因为机关拥有预设的移动路线，所以这里不采用父类的统一移动方式
    public override void Update()
    {
        // While the object does not exist yet, the role is created once the map has loaded, and
        // the rest of the frame is skipped.
        if (null == m_gameObject && false == IsLoaded() && m_bEnable)
        {
            if (GetMap() != null && GetMap().IsLoaded())
            {
                CreateRole();
            }
            return;
        }

        if (IsLoaded() && m_bEnable)
        {
            UpdateRoleState();

            UpdateRoleTaskIndictor();
            UpdateHud();

            if (m_pStateMachine != null)
            {             
                m_pStateMachine.Update();
            }

            // Trap AI runs every frame after the state machine update, but only while the trap is
            // loaded and enabled.
            LoopTrapAI();
        }
    }

    private void LoopTrapAI()
    {
        LoopTrapSight();
    }

    private void LoopTrapSight()
    {
        // 在帧驱动方法执行中，达到一定时间间隔才触发循环
        if (!IsGoalArbitrationReady())
        {
            return;
        }

        // Only sight-range traps are checked here. The trap activates on the first attackable role
        // inside its view and deactivates when no role qualifies.
        if (GetTrapActivateType() == eTrapActivateType.sightRange)
        {
            bool found = false;
            List<IcRole> watched = CGameWorld.GetRoleManager().GetSceneRole(true);
            if (null != watched && watched.Count > 0)
            {
                for (int j = 0; j < watched.Count; j++)
                {
                    IcRole role = watched[j];
                    if (TryActiveTrapBySightRange(role))
                    {
                        found = true;
                        break;
                    }
                }
            }

            if (found)
            {
                ActivateTrap();
            }
            else
            {
                DeactivateTrap();
            }
        }
    }

    /// <summary>
    /// 手动激活机关
    /// </summary>
    public void ActivateTrap()
    {
        if (m_bActivated)
        {
            return;
        }

        m_bActivated = true;
        StartTimerSequence();
    }

    public void StartTimerSequence()
    {
        // Any running sequence is stopped first, so two timer coroutines never run at the same
        // time.
        if (m_timerHandler != null)
        {
            m_timerHandler.Stop();
        }

        // If SetTimerSequence has never been called, m_intervals is null and no timer starts.
        if (m_intervals != null)
        {
            m_timerHandler = new IcCoroutine(LoopTimerSequence(m_intervals), true);
        }
    }

    /// <summary>
    /// 手动关闭机关
    /// </summary>
    public void DeactivateTrap()
    {
        if (!m_bActivated)
        {
            return;
        }

        m_bActivated = false;
        if (m_timerHandler != null)
        {
            m_timerHandler.Stop();
            m_timerHandler = null;
        }
    }

    /// <summary>
    /// 设置定时器内容
    /// </summary>
    /// <param name="intervals"></param>
    public void SetTimerSequence(List<float> intervals)
    {
        if ((intervals != null) && (intervals.Count > 0))
        {
            // The caller's list is stored by reference, not copied, so later changes to it affect
            // the running sequence.
            m_intervals = intervals;
        }
        else
        {
            m_intervals = s_trapIntervals;
        }
    }

    private IEnumerator LoopTimerSequence(List<float> intervals)
    {
        if ((intervals != null) && (intervals.Count > 0))
        {
            int idx = 0;

            // animationSpan is the sum of the two GetTimeSpan results and is added to every wait
            // after the first.
            float animationSpan = GetTimeSpan(eAnimatorState.atk0);
            float animationSpan1 = GetTimeSpan(eAnimatorState.atk0, eAnimatorState.await);
            animationSpan += animationSpan1;

            // 第一次执行前置等待
            if (intervals[idx] > 0)
            {
                // Entry 0 acts as the initial delay and is reused later in the cycle. Example:
                // with [2,3,4] and a span of 1, the trap waits 2, then 3+1, then 4+1, then 2+1,
                // and so on, attacking after each of the later waits.
                yield return new WaitForSeconds(intervals[idx]);
            }

            while (true)
            {
                idx++;
                if (idx >= intervals.Count)
                {
                    idx = 0;
                }

                yield return new WaitForSeconds(intervals[idx] + animationSpan);

                // If atk0 cannot be entered yet, the attempt is repeated every frame. The next
                // wait starts only after a successful attack.
                while (!ChangeToAtk(animationSpan))
                {
                    yield return null;
                }
            }
        }
    }

    // 尝试使用一次机关
    private bool ChangeToAtk(float duration)
    {
        // Only a TryChangeState result of 1 lets the attack go ahead. Any state effect is then
        // spawned at the missile node and lasts for the animation span.
        int ret = TryChangeState(eAnimatorState.atk0);
        if (ret == 1)
        {
            float realDuration = duration;
            ChangeState(eAnimatorState.atk0);
            if (GetStateEffectId() != 0)
            {
                CGameWorld.GetEffectManager().AddEffectPosition(GetStateEffectId(), GetNodePosition(eActorNode.missile), realDuration, GetRotation());
            }
            return true;
        }

        return false;
    }

    public override CBaseSkill SelectSkillByAI()
    {
        if (m_oUseSkill.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so every skill in m_oUseSkill
            // can be picked with equal chance. The host is set to this trap before returning.
            int randVal = UnityEngine.Random.Range(0, m_oUseSkill.Count);

            CBaseSkill tmpSkill = m_oUseSkill[randVal];
            tmpSkill.SetHost(this);

            return tmpSkill;
        }

        return null;
    }

    /// <summary>
    /// 机关攻击处理
    /// </summary>
    public override void Hit(int hitIndex)
    {
        bool hitFound = false;

        // Each attackable role in the trigger list gets its own randomly chosen skill. If at least
        // one role was hit, the reaction skill is used on the trap itself once.
        List<IcRole> hitRoles = GetHitRolesByTrigger();
        foreach (IcRole role in hitRoles)
        {
            if (TryAttack(role))
            {
                CBaseSkill s = SelectSkillByAI();
                UseSkillImmediate(s, role, 0);
                hitFound = true;

                // 展示机关攻击数的评分
                if (ERoleType.EROLE_PLAYER == role.GetPlayerType())
                {
                    CGameWorld.GetMap().DoStarEvent(eStarEventType.EventJiGuanDamage, 0, 0);
                }
            }
        }

        if (hitFound)
        {
            UseSkillImmediate(m_pReactSkill, this, 0);
        }
    }

    /// <summary>
    /// 获得机关的命中列表
    /// </summary>
    private List<IcRole> GetHitRolesByTrigger()
    {
        // 去除已经死亡的或者已经移除的
        m_tmpTobeRemove.Clear();
        // Dead or no-longer-existing roles are pruned in two passes, because removing inside
        // foreach would throw. The live list is returned, not a copy.
        foreach (IcRole role in m_triggerRoles)
        {
            if (role != null)
            {
                if (!role.IsAlive() || !role.IsExist())
                {
                    m_tmpTobeRemove.Add(role);
                }
            }
        }

        foreach (IcRole role in m_tmpTobeRemove)
        {
            m_triggerRoles.Remove(role);
        }

        return m_triggerRoles;
    }
    
    /// <summary>
    /// 来源于角色的进入事件
    /// </summary>
    public void OnTriggerEnter(IcRole role)
    {
        if (role == null)
            return;

        // Duplicates are ignored, so a role is hit at most once per Hit call.
        if (m_triggerRoles.Contains(role))
            return;

        m_triggerRoles.Add(role);
    }
    
    /// <summary>
    /// 来源于角色的离开事件
    /// </summary>
    public void OnTriggerExit(IcRole role)
    {
        if (role == null)
            return;

        // Removing a role that is not in the list has no effect.
        m_triggerRoles.Remove(role);
    }

    private bool TryActiveTrapBySightRange(IcRole role)
    {
        if (!TryAttack(role))
        {
            return false;
        }

        // The view test uses the role's position and bounding radius, so a large role can count as
        // inside while its centre is outside the view.
        if (!IsInsideSightFOVRange(role.GetPosition(), role.GetBRadius()))
        {
            return false;
        }

        return true;
    }

    private bool TryAttack(IcRole role)
    {
        // Only null, this trap itself, roles that are dead or no longer exist, and NPCs are
        // rejected; every other role can be attacked.
        if (role == null || role == this)
            return false;

        if (!role.IsExist() || !role.IsAlive())
        {
            return false;
        }

        if (role.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            return false;
        }
        
        return true;
    }

    private void InitColliders()
    {
        if (m_gameObject != null)
        {
            // 已经打包的机关模型没有携带刚体和collider的
            Rigidbody rigidbody = m_gameObject.GetComponentInChildren<Rigidbody>();
            // An existing rigidbody in the children is reused; otherwise one is added to the root.
            // It is non-kinematic and gravity-free with all constraints frozen, so it stays in
            // place while physics still tracks it.
            if (null == rigidbody)
            {
                rigidbody = m_gameObject.AddComponent<Rigidbody>();
            }
            rigidbody.isKinematic = false;
            rigidbody.useGravity = false;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            m_scripts = m_gameObject.GetComponentsInChildren<IcCollider>();
            if (m_scripts == null)
                return;

            // Each IcCollider is given this trap as its owner and adjusts its own layer.
            foreach (IcCollider script in m_scripts)
            {
                if (script != null)
                {
                    script.SetOwner(this);
                    script.AdjustLayer();
                }
            }
        }
    }

    /// <summary>
    /// Overridden to do nothing for traps.
    /// </summary>
    public override void ClearDynamicBlock()
    {
    }
}
