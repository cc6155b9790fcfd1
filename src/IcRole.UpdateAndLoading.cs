#define ProfileGame

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class IcRole : CBaseCreature
{
    public virtual void Update()
    {
#if ProfileGame
        IcProfiler.StartProfile("RecoverHp");
#endif

        RecoverHp();

#if ProfileGame
        IcProfiler.EndProfile("RecoverHp");
#endif

        if (m_gameObject == null && IsLoaded() == false && m_bEnable == true)
        {
            //只有没加载东西才加载
            if (CGameWorld.GetApp().CurrentGameStatus == EGameStatusType.EGameStatusSelectRole ||
                (GetMap() != null && GetMap().IsLoaded()))
            {
#if ProfileGame
                IcProfiler.StartProfile("CreateRole");
#endif
                CreateRole();

#if ProfileGame
                IcProfiler.EndProfile("CreateRole");
#endif
            }

            return;
        }

        if (IsLoaded() && m_bEnable)
        {
            //跳台前摇被打断cd
            m_beatenCD -= Time.deltaTime;
            if (m_beatenCD < 0.0f)
            {
                m_beatenCD = 0.0f;
            }

            m_fallCD -= Time.deltaTime;
            if (m_fallCD < 0.0f)
                m_fallCD = 0.0f;

            if (false == m_bDelete && m_endseeForceDeleteTime < Time.time)
            {
#if ProfileGame
                IcProfiler.StartProfile("Delete");
#endif

                Delete();

#if ProfileGame
                IcProfiler.EndProfile("Delete");
#endif

                return;
            }

            if (false == m_bAlreadyDead && m_hitStateDeadForceDeleteTime < Time.time)
            {
                Dead(true); // 死亡时，就自动启动删除之
            }

#if ProfileGame
            IcProfiler.StartProfile("UpdateAstarData");
#endif

            UpdateAstarData();

#if ProfileGame
            IcProfiler.EndProfile("UpdateAstarData");

            IcProfiler.StartProfile("UpdateRoleState");
#endif

            UpdateRoleState();

#if ProfileGame
            IcProfiler.EndProfile("UpdateRoleState");

            IcProfiler.StartProfile("UpdatePosition");
#endif

            UpdatePosition();

#if ProfileGame
            IcProfiler.EndProfile("UpdatePosition");

            IcProfiler.StartProfile("LoopServerWalk");
#endif

            LoopServerWalk();

#if ProfileGame
            IcProfiler.EndProfile("LoopServerWalk");

            IcProfiler.StartProfile("UpdateRoleLogic");
#endif

            if (isHided == false)
            {
                UpdateRoleLogic();
            }

#if ProfileGame
            IcProfiler.EndProfile("UpdateRoleLogic");

            IcProfiler.StartProfile("UpdateAsFightRole");
#endif

            UpdateAsFightRole();

#if ProfileGame
            IcProfiler.EndProfile("UpdateAsFightRole");
#endif

            bool lastShowTitle = GetRoleInfo().GetRoleShowData().bShowTitle;

#if ProfileGame
            IcProfiler.StartProfile("UpdateRoleTaskIndictor");
#endif

            UpdateRoleTaskIndictor();

#if ProfileGame
            IcProfiler.EndProfile("UpdateRoleTaskIndictor");

            IcProfiler.StartProfile("UpdateHud");
#endif

            UpdateHud();

#if ProfileGame
            IcProfiler.EndProfile("UpdateHud");
#endif

            bool normalMap = CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsMainCityMap();
            if (normalMap)
            {
                if (m_pSensoryMem != null && m_pVisionUpdateRegulator != null && m_pVisionUpdateRegulator.IsReady())
                {
#if ProfileGame
                    IcProfiler.StartProfile("m_pSensoryMem.Update");
#endif
                    m_pSensoryMem.Update();

#if ProfileGame
                    IcProfiler.EndProfile("m_pSensoryMem.Update");
#endif
                }


#if ProfileGame
                IcProfiler.StartProfile("m_damageCounter.Update");
#endif

                if (m_damageCounter != null)
                {
                    m_damageCounter.Update();
                }

#if ProfileGame
                IcProfiler.EndProfile("m_damageCounter.Update");

                IcProfiler.StartProfile("m_pSkillpack.Update");
#endif

                if (m_pSkillpack != null)
                {
                    m_pSkillpack.Update();
                }

#if ProfileGame
                IcProfiler.EndProfile("m_pSkillpack.Update");
#endif

                if (this == CGameWorld.FightRole())
                {
                    IcFightUIMessage fightMessage = IcCommonUIManager.Instance.FightUIMessageManage;
                    if (fightMessage != null)
                    {
                        if (IsAlive() && GetHpRate() < 10)
                        {
                            fightMessage.BlinkAlarm(false);
                        }
                        else
                        {
                            fightMessage.isBlink = false;
                        }
                    }
                }
            }

#if ProfileGame
            IcProfiler.StartProfile("m_pStateMachine.Update");
#endif

            if (m_pStateMachine != null)
            {
                m_pStateMachine.Update();
            }

#if ProfileGame
            IcProfiler.EndProfile("m_pStateMachine.Update");

            IcProfiler.StartProfile("m_fight.Update");
#endif

            if (m_fight != null)
            {
                m_fight.Update();
            }

#if ProfileGame
            IcProfiler.EndProfile("m_fight.Update");
#endif
        }
    }

    void RecoverHp()
    {
        if (false == CGameWorld.IsGameOnline() ||
            (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
        {
            if (m_recoverHpRegulator.IsReady())
            {
                if (GetPlayerType() > ERoleType.EROLE_PLAYER ||
                    (CGameWorld.MainRole().IsFightServant(this)))
                {
                    if (IsAlive())
                    {
                        int iRecoverHp = GetValidAttr((int)IPD.HP_AUTO_RECOVER);
                        if (iRecoverHp > 0)
                        {
                            AddHp(iRecoverHp);
                        }
                    }
                }
            }

            if (IsAlive())
            {
                int addHpRate = GetAttr((int)IPD.HP_RATE_ADD);
                if (addHpRate > 0)
                {
                    int hpRate = GetHpRate() * 10;
                    int tmpHpRate = GetTmpAttr((int)IPD.HP_RATE_ADD);

                    CBaseSkill skill = FindSkill(1502);
                    if (skill != null)
                    {
                        int lowHpEffId = skill.GetAttr((int)ESkillAttrIndex.SKILL_ATTR_EFFECT_16);
                        if (lowHpEffId > 0)
                        {
                            if (hpRate <= tmpHpRate)
                            {
                                long effDetailId = CGameWorld.GetEffectManager().AddEffectFollow(lowHpEffId,
                                    GetNode(eActorNode.blood), this, 0, true, true);

                                CGameWorld.GetEffectManager().SetEffectScale(effDetailId, m_origiModelScale);
                            }
                            else
                            {
                                RemoveEffectByTypeId(lowHpEffId);
                            }
                        }
                    }
                }
            }
        }
    }

    protected void UpdateRoleTaskIndictor()
    {
        if (m_PlayerType == ERoleType.EROLE_NPC)
        {
            CGameWorld.GetUIManager().GetNpcTaskManage().ShowFlag(this);
        }
    }

    protected void UpdateRoleState()
    {
        if (m_StateAttrShow != m_StateAttr)
        {
            long bits = ~m_StateAttrShow;
            long add = m_StateAttr & bits;             // 新增位
            if (CUtil.IsBitSet(add, (long)1 << 7))
            {
                if (this == CGameWorld.FightRole())
                {
                    if (m_roleEffect != null)
                    {
                        m_roleEffect.SetAlpha(0.3f, 1, true);     // 隐身，是不需要Hide物体身体的
                    }
                }
                else
                {
                    if (m_roleEffect != null)
                    {
                        m_roleEffect.SetAlpha(0, 1, true);     // 隐身，是不需要Hide物体身体的
                    }
                    HideAllEffect(true);
                }
            }
            else if (CUtil.IsBitSet(add, (long)1 << 5))
            {
                StopAnimation();
            }

            bits = ~m_StateAttr;
            long remove = m_StateAttrShow & bits;     // 移除位
            if (CUtil.IsBitSet(remove, (long)1 << 7))
            {
                if (m_roleEffect != null)
                {
                    m_roleEffect.Restore(false);      // 结束隐身
                }

                HideAllEffect(false);
            }
            else if (CUtil.IsBitSet(remove, (long)1 << 5))
            {
                ResumeAnimation();
            }

            m_StateAttrShow = m_StateAttr;
        }

        if (m_modelScale != m_modelScaleShow)
        {
            ChangeModelScale(m_modelScale * m_origiModelScale);
            m_modelScaleShow = m_modelScale;
        }
    }

    public void ShowHud(bool show)
    {
        if (m_hud != null)
        {
            m_hud.ShowHud(show);
        }
    }

    public void AdjustHudHeight(bool bAdjust)
    {
        if (m_hud != null)
        {
            m_hud.AdjustHudHeight(bAdjust);
        }
    }

    public void ShowShadow(bool show)
    {
        if (m_shadow != null)
        {
            m_shadow.gameObject.SetActive(show);
        }
        else if (show)
        {
            AddEasyShadow();
        }
    }


    public void OnRoleAppear(object appearEnd)
    {
        if (appearEnd is bool)
        {
            bool show = (bool)appearEnd;

            ShowHud(show);
            useGravity = show;
            ShowShadow(show);
        }
    }

    public bool IsLoaded()
    {
        return m_bRoleLoaded;
    }

    protected virtual void EntityLoaded(Object asset)
    {
        //这个接口多次调用,这个变量只表示有到这个点过
        m_bRoleLoaded = true;

        if (asset == null)
        {
            return;
        }

        if (m_gameObject == null)
        {
            return;
        }

        GameObject entity = Object.Instantiate(asset) as GameObject;
        if (entity == null)	// 资源有问题
        {
            return;
        }

        // 把资源变成角色物体的子物体
        CUtil.AddChild(m_gameObject.transform, entity.transform, true);

        CUtil.SetLayerRecursively(m_gameObject, CUtil.PlayerLayer_0_31);

        IcEntity icEntity = m_gameObject.AddComponent<IcEntity>();
        icEntity.SetOwner(this);

        m_joystickState = -1;

        // 视觉系统每秒钟处理n次.计算每次脚本代理的感知能力
        m_pVisionUpdateRegulator = new IcRegulator(1);

        m_pGoalArbitrationRegulator = new IcRegulator(1);

        int skillInterval = GetAccumulationSkillInterval();
        if (skillInterval > 0)
        {
            m_skillScriptRegulator = new IcRegulator(skillInterval);
        }

        // 创建该角色的感知系统
        m_pSensoryMem = new IcRole_SensoryMemory(this, GetValidAttr(41));

        m_pTargSys = new IcRole_TargetingSystem(this);

        m_fight = new IcRoleFight();
        m_fight.SetOwner(this);

        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            m_skinnedMeshRenderer = m_gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if (m_skinnedMeshRenderer != null)
            {
                m_skinnedMeshRenderer.receiveShadows = false; // 无接受阴影
                m_initialSize = m_skinnedMeshRenderer.bounds.size;	// 用渲染器体积, 怪物会被煎饼效果影响导致网格体积大小一直在变化
            }

            m_origiModelScale = GetRoleShowData().modelScale;
            m_cachedTrans.localScale = Vector3.one * m_origiModelScale;
            moveTransform.rotation = m_initRotation;

            AdjustPosition();
        }

        ShiftCharacterControllerOrCollider();

        if (m_skinnedMeshRenderer != null)
        {
            var ire = m_skinnedMeshRenderer.gameObject.AddComponent<IcRoleVisibleReceiver>();
            if (ire != null)
            {
                ire.onVisible = OnVisible;
            }
        }

        InitActorNode();

        InitStateMachine();

        InitAnimator();


        if (DoseRoleTypeCanMove() == true)
        {
            m_roleAction = m_gameObject.AddComponent<IcRoleAction>();
            m_roleAction.owner = this;

            IcMoveController ctrl = m_gameObject.AddComponent<IcMoveController>();
            if (ctrl != null)
            {
                ctrl.SetOwner(this);
            }

            if (CGameWorld.GetApp().IsUseNavMesh())
            {
                InitNavmeshAgent();
            }
            else
            {
                InitMoveController();
            }
        }
        
        if (this == CGameWorld.FightRole())
        {
            CGameWorld.GetCameraManager().AdjustCamera();
            CGameWorld.GetMap().CompleteCameraAdjust = true;

            // 每隔0.5秒取一次，以确认位置是否在变化（来自服务器的控制）
            m_serverWalkRegulator = new IcRegulator(0.5f, false);
        }

        if (GetMap() != null)
        {
            m_pathFinder = GetMap().GetGridGraph();
        }

        InitHud();

        InitEquipment();

        m_roleEffect = m_gameObject.AddComponent<IcRoleEffect>();
        m_roleEffect.owner = this;

        if (this == CGameWorld.FightRole())
        {
            InitLight();

            // For Continue
            IcNavigationSystem.Continue();
            IcCommonUIManager.Instance.GoToNpcFromDungeon();
        }

        Appear();

        InitNPCPathAndTriggerCommand();

        CheckAfterEntityLoaded();

        SetRoleShowToDefault();

        SetRoleShowToEquip(false);

        CUtil.Destroy(m_gameObject.GetComponentInChildren<IcAssetBundle>());

        EnterMap();

        if (OnRoleLoaded != null)
        {
            OnRoleLoaded(this);
            ClearOnRoleLoadedEvent();
        }

        if (GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            int vipLv = (this == CGameWorld.FightRole())?CGameWorld.MainRole().GetVipLv() : GetVipLv();
            if (vipLv > 0)
            {
                SetVipEffect(vipLv);
            }

            UpdateTitle();
        }
    }

    private void ClearOnRoleLoadedEvent()
    {
        OnRoleLoaded = null;
    }

    protected virtual void CheckAfterEntityLoaded()
    {

    }

    public bool useGravity
    {
        get 
        {
            if (CGameWorld.GetApp().IsUseNavMesh())
            {
                return false;
            }

            if (moveController != null && moveController.aiPath != null && moveController.aiPath.controller != null)
            {
                return moveController.aiPath.controller.gravity;
            }

            return false;
        }
        set
        {
            if (!CGameWorld.GetApp().IsUseNavMesh() && moveController != null && moveController.aiPath != null && moveController.aiPath.controller != null)
            {
                moveController.aiPath.controller.gravity = value;
            }
        }
    }

    protected void Appear()
    {
        // 自身采用出生出战表现
        if (this == CGameWorld.FightRole())
        {
            if (CGameWorld.GetGameHandler().m_bSwitchHeroByUI || CGameWorld.GetGameHandler().m_bSwitchHeroByDead)
            {
                CBaseMap curMap = CGameWorld.GetMap();
                if (curMap != null && curMap.GetMapType() == eMapType.MAP_TYPE_CITY) // 之前是在主城主动切换英雄:手工更换主角
                {
                    AddEasyShadow();
                    return;
                }
                else
                {
                    CGameWorld.GetGameHandler().m_bSwitchHeroByUI = false;
                    CGameWorld.GetGameHandler().m_bSwitchHeroByDead = false;

                    int rt = TryChangeState(eAnimatorState.appear, true);
                    if (rt == 1)
                    {
                        ChangeState(eAnimatorState.appear);
                    }

                    OnRoleAppear(false);  // 出场前，先显隐藏掉

                    Vector3 objectPos = GetPosition();
                    Vector3 destination = objectPos + new Vector3(0, 10, 0);
                    m_roleAction.Translate(destination, objectPos, 0.2f, OnRoleAppear, true);

                    CGameWorld.GetEffectManager().AddEffectPosition(8, GetPosition(), 0, GetRotation());// 出场效果
                    return;
                }
            }
        }

        if (IsControllSkillImm() && (int)GetMoveModel() == (int)eMoveModel.MOVE_MODEL_RUN)
        {
        	CGameWorld.GetEffectManager().AddEffectFollow(100, GetNode(eActorNode.center), this, 0, false, true);	// 仙灵诀中的魂珠的实体效果（如果不主动出来，我就一直没出来了）
        }

        // 对于自身之外的角色，即其他队友，就只是以出生特效的方式而出场了
        AddEasyShadow();
        if (GetBornType() == (int)eBloodBorn.BLOOD_BORN_DOWN)
        {
            // 出场前，先显隐藏掉
            OnRoleAppear(false);

            // 从下方缓慢移动到出生位置
            Vector3 objectPos = GetPosition();
            Vector3 destination = objectPos - new Vector3(0, 2, 0);
            m_roleAction.Translate(destination, objectPos, 1, OnRoleAppear, true);
            m_roleAction.StopAnimation(this, Random.Range(0, 1f));
            CGameWorld.GetEffectManager().AddEffectPosition(2001, GetPosition(), 0, GetRotation());
        }
        else if (GetBornType() == (int)eBloodBorn.BLOOD_BORN_SIDE)
        {
            // 从侧面飞入
            m_roleEffect.Fade(0.0f, 1.0f, 0.5f, false);
        }
        else if (GetBornType() == (int)eBloodBorn.BLOOD_BORN_CLIMB)
        {
            float speed = GetClimbSpeed();
            if (speed < float.Epsilon)
            {
                IcLog.LogError(string.Format("climb speed of monster whose typeid = {0} is invalid ({1})", GetTypeId(), speed));
            }
            else
            {
                int rt = TryChangeState(eAnimatorState.climb, true);
                if (rt == 1)
                {
					if (IsMonster(true))
					{
						Hide(true);
					}

                    ChangeState(eAnimatorState.climb);
                }

                OnRoleAppear(false);

                SetControlledByAI(false);

                Vector3 objectPos = GetPosition();

                IcEntityData data = GetExtraData();
                if (data != null)
                {
                    float climbHeight = data.GetFloat("climbHeight");
                    float timeClimb = climbHeight / speed;
                    Vector3 destination = objectPos + climbHeight * Vector3.up;
                    m_roleAction.Translate(objectPos, destination, timeClimb, OnClimbEnd, null);
                    m_roleEffect.Fade(0.0f, 1.0f, 0.5f, false);
                }
            }

            return;
        }

        if (GetBornType() != (int)eBloodBorn.BLOOD_BORN_NORMAL)
        {
            int rt = TryChangeState(eAnimatorState.appear, false);
            if (rt == 1)
            {
				if (IsMonster(true))
				{
					Hide(true);
				}

                ChangeState(eAnimatorState.appear);
            }
        }
    }

    void OnClimbEnd(object param)
    {
        m_roleAction.StartCoroutine(ClimbEndCoroutine());
    }

    IEnumerator ClimbEndCoroutine()
    {
        if (!HasState(eAnimatorState.climbEnd))
        {
            yield break;
        }

        bool changeState = false;
        while (true)
        {
            if (IsInState(eAnimatorState.climbEnd))
            {
                yield break;
            }

            if (!changeState)
            {
                int rt = TryChangeState(eAnimatorState.climbEnd, true);
                if (rt == 1)
                {
                    ChangeState(eAnimatorState.climbEnd);
                    changeState = true;
                }
            }
            yield return null;
        }
    }

    void UpdatePosition()
    {
        DrawServerPosition();

        // 服务器初始点
        if (m_bDestinationInit && this != CGameWorld.FightRole())
        {
 			m_serverDestinationEnd = CGameWorld.GetSceneManager().GetPosition(m_serverDestinationEndX, m_serverDestinationEndZ, eMapHeightType.raycast);
            
            if (!RunTo(m_serverDestinationEnd, false, true))
            {
                MoveTo(m_serverDestinationEnd, false, true, false);
            }

            m_bDestinationInit = false;
        }
    }

    void UpdateAsFightRole()
    {
        if (this == CGameWorld.FightRole())
        { 
			Vector2 dir2d_ = IcJoystick.instance.direction;
			if (CGameWorld.GetApp().IsDrama() == false && IcStickBinder.Instance != null && IcStickBinder.Instance.GetDirection() != Vector2.zero)
			{
				dir2d_ = IcStickBinder.Instance.GetDirection();
			}
			
            if (dir2d_ == Vector2.zero)
            {
                if (lastStickControl == true)
                {
                    StopMove();
                }

                lastStickControl = false;
                m_notUsingTargetingSystem = false;
                m_joystickDir = Vector3.zero;
            }
            else
            {
                IcNavigationSystem.Stop();

                lastStickControl = true;

				if (cameraTrans == null)
				{
					cameraTrans = CGameWorld.GetCameraManager().mainCamera.transform;
				}

                // for 3D processing
                m_joystickDir = new Vector3(dir2d_.x, 0, dir2d_.y);
                m_joystickDir = cameraTrans.TransformDirection(m_joystickDir);
                m_joystickDir.y = 0;
                m_joystickDir.Normalize();

                RunOrMoveByJoystickState(m_joystickDir);
            }

            IcRole fightAITarget = GetFightAITarget();
            if (fightAITarget != null)
            {
                CGameWorld.MainRole().SetTargetEffect(fightAITarget);
            }
        }
    }

    public bool RunOrMove(Vector3 worldPos)
    {
        Vector3 vMove = worldPos - GetPosition();
        vMove.y = 0;
        vMove.Normalize();

        if (m_joystickState == -1)
        {
            if (CGameWorld.GetGameHandler().m_bAttackButtonPressed)
            {
                if (m_roleAction != null)
                {
                    m_roleAction.RotateTowards(vMove, 0.1f);
                }
            }
            else
            {
                return RunTo(worldPos, true, false);
            }
        }
        else if (m_joystickState == 1)
        {
            if (m_roleAction != null && IsMoveState())
            {
                m_roleAction.RotateTowards(vMove, 0.1f);
            }
        }
        else if (m_joystickState == 2)
        {
            return MoveTo(worldPos, true, false, false);
        }

        return true;
    }

    void RunOrMoveByJoystickState(Vector3 dir3d)
    {
        if (m_joystickState == (int)EPlayerLockState.EPL_UnLock)
        {
            if (CGameWorld.GetGameHandler().m_bAttackButtonPressed)
            {
                if (m_roleAction != null)
                {
                    m_notUsingTargetingSystem = true;
                    m_roleAction.RotateTowards(dir3d, 0.1f);
                }
            }
            else
            {
                ClearFightAI(1);

                Vector3 target = CalcSlideColliderTarget(dir3d);

                RunTo(target, true, true);
            }
        }
        else if (m_joystickState == (int)EPlayerLockState.EPL_LockStand)
        {
            if (m_roleAction != null && IsMoveState())
            {
                m_notUsingTargetingSystem = true;
                m_roleAction.RotateTowards(dir3d, 0.1f);
            }
        }
        else if (m_joystickState == (int)EPlayerLockState.EPL_LockMove)
        {
            Vector3 target = CalcSlideColliderTarget(dir3d);

            MoveTo(target, true, true, false);
        }
    }

    Vector3 CalcSlideColliderTarget(Vector3 dir3d)
    {
        if (m_pathFinder != null)
        {
            return m_pathFinder.CalcSlideColliderTarget(GetPosition(), dir3d, 1.0f);
        }

        return GetPosition() + dir3d * 1.0f;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(GetPosition(), m_joystickDir);
    }

    void UpdateAstarData()
    {
        CBaseMap pMap = GetMap();
        if (pMap != null && moveController != null && moveController.aiPath != null)
        {
            moveController.aiPath.constrainArea = pMap.AstarWalkArea;
        }
    }

    public void UpdateRoleLogic()
    {
        if (IsStateAttr((uint)EStateAttr.ES_HIDE))
        {
            return;
        }

        bool bChange = false;

        // for equipment
        if (m_equipManager != null)
        {
            for (int i = 0; i < 7; i++)
            {
                if (m_showType[i] != m_showTypeOld[i])
                {
                    TEquipNode equip = CGameWorld.GetEquipDataManager().GetEquip(m_showType[i]);

                    //角色身上带的装备才显示,否则就脱下这个部分的装备
                    if (equip != null)
                    {
                        equip.equipPart = i;

                        OnEquip(equip, true, 0, 0, 0);
                    }
                    else
                    {
                        m_equipManager.RemoveEquipment(i);
                    }

                    m_showTypeOld[i] = m_showType[i];
                    bChange = true;
                }
            }

            for (int i = 0; i < 7; i++)
            {
                if (m_showEffectOld[i] != m_showEffect[i])
                {
                    if (m_equipManager.IsEquipLoaded(i))
                    {
                        if (m_showEffectOld[i] > 0)
                        {
                            m_equipManager.RemoveEffect(i, m_showEffectOld[i]);
                        }

                        if (m_showEffect[i] > 0)
                        {
                            m_equipManager.SetEffect(i, m_showEffect[i]);
                        }

                        m_showEffectOldNote[i] = m_showEffectOld[i];
                        m_showEffectOld[i] = m_showEffect[i];
                    }

                    if (m_showEffect[i] == 0)
                    {
                        m_showEffectOldNote[i] = m_showEffectOld[i];
                    }

                    if (m_showEffect[i] == 0)
                    {
                        m_showEffectOld[i] = m_showEffect[i];
                        bChange = true;
                    }
                    else
                    {
                        bChange = false;
                    }
                    
                }
            }
            
            if (bChange)
            {
                IcHeroEquipManage heroEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
                if (heroEquipManage != null && heroEquipManage.m_modelView != null && heroEquipManage.m_modelView.role == this)
                {
                    DestroyShow();
                }
            }
        }
    }

    public bool IsAllEquipmentLoaded()
    {
        bool bLoad = true;

        for (int i = 0; i < 7; i++)
        {
            if (m_showTypeOld[i] != m_showType[i])
            {
                bLoad = false;
                break;
            }
        }

        return bLoad;
    }

    // 给道具
    public bool GivePetItem(CIsObject obj, bool bTry)
    {
        if (m_pEquipment == null) 
        {
            return false;
        }

        if (bTry)
        {
            return m_pEquipment.GivePetItem(obj, true);
        }
        else
        {
            return SendGivePetItem(m_iDataId, obj);
        }
    }

    // 收回道具
    public bool GetPetItem(EEquipPart ipart, bool bTry)
    {
        if (m_pEquipment == null)
        {
           return false;
        }

        if (bTry)
        {
            return null != m_pEquipment.GetPetItem(ipart, true);
        }
        else
        {
            return SendGetPetItem(m_iDataId, ipart);
        }
    }

    // 配貌:不是装备有灵性的属性天赋
    public bool PetAttachItem(CIsObject pObject)
    {
        if (pObject == null || GetEquipBox() == null)
        {
            return false;
        }

        if (m_pHoster != null && m_iHelpIndex>=0)
        {
            m_pHoster.AttachOrDetachServant(false, this);       // 重算摇杆搜寻范围：卸下时
            // auto detach
            GetEquipBox().PetAttachItem(pObject);

            m_pHoster.AttachOrDetachServant(true, this);         // 重算摇杆搜寻范围：穿上时
        }
        else
        {
            GetEquipBox().PetAttachItem(pObject);
        }
       

        return true;
    }

    // 配貌:不是装备有灵性的属性天赋
    public bool PetDetachItem(CIsObject pObject)
    {
        if (pObject == null || GetEquipBox() == null)
        {
            return false;
        }

        if (m_pHoster != null && m_iHelpIndex >= 0)
        {
            m_pHoster.AttachOrDetachServant(false, this);       // 重算摇杆搜寻范围：卸下时

            GetEquipBox().PetDetachItem(pObject);

            m_pHoster.AttachOrDetachServant(true, this);         // 重算摇杆搜寻范围：穿上时
        }
        else
        {
            GetEquipBox().PetDetachItem(pObject);
        }

        return true;
    }

    // 服务器协议:向服务器请求
    bool SendGivePetItem(int iPetId, CIsObject pObj)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1013);		// 命令：Command = 1013
                packet.WriteByte(84);
                packet.WriteInt(iPetId);		// 宠物Id
                packet.WriteInt((int)pObj.m_oId); // 道具大Id
                if (net.Send(packet))
                {
                    CGameWorld.MainRole().GivePetItemNum += 1;
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGiveItem);

                    return true;
                }
            }
        }

        return false;
    }

    // 服务器协议:向服务器请求
    bool SendGetPetItem(int iPetId, EEquipPart iPort)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1013);		// 命令：Command = 1013
                packet.WriteByte(92);
                packet.WriteInt(iPetId);		// 宠物Id
                packet.WriteByte((sbyte)iPort);	//对应的装备孔位置
                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetItem);

                    return true;
                }
            }
        }

        return false;
    }

    /********************************************************************************/
    //选定角色的技能加入列表
    public bool IcRoleSetSkill(CBaseCreature m_selRole)
    {
        if (m_selRole == null)
        {
            return false;
        }

        m_skillIdList.Clear();
        m_unOpenSkills.Clear();

        //技能栏的技能加入未开放的技能栏进行判断
        for (int i = 0; i < 3; i++)
        {
            CBaseSkill pSkill = m_selRole.FindSkill(m_selRole.GetActiveSkill(i));
            if (pSkill != null)
            {
                //等级大于0的已开放技能加入已开放技能列表进行判断
                m_skillIdList.Add(pSkill);
            }
            else
            {
                if (m_selRole.GetActiveSkill(i) != 0)
                {
                    //等级等于0的未开放技能加入未开放技能列表进行判断
                    m_unOpenSkills.Add(m_selRole.GetActiveSkill(i));
                }
            }
        }

        //被动技能
        for (int i = 0; i < 2; i++)
        {
            CBaseSkill pSkill = m_selRole.FindSkill(m_selRole.GetPassiveSkill(i));
            if (pSkill != null)
            {
                //等级大于0的已开放技能加入已开放技能列表进行判断
                m_skillIdList.Add(pSkill);
            }
            else
            {
                pSkill = m_selRole.TryLearnSkill(m_selRole.GetPassiveSkill(i));
                if (pSkill != null)
                {
                    m_unOpenSkills.Add(m_selRole.GetPassiveSkill(i));
                }
                else
                {
                    if (m_selRole.GetPassiveSkill(i) != 0)
                    {
                        m_unOpenSkills.Add(m_selRole.GetPassiveSkill(i));
                    }
                }
            }
        }

        for (int i = 0; i < 5; i++)
        {
            if (m_unOpenSkills.Count <= i)
            {
                m_unOpenSkills.Add(0);
            }
        }

        int nIndex = 0;
        //对玩家来说需要计算是否还可以通过升级技能等级来加技能栏
        bool bAdd = false;
        for (int n = 0; n < 5; n++)
        {
            if (m_skillIdList.Count > n)
            {
                //技能等级提升所需等级
                int lvl = m_skillIdList[n].m_iLevel;
                int nNeedRoleLvl = lvl + 1;
                int nNeedRank = 1 + m_skillIdList[n].m_iLevel / 10;
                // 技能需求：需要升级武者的个数
                int nNeedWuzeRole = lvl * nNeedRoleLvl * m_skillIdList[n].m_pAttrInfo.GetLevelInfo(1, (int)ESkillAttrIndex.SKILL_ATTR_UPGRADE_COST);

                if (!bAdd)
                {
                    int nLvl = m_selRole.GetAttr((int)IPD.LEVEL); 
                    if (nLvl >= nNeedRoleLvl && nNeedWuzeRole <= CGameWorld.MainRole().GetSaveAttr(0)
                        && nNeedRank <= CGameWorld.MainRole().GetSaveAttr(2))
                    {
                        bAdd = true;
                        break;
                    }
                }
            }
            else
            {
                int nReSkillId = m_unOpenSkills[nIndex];
                nIndex = nIndex + 1;
                CBaseSkill reskill = CGameWorld.GetSkillManager().FindSkill(nReSkillId);
                if (reskill != null)
                {
                    //技能等级提升所需等级
                    int lvl = reskill.m_iLevel;
                    int nNeedRoleLvl = lvl + 1;
                    int nNeedRank = 1 + reskill.m_iLevel / 10;
                    // 技能需求：需要升级武者的个数
                    int nNeedWuzeRole = lvl * nNeedRoleLvl * reskill.m_pAttrInfo.GetLevelInfo(1, (int)ESkillAttrIndex.SKILL_ATTR_UPGRADE_COST);
                    if (!bAdd)
                    {
                        int nLvl = m_selRole.GetAttr((int)IPD.LEVEL); 
                        if (nLvl >= nNeedRoleLvl && nNeedWuzeRole <= CGameWorld.MainRole().GetSaveAttr(0) 
                            && nNeedRank <= CGameWorld.MainRole().GetSaveAttr(2))
                        {
                            bAdd = true;
                            break;
                        }
                    }
                }
            }
        }

        return bAdd;
    }

    //角色是否可以升阶
    public bool IsCanAdvance()
    {
        int nRoleRank = GetAttr((int)IPD.RANK);
        int nNum = 0;
        stQualityLvlInfo qualityInfo = CGameWorld.GetRoleManager().GetQualityLvl(nRoleRank);
        if (qualityInfo == null)
        {
            return false;
        }

        // 玩家等级判断
        if (GetAttr((int)IPD.LEVEL) < qualityInfo.m_iOpenLvl)
        {
            return false;
        }

        // 武者幻化等级判断
        if (GetAttr((int)EAttributeIndex.ATTR_CHANGE) < nRoleRank / 10)
        {
            return false;
        }

        bool bItemEnough = false;
        CIsItem pItem = null;

        // 道具条件
        for (int i = 0; i < 2; ++i)
        {
            if (qualityInfo.m_iItemId[i] > 0 && qualityInfo.m_iItemNum[i] > 0)		// 道具条件
            {
                pItem = CGameWorld.GetItemManager().Search(qualityInfo.m_iItemId[i]);

                if (pItem != null)
                {
                    if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS || pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
                    {
                        nNum = CGameWorld.GetDebrisManage().GetDebrisCount(pItem.m_iItemID);
                    }
                    else
                    {
                        nNum = CGameWorld.MainRole().GetBackPack().Count(pItem.m_iItemID);
                    }

                    if (nNum >= qualityInfo.m_iItemNum[i])
                    {
                        bItemEnough = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        return bItemEnough ;
    }
};
