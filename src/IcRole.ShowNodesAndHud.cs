/*
 * Maps equipped items onto per-slot display types and effect levels, wires up movement,
 * navigation, actor nodes and the HUD, drives orbiting VIP effects and sword attacks, and turns a
 * skill hit into its client-side results. Item display flows from ReadShow or SetRoleShowToEquip
 * through SetShowItemType into SetShowType, which writes m_showType and m_showEffect and calls
 * UpdateRoleLogic only when a value changed and updating was requested. HitOfSkill first rolls a
 * camera shake, then branches on the skill's path flag, effect object and class type. Those
 * branches hand skill copies to the effect manager, the skill pack, target buffs, scene skills or
 * newly created pets. Link magic is handed to LinkCoroutine, which applies damage one hop at a
 * time with short waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class IcRole : CBaseCreature
{
    /// <summary>
    /// Checks the first nine entries of the equipment box, skipping empty ones, and returns true at
    /// the first item that passes JudgeStrengthCondition; false when none passes.
    /// </summary>
    public bool IsCanStrength()
    {
        CIsObject[] datalist = GetEquipBox().GetAllItem();
        for (int i = 0; i < 9; ++i)
        {
            CIsObject obj = datalist[i];
            if (obj == null)
                continue;
            if (JudgeStrengthCondition(obj))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Rejects an item already at or above the world's maximum strengthen level, then one whose
    /// single-level cost exceeds the main role's saved gold, then one whose material count in the
    /// main role's pack is short. Gold and materials are read from CGameWorld.MainRole(), not from
    /// this role. Example: level 5 of max 10, cost 2000, gold 1500 gives false.
    /// </summary>
    private bool JudgeStrengthCondition(CIsObject cObj)
    {
        /// 进化条件:满足最大强化等级,继续判断金币,经验,材料
        int attr = cObj.QueryData().GetAttr((int)EItemAttribute.EITEM_ATTR_STRENGTH);
        int maxLvl = CGameWorld.GetStrengthMaxlvl();
        if (attr >= maxLvl)
            return false;

        int itemkind = 0;
        int itemCount = 0;
        // GetStrengthNeed fills itemkind and itemCount through ref; a zero kind or count skips the
        // material check below, and a cost of zero or less skips the gold check.
        int strengthExp = CGameWorld.GetItemManager().GetStrengthNeed(cObj, ref itemkind, ref itemCount, 1);
        if (strengthExp > 0 && strengthExp > CGameWorld.MainRole().GetSaveAttr((int)IcRoleAttr.EROLE_GOLD))
            return false;

        if (itemkind > 0 && itemCount > 0 && CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(itemkind) < itemCount)
            return false;

        return true;
    }

    /// <summary>
    /// Reads seven slots, each as a short show value followed by a signed byte effect index. A
    /// value below 1 falls back to the role's default show table entry, and the slot is left
    /// untouched if that is also not positive. Updates are deferred (bUpdate false), so nothing
    /// here calls UpdateRoleLogic.
    /// </summary>
    public void ReadShow(CG_CmdPacket pPacket)
    {
        int iValue = 0;
        int iEffectIndex = 0;
        for (int i = 0; i < 7; ++i)
        {
            // Both fields are read before any check so every slot is consumed even when it is
            // skipped, keeping later fields aligned in the packet.
            iValue = pPacket.ReadShort();
            iEffectIndex = pPacket.ReadSByte();
            if (iValue < 1)
                iValue = GetRoleShowData().showEquipTable[i];
            if (iValue > 0)
            {
                SetShowType(i, iValue, iEffectIndex, false);
            }
        }
    }

    /// <summary>
    /// Returns whether the slot's show type or effect level changed; an index outside 0..SHOW_MAX-1
    /// returns false and touches neither array.
    /// </summary>
    public bool SetShowType(int iIndex, int iShowType = 0, int iEffectIndex = 0, bool bUpdate = true)
    {
        if (iIndex < 0 || iIndex >= (int)eActor.SHOW_MAX)
            return false;

        bool bShow = false;
        if (m_showType[iIndex] != iShowType)
        {
            bShow = true;
            m_showType[iIndex] = iShowType;
        }

        // An effect index outside EFFECT_NONE..EFFECT_NOTE3 leaves the stored effect level as it
        // was. The lookup uses the freshly stored type, so changing only the type can still change
        // the effect level.
        if (iEffectIndex >= (int)eActorEffectLvl.EFFECT_NONE && iEffectIndex <= (int)eActorEffectLvl.EFFECT_NOTE3)
        {
            int iEffectLvl = CGameWorld.GetEquipDataManager().GetEffect(m_showType[iIndex], iEffectIndex);
            if (m_showEffect[iIndex] != iEffectLvl)
            {
                bShow = true;
                m_showEffect[iIndex] = iEffectLvl;
            }
        }

        // Both the caller's request and an actual change are needed, so repeated identical calls
        // do not rebuild the role.
        if (bUpdate && bShow)
        {
            UpdateRoleLogic();
        }

        return bShow;
    }

    public void SetColor(Color color, float time)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.SetColor(color, time);
        }
    }

    /// <summary>
    /// Values from 1 to ARMS_MAX map to a color through CRoleDefine; zero, negative or larger
    /// values change nothing.
    /// </summary>
    public void SetAttackAttr(int attackAttr, float time)
    {
        if (attackAttr < 1 || attackAttr > (int)eArms.ARMS_MAX)
        {
            return;
        }

        Color c = CRoleDefine.GetAttrColor(attackAttr);
        SetColor(c, time);
    }

    /// <summary>
    /// The slot comes from the item's m_iShowIndex. When bGet is true the slot is reset to the
    /// role's default show type. When it is false, the item's own show type is used if the item has
    /// metier 0, is a ride, one of the listed weapon or armor types, or a wing, or its metier
    /// matches this role's career; otherwise the default stays. The result always goes through
    /// SetShowType with updating on.
    /// </summary>
    public bool SetShowItemType(CIsItem pItem, int iEffectLvl = 0, bool bGet = true)
    {
        if (pItem == null)
            return false;
        int iIndex = (int)pItem.m_iShowIndex;
        if (iIndex < 0 || iIndex >= (int)eActor.SHOW_MAX)
            return false;

        int iShowType = GetRoleShowData().showEquipTable[(int)iIndex];
        if (!bGet)
        {
            if (pItem.m_iMetier == 0 || pItem.m_eType == EIsType.EIS_Ride || pItem.m_eType == EIsType.EIS_ZS_Weapon || pItem.m_eType == EIsType.EIS_SZ_Armor || pItem.m_eType == EIsType.EIS_Wing || (GetAttr((int)IcRoleAttr.EROLE_CAREER) == pItem.m_iMetier))
            {
                iShowType = pItem.m_iShowType;
            }
        }
        return SetShowType(iIndex, iShowType, iEffectLvl, true);
    }

    /// <summary>
    /// Walks nine slots of m_pEquipment.m_PetItem, skips empty ones and those IsCanShowItem
    /// rejects, and applies each with its ming-ke effect level. Each applied slot may trigger its
    /// own UpdateRoleLogic.
    /// </summary>
    public void SetRoleShowToEquip(bool bMainRole = false)
    {
        if (m_pEquipment != null)
        {
            CIsObject obj = null;
            for (int i = 0; i < 9; ++i)
            {
                obj = m_pEquipment.m_PetItem[i];
                if (obj != null)
                {
                    if (!IsCanShowItem(obj.QueryItem(), bMainRole))
                        continue;
                    SetShowItemType(obj.QueryItem(), obj.GetMingKeEffectLvl(), false);
                }
            }
        }
    }

    /// <summary>
    /// Only the "Old" arrays are zeroed; the current m_showType and m_showEffect values are left as
    /// they are.
    /// </summary>
    public void SetRoleShowToDefault()
    {
        for (int i = 0; i < (int)eActor.SHOW_MAX; ++i)
        {
            m_showTypeOld[i] = 0;
            m_showEffectOld[i] = 0;
            m_showEffectOldNote[i] = 0;
        }
    }

    /// <summary>
    /// Each call creates a fresh manager that replaces any previous one, and it is initialized with
    /// m_actor as it stands at that moment.
    /// </summary>
    public void InitEquipment()
    {
        m_equipManager = new IcEquipManager();
        m_equipManager.SetOwner(this);
        m_equipManager.Initialize(m_actor);
    }

    /// <summary>
    /// Expects an IcMoveController already on the game object. OnTargetReached is added with +=, so
    /// each call subscribes once more. Unless the born type is 3, the role is moved at once to its
    /// position offset by s_dropProtect. A new IcSimpleController is added and linked both ways
    /// with the path and this role.
    /// </summary>
    private void InitMoveController()
    {
        if (m_gameObject == null)
        {
            return;
        }
        moveController = m_gameObject.GetComponent<IcMoveController>();
        moveController.SetOwner(this);
        moveController.aiPath.SetOwner(this);
        moveController.aiPath.reachCallback += OnTargetReached;
        if (GetBornType() != 3)
        {
            moveController.MoveTo(moveTransform.position - s_dropProtect, true, false);
        }

        IcSimpleController controller = m_gameObject.AddComponent<IcSimpleController>();
        moveController.aiPath.controller = controller;
        controller.owner = this;
    }

    /// <summary>
    /// Every role gets a navmesh agent; monsters additionally get a NavMeshObstacle.
    /// </summary>
    private void InitNavmeshAgent()
    {
        if (m_gameObject == null)
        {
            return;
        }
        navmeshAgent = m_gameObject.AddComponent<IcNavmeshAgent>();
        navmeshAgent.owner = this;

        if (IsMonster())
        {
            navmeshObstacle = m_gameObject.AddComponent<NavMeshObstacle>();
        }
    }

    /// <summary>
    /// Without a move controller or path, the requested position is returned as given.
    /// </summary>
    public Vector3 CalcPositionReachable(Vector3 worldPos)
    {
        Vector3 reachablePos = worldPos;
        if (moveController != null && moveController.aiPath != null)
        {
            moveController.aiPath.CalcPositionReachable(worldPos, out reachablePos);
        }
        return reachablePos;
    }

    /// <summary>
    /// Without a move controller or path, every position counts as unreachable.
    /// </summary>
    public bool IsPositionReachable(Vector3 worldPos)
    {
        if (moveController != null && moveController.aiPath != null)
        {
            return moveController.aiPath.IsPositionReachable(worldPos);
        }
        return false;
    }

    public bool IsPositionNonBlock(Vector3 worldPos)
    {
        return true;
    }

    /// <summary>
    /// Converts both world positions to server grid coordinates through the scene manager before
    /// the path finder test; returns false when there is no path finder.
    /// </summary>
    public bool LineOfSightTestFotSensory(Vector3 src, Vector3 dest)
    {
        if (m_pathFinder != null)
        {
            int mapX;
            int mapZ;
            CGameWorld.GetSceneManager().GetServerPosition(src, out mapX, out mapZ);
            int targetMapX;
            int targetZ;
            CGameWorld.GetSceneManager().GetServerPosition(dest, out targetMapX, out targetZ);
            return m_pathFinder.LineOfSightTestFotSensory(mapX, mapZ, targetMapX, targetZ);
        }

        return false;
    }

    /// <summary>
    /// Finds a CharacterController on the object or its children, adds a new one to the root and
    /// copies slope limit, step offset, center, radius and height into it, then destroys the found
    /// one. m_fBRadius is the copied radius times m_origiModelScale, e.g. radius 0.5 at scale 2
    /// gives 1.0.
    /// </summary>
    private void ShiftCharacterControllerOrCollider()
    {
        if (m_gameObject == null)
        {
            return;
        }
        CharacterController cc = m_gameObject.GetComponentInChildren<CharacterController>();
        if (cc != null)
        {
            m_characterController = m_gameObject.AddComponent<CharacterController>();
            if (m_characterController == null)
            {
                return;
            }
            m_characterController.slopeLimit = cc.slopeLimit;
            m_characterController.stepOffset = cc.stepOffset;
            m_characterController.center = cc.center;
            m_characterController.radius = cc.radius;
            m_characterController.height = cc.height;

            // The radius goes to the simple controller that InitMoveController attached to the
            // path, keeping path avoidance in step with the collider size.
            if (GetMoveModel() != EMoveModel.EMoveModel_Unable && moveController != null)
            {
                moveController.aiPath.controller.radius = cc.radius;
            }

            m_fBRadius = cc.radius * m_origiModelScale;

            CUtil.Destroy(cc);
        }
    }

    /// <summary>
    /// Reuses an IcActor already on the object or adds one, then binds its nodes.
    /// </summary>
    protected void InitActorNode()
    {
        if (m_gameObject == null)
        {
            return;
        }
        m_actor = m_gameObject.GetComponent<IcActor>();
        if (!m_actor)
        {
            m_actor = m_gameObject.AddComponent<IcActor>() as IcActor;
        }
        UpdateActorNode();
    }

    /// <summary>
    /// A failed node binding is only logged; the actor stays in place and later node lookups use
    /// whatever the binding left.
    /// </summary>
    public void UpdateActorNode()
    {
        if (m_actor == null)
        {
            return;
        }
        if (!m_actor.UpdateNode(m_gameObject))
        {
            IcLog.LogWarning(string.Format("RoleActor UpdateActorNode failed."));
        }
    }

    /// <summary>
    /// Same as UpdateActorNode but rebinds only the missile node.
    /// </summary>
    public void UpdateWeaponNode()
    {
        if (m_actor == null)
        {
            return;
        }
        if (!m_actor.UpdateNode(m_gameObject, eActorNode.missile))
        {
            IcLog.LogWarning(string.Format("RoleActor UpdateWeaponNode failed."));
        }
    }

    /// <summary>
    /// World-space height: lossy Y scale times the initial Y size, e.g. 1.5 × 2 gives 3; zero when
    /// the transform is not cached.
    /// </summary>
    public float GetRoleHeight()
    {
        return m_cachedTrans != null ? m_cachedTrans.lossyScale.y * m_initialSize.y : 0.0f;
    }

    protected void InitHud()
    {
        m_hud = new IcRoleHud(this);
        m_hud.InitHud();
    }

    /// <summary>
    /// The HUD refresh is skipped while the role has no animator or is not visible.
    /// </summary>
    protected void UpdateHud()
    {
        if (m_hud != null && m_animator != null && isVisible == true)
        {
            m_hud.UpdateHud();
        }    
    }

    public void UpdateTitle()
    {
        if (m_hud != null)
        {
            m_hud.UpdateTitle();
        }
    }

    public void UpdateHpColor()
    {
        if (m_hud != null)
        {
            m_hud.UpdateHpColor();
        }
    }

    /// <summary>
    /// Returns null when no HUD exists.
    /// </summary>
    public string GetLastName()
    {
        if (m_hud != null)
        {
            return m_hud.LastName;
        }
        return null;
    }

    /// <summary>
    /// A level outside 1..VIP_LVL_MAX, or one with no VIP data, returns without clearing the
    /// current effects. Otherwise the old effects are cleared and effectCount follow effects are
    /// attached to the blood node with an unlimited lifetime, each turned evenly around the
    /// vertical axis. Example: three effects give a step of 120, so rotations 0, 120 and 240
    /// degrees.
    /// </summary>
    public void SetVipEffect(int vipLvl)
    {
        if (vipLvl < 1 || vipLvl > (int)EPlayerInfoAttribute.EPLAYER_ATTR_VIP_LVL_MAX)
        {
            return;
        }

        stVipLevel lvlData = CGameWorld.GetItemManager().GetVipPower(vipLvl);
        if (lvlData == null)
        {
            return;
        }

        if (m_vipEffects == null)
        {
            m_vipEffects = new List<long>(7);
        }

        ClearVipEffect();

        int effectCount = lvlData.m_iEffectCount;
        Color c = lvlData.m_effectColor;
        for (int i = 0; i < effectCount; ++i)
        {
            // Only positive ids are kept in m_vipEffects.
            long effectId = CGameWorld.GetEffectManager().AddEffectFollow(49, GetNode(eActorNode.blood), this, float.MaxValue, false, false);
            if (effectId > 0)
            {
                m_vipEffects.Add(effectId);
            }
        }

        if (effectCount > 0)
        {
            float step = 360.0f / effectCount;
            for (int i = 0; i < effectCount; ++i)
            {
                IcEffectFollow follow = CGameWorld.GetEffectManager().GetEffect(m_vipEffects[i]) as IcEffectFollow;
                if (follow != null)
                {
                    follow.cachedTrans.localRotation = Quaternion.AngleAxis(i * step, Vector3.up);
                    
                    IcEffectCallback cb = new IcEffectCallback();
                    cb.onEffectLoad = SetVipEffectColor;
                    // The color is wrapped in a one-element Color array so SetVipEffectColor can
                    // recover it with an as cast, which cannot unbox a plain Color struct.
                    cb.parameters = new object[] { follow, new Color[]{ c } };
                    // The tint is applied only once the effect asset has loaded, because the
                    // TrailRenderer does not exist before then.
                    follow.onLoadedCB = cb;
                }
            }
        }
    }

    /// <summary>
    /// Expects exactly two parameters, the follow effect and a one-element color array; any other
    /// shape is ignored. Only the first TrailRenderer under the effect is tinted.
    /// </summary>
    private void SetVipEffectColor(params object[] ps)
    {
        if (ps == null || ps.Length != 2)
        {
            return;
        }

        IcEffectFollow follow = ps[0] as IcEffectFollow;
        Color[] c = ps[1] as Color[];

        if (follow != null && c != null && c.Length == 1)
        {
            TrailRenderer trail = follow.GetComponentInChildren<TrailRenderer>();
            if (trail != null)
            {
                // Reading trail.material gives the renderer its own material instance, so the tint
                // affects this trail only.
                Material m = trail.material;
                m.SetColor("_TintColor", c[0]);
                trail.material = m;
            }
        }
    }

    /// <summary>
    /// Removes every registered effect from the effect manager and empties the list, which is kept
    /// for reuse by SetVipEffect.
    /// </summary>
    public void ClearVipEffect()
    {
        if (m_vipEffects != null)
        {
            for (int i = 0; i < m_vipEffects.Count; ++i)
            {
                long effectId = m_vipEffects[i];
                CGameWorld.GetEffectManager().RemoveEffect(effectId);
            }
            m_vipEffects.Clear();
        }
    }

    /// <summary>
    /// The title is refreshed right away so the HUD shows the new value.
    /// </summary>
    public void SetJunXian(int junxian)
    {
        m_iJunXianId = junxian;
        UpdateTitle();
    }

    public bool fighting { get; set; }

    /// <summary>
    /// Needs exactly four args, otherwise returns -1. The transform array is parallel to
    /// targetRoles, with null where a role or its game object is missing, so indexes line up.
    /// EFFECT_ROTATE_AROUND and EFFECT_SPLIT_SHOT pick their own styles; every other effect object
    /// uses LinearChase. Returns the manager's id, or -1 without a manager.
    /// </summary>
    public long LaunchSwordAttack(eEffectObjectClient effectObj, List<IcRole> targetRoles, params float[] args)
    {
        if (args == null || args.Length != 4)
        {
            return -1;
        }
        Transform[] roleTransforms = null;
        if (targetRoles != null && targetRoles.Count > 0)
        {
            roleTransforms = new Transform[targetRoles.Count];
            for (int i = 0; i < targetRoles.Count; ++i)
            {
                IcRole role = targetRoles[i];
                if (role != null && role.GetGameObject() != null)
                {
                    roleTransforms[i] = role.GetNode(eActorNode.blood).transform;
                }
                else
                {
                    roleTransforms[i] = null; 
                }
            }
        }
        IcEquipSwordController.AttackStyle style = IcEquipSwordController.AttackStyle.LinearChase;
        if (effectObj == eEffectObjectClient.EFFECT_ROTATE_AROUND)
        {
            style = IcEquipSwordController.AttackStyle.RotateAround;
        }
        else if (effectObj == eEffectObjectClient.EFFECT_SPLIT_SHOT)
        {
            style = IcEquipSwordController.AttackStyle.SplitShot;
        }

        if (m_equipManager != null)
        {
            // With no targets, chase and rotate styles fly toward emit points computed from the
            // role's position, facing, args[2], args[3] and sword count. Split shot is launched
            // with a null transform array instead. From HitOfSkill, args[2] is the HP constant and
            // args[3] the damage range.
            if (roleTransforms == null && (style == IcEquipSwordController.AttackStyle.LinearChase || style == IcEquipSwordController.AttackStyle.RotateAround))
            {
                Vector3[] targetPositions = IcMathUtil.CalcEmitTargets(GetPosition(), GetForward(), args[2], args[3], GetSwordsCount());
                return m_equipManager.LaunchAttack(style, targetPositions, args);
            }
            return m_equipManager.LaunchAttack(style, roleTransforms, args);
        }
        return -1;
    }

    public int GetSwordsCount()
    {
        return m_equipManager != null ? m_equipManager.GetSwordsCount() : 0;
    }

    /// <summary>
    /// Without an equip manager it reports launch count -1 and finished, and clears the given list,
    /// which must not be null in that case.
    /// </summary>
    public void GetSwordStatus(out long launchCount, out bool finish, List<Vector3> position)
    {
        if (m_equipManager != null)
        {
            m_equipManager.GetSwordStatus(out launchCount, out finish, position);
        }
        else
        {
            launchCount = -1;
            finish = true;
            position.Clear();
        }
    }

    public void IncreaseHitCounter(int num)
    {
        if (m_hitCounter != null)
        {
            m_hitCounter.Increase(num);
        }
    }

    public void ChangeModelScale(float rate)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ChangeScale(rate);
        }
    }

    public void SetOutline(bool bLine, Color c)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.SetOutline(bLine, c);
        }
    }

    public bool IsOutLine()
    {
        return m_roleEffect != null ? m_roleEffect.isOutline : false;
    }

    /// <summary>
    /// Uses the attack turning time as the turning speed passed to TurnTo.
    /// </summary>
    public void TurnToAttack(Vector3 dir)
    {
        TurnTo(dir, GetTurningTimeAttack());
    }

    public void TurnTo(Vector3 dir, float turningSpeed)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.TurnTo(dir, turningSpeed);
        }
    }

    /// <summary>
    /// Runs the client side of one skill hit. The camera may shake first, but only for the fight
    /// role or when IsControllSkillImm holds. The skill is then dispatched by its path flag, its
    /// effect object and its class type. Path, buff and summon branches work on copies of the
    /// skill, while magic applies the original skill to each target. A null skill does nothing.
    /// </summary>
    private void HitOfSkill(CBaseSkill skill, int hitIndex)
    {
        if (skill == null)
            return;

        if ((this == CGameWorld.FightRole() || IsControllSkillImm()) )
        {
            // The shake attribute packs kind and chance: above 100 means a long shake with chance
            // value minus 100, negative means the default shake with chance equal to its
            // magnitude, otherwise a short shake. With a roll of 0..99, 130 shakes long 30% of the
            // time, -40 uses the default 40% of the time, and 0 never shakes.
            int randomValue = UnityEngine.Random.Range(0, 100);
            int cameraShake = skill.GetAttr((int)ESkillAttr.SATTR_CAMERA_SHAKE);
            bool longCamera = cameraShake > 100;
            int d = Mathf.Abs(cameraShake);
            if (longCamera)
            {
                d = d - 100;
            }
            if (d > randomValue)
            {

                if (cameraShake < 0)
                {
                    CGameWorld.GetCameraManager().ShakeCamera();
                }
                else if (longCamera)
                {
                    Vector3 forward = CGameWorld.GetCameraManager().Forward();
                    CGameWorld.GetCameraManager().ShakeCamera(forward * 1.8f, 0.3f);
                }
                else
                {
                    Vector3 forward = CGameWorld.GetCameraManager().Forward();
                    CGameWorld.GetCameraManager().ShakeCamera(forward * 1.2f, 0.3f);
                }
            }
        }

        // Each path branch copies the skill, marks this role as caster, starts an effect and
        // registers the copy with the skill pack, so the copy carries the in-flight state while
        // the original stays untouched.
        if (skill.IsPathSkill())
        {
            int missileId = skill.GetAttr((int)ESkillAttr.SATTR_FLY_ID);
            // A zero fly id is only logged; the branch still runs with id 0.
            if (missileId == 0)
            {
                IcLog.LogWarning(string.Format("skill effect SATTR_FLY_ID is 0, skillId={0}.", skill.m_iTypeId));
            }

            // With a cached target a homing tracer aims at its blood node. Without one, a straight
            // missile flies to a point damage-range ahead along the role's facing, e.g. from
            // (0,1,0) facing (0,0,1) with range 8 to (0,1,8). The computed target is used only in
            // that case.
            if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE)
            {
                CBaseSkill skill1 = skill.CreateCopy();
                skill1.mCasterId = GetId();
                eActorNode node = skill1.GetSkillInfo().m_actorNode;
                GameObject missileNode = GetNode(node);
                if (missileNode != null)
                {
                    Vector3 forward = GetForward();
                    IcRole role = skill.GetCachedTarget();
                    if (role != null)
                    {
                        forward = role.GetPosition() - missileNode.transform.position;
                    }
                    Vector3 target = missileNode.transform.position + forward * skill1.GetDamageRange();
                    int difficulty = skill1.GetAttr((int)ESkillAttr.SATTR_INVALID_TYPE);
                    if (role == null)
                    {
                        skill1.mEffectId = CGameWorld.GetEffectManager().AddEffectMissile(missileId, missileNode, target, skill1.GetFlySpeed(), difficulty);
                    }
                    else
                    {
                        skill1.mEffectId = CGameWorld.GetEffectManager().AddEffectTracer(missileId, missileNode, role.GetNode(eActorNode.blood), skill1.GetFlySpeed());
                    }
                    skill1.mPosition = missileNode.transform.position;
                    if (m_pSkillpack != null)
                    {
                        m_pSkillpack.AddPathSkill(skill1);
                    }
                }
                else
                {
                    IcLog.LogWarning(string.Format("role {0} missileNode not found.", this.GetLogName()));
                }
            }
            else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_EMISSION)
            {
                CBaseSkill skill1 = skill.CreateCopy();
                skill1.mCasterId = GetId();
                eActorNode node = skill1.GetSkillInfo().m_actorNode;
                GameObject missileNode = GetNode(node);
                if (missileNode != null)
                {
                    Vector3 forward = GetForward();
                    int difficulty = skill1.GetAttr((int)ESkillAttr.SATTR_DAMAGE_SELECT_COUNT);
                    float seckillValue = skill1.GetAttr((int)ESkillAttr.SATTR_HP_CONST);
                    int iCollisionType = skill1.GetAttr((int)ESkillAttr.SATTR_INVALID_TYPE);
                    skill1.mEffectId = CGameWorld.GetEffectManager().AddEffectEmission(missileId, missileNode, skill1.GetDamageRange(), forward, difficulty, seckillValue, skill1.GetFlySpeed(), iCollisionType);
                    skill1.mPosition = missileNode.transform.position;
                    if (m_pSkillpack != null)
                    {
                        m_pSkillpack.AddPathSkill(skill1);
                    }
                }
                else
                {
                    IcLog.LogWarning(string.Format("role {0} missileNode not found.", this.GetLogName()));
                }
            } 
            else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
            {
                IcRole target = skill.GetCachedTarget();
                if (target != null)
                {
                    CBaseSkill skill1 = skill.CreateCopy();
                    skill1.mCasterId = GetId();
                    eActorNode node = skill1.GetSkillInfo().m_actorNode;
                    GameObject missileNode = GetNode(node);
                    if (missileNode != null)
                    {
                        skill1.mEffectId = CGameWorld.GetEffectManager().AddEffectTracer(missileId, missileNode, target.GetNode(eActorNode.blood), skill1.GetFlySpeed());
                        skill1.mPosition = missileNode.transform.position;
                        if (m_pSkillpack != null)
                        {
                            m_pSkillpack.AddPathSkill(skill1);
                        }
                    }
                    else
                    {
                        IcLog.LogWarning(string.Format("role {0} missileNode not found.", this.GetLogName()));
                    }
                }
            }
			else if(skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT)
			{
                IcSkillPath skill1 = skill.CreateCopy() as IcSkillPath;
                if (skill1 != null && skill1.GetSkillInfo() != null)
                {
                    skill1.mCasterId = GetId();
                    IcRole role = skill.GetCachedTarget();
                    skill1.CacheTarget(role);
                    int missileAttachNodeIndex = skill1.GetAttr((int)ESkillAttr.SATTR_NEED_SCENE_ATTR_TIME);
                    eActorNode node = skill1.GetSkillInfo().m_actorNode;
                    float rotationBase = skill.GetEffectObjectClientParam();
					if(role != null && role.GetNode(eActorNode.blood) != null)
					{
                        Transform targetNode = null;
                        // 绕自己，绕在目标
                        if (Mathf.Approximately(rotationBase, 0))
                        {
                            targetNode = role.GetNodeTransform(eActorNode.blood);
                        }
                        else
                        {
                            targetNode = role.GetGameObject().transform;
                        }
                        skill1.m_motion = ThrowAt(node, targetNode, missileId, rotationBase, 1080.0f, skill1.GetFlyTime(), missileAttachNodeIndex);
					}
					else
					{
                        Vector3 startPosition = Vector3.zero;
                        // 绕自己，绕在目标
                        if (Mathf.Approximately(rotationBase, 0))
                        {
                            startPosition = GetNodePosition(node) + GetForward() * skill1.GetAttackRange();
                        }
                        else
                        {
                            startPosition = GetPosition() + GetForward() * skill1.GetAttackRange();
                        }
                        skill1.m_motion = ThrowAt(node, startPosition, missileId, rotationBase, 1080.0f, skill1.GetFlyTime(), missileAttachNodeIndex);
					}
                    if (m_pSkillpack != null)
                    {
                        m_pSkillpack.AddPathSkill(skill1);
                    }
                }
			}
			else if(skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE)
			{
                List<IcRole> targets = skill.CalcTargets();
                if (targets != null && targets.Count > 0)
                {
                    int missileAttachNodeIndex = 0;

                    Transform targetNode = GetNodeTransform(skill.GetSkillInfo().m_actorNode);
                    
                    float flyTime = skill.GetFlyTime();
                    for (int i = 0; i < targets.Count; ++i )
                    {
                        IcRole target = targets[i];
                        if (target != null)
                        {
                            IcSkillPath skill1 = skill.CreateCopy() as IcSkillPath;
                            if(skill1 != null && skill1.GetSkillInfo() != null)
                            {   
                                skill1.mCasterId = GetId();
                                skill1.CacheTarget(target);
                                skill1.m_motion = target.ThrowAt(eActorNode.blood, targetNode, missileId, 2f, 1080.0f, flyTime, missileAttachNodeIndex);
                                if (m_pSkillpack != null)
                                {
                                    m_pSkillpack.AddPathSkill(skill1);
                                }
                            }
                        }
                    }
                }
			}
			else
            {
                CBaseSkill skill1 = skill.CreateCopy();
                skill1.mCasterId = GetId();
                List<IcRole> swordTargets = null;
                if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
                {
                    swordTargets = skill.CalcTargets();
                }
                float seckillValue = skill1.GetAttr((int)ESkillAttr.SATTR_HP_CONST);
                skill1.CacheTargets(swordTargets);
                float flyTime = CalcSwordFlyTime(skill1, swordTargets);
                skill1.mEffectId = LaunchSwordAttack(skill.GetEffectObjectClient(), swordTargets, flyTime, missileId, seckillValue, skill1.GetDamageRange());
                if (m_pSkillpack != null)
                {
                    m_pSkillpack.AddPathSkill(skill1);
                }
            }
        }
        else if (skill.m_eClassType == eClassType.CS_MAGIC)
        {
            List<IcRole> targetList = null;
            if (skill.GetEndDo() == (int)eSkillEndDo.seDoInterval || skill.IsOtherEven((int)ESkillOtherEven.SOEN_NOSELECT_TARGET))
            {
                targetList = skill.GetCachedTargets();
            }
            else if (skill.IsOtherEven((int)ESkillOtherEven.SOEN_LINK))
            {
                targetList = skill.CalcLinkTargets();
                if (targetList != null && targetList.Count > 0)
                {
                    // A non-empty chain is run by the coroutine manager hop by hop, and the return
                    // skips the immediate loop below; an empty chain falls through and hits
                    // nothing.
                    CGameWorld.GetCoroutineManager().StartCoroutine(LinkCoroutine(targetList, skill, 0.05f));
                    return;
                }
            }
            else
            {
                targetList = skill.CalcTargets();
            }
            if (targetList != null && targetList.Count > 0)
            {
                foreach (IcRole role in targetList)
                {
                    if (role != null)
                    {
                        skill.UseSkillTaget(this, role, false);
                    }
                }
            }
        }
        else if (skill.m_eClassType == eClassType.CS_EFFECT || skill.m_eClassType == eClassType.CS_IMPACT)
        {
            if (skill.GetEffectObject() == eEffectObject.EFFECT_SCENE)
            {
                if (CGameWorld.GetMap() != null)
                {
                    IcSkillScene sceneSkill = skill.CreateSceneSkill();
                    if (sceneSkill != null)
                    {
                        sceneSkill.m_oId = CGameWorld.GetApp().CreateId();
                        sceneSkill.mPosition = skill.mPosition;
                        sceneSkill.m_bClientSkill = true;
                        CGameWorld.GetMap().AddSceneSkill(sceneSkill);
                    }
                }
            }
            else
            {
                List<IcRole> buffTargets = skill.CalcTargets();
                if (buffTargets != null && buffTargets.Count > 0)
                {
                    foreach (IcRole role in buffTargets)
                    {
                        if (role != null)
                        {
                            CBaseSkill skillBuff = skill.CreateCopy();
                            skillBuff.mCasterId = GetId();
                            role.AddBuf(skillBuff);
                        }
                    }
                }
            }
        }
        else if (skill.m_eClassType == eClassType.CS_SUMMON)
        {
            bool bClone = skill.IsOtherEven((int)eOtherEven.AddClone);
            int typeId = bClone ? GetTypeId() : skill.GetAttr((int)ESkillAttr.SATTR_OFFSETX);
            DeletePet(typeId);
            int iCount = 1;
            if (skill.m_iTypeId == 286)
            {
                iCount = 2;
            }
            for (int i = 0; i < iCount; i++)
            {
                long petId = CGameWorld.GetApp().CreateId();
                // Whether the summoner itself is an IcServant is passed to CreatePet.
                IcRole role = CreatePet(typeId, petId, this is IcServant);
                if (role != null)
                {
                    role.m_bIsClientSummonRole = true;
                    if (i > 0)
                    {
                        role.m_initPosition = CalcRandomPositionNearby();
                    }
                    else
                    {
                        role.m_initPosition = CalcSummonPosition();
                    }
                    role.m_initRotation = GetRotation();
                    CopyDataToSummonRole(role);
                    // The handler is attached before the pet finishes loading so it follows this
                    // role once loaded.
                    OnLoaded cb = (IcRole r) => { r.SetFollowTarget(this); };
                    role.OnRoleLoaded += cb;

                    // Clones copy the ming-ke effect, store the follow range and a distance of at
                    // least 1500 (900 becomes 1500, 2000 stays) as transfer values, and learn the
                    // summoner's passive skills at their own levels, except clone and
                    // extra-experience skills.
                    if (skill.IsOtherEven((int)eOtherEven.AddClone))
                    {
                        role.SetPlayerType(ERoleType.EROLE_CLONE);
                        int mingKeEffect = GetAttr((int)IPD.MINGKE_EFFECT);
                        role.SetAttr((int)IPD.MINGKE_EFFECT, mingKeEffect);

                        int attrValue = skill.GetValidAttr((int)ESkillAttr.SATTR_FOLLOW_RANGE);
                        role.SetAttr((int)IcRoleAttr.ETRANSFER_OTHER_VALUE1, attrValue);

                        attrValue = skill.GetValidAttr((int)ESkillAttr.SATTR_DIST);
                        attrValue = Mathf.Max(1500, attrValue);
                        role.SetAttr((int)IcRoleAttr.ETRANSFER_OTHER_VALUE2, attrValue);

                        CSkillContainer skillBox = GetPSkill();
                        if (skillBox != null)
                        {
                            CBaseSkill[] arrSkill = skillBox.ToArray();
                            if (arrSkill != null)
                            {
                                for (int j = 0; j < arrSkill.Length; ++j)
                                {
                                    CBaseSkill curSkill = arrSkill[j];
                                    if (curSkill != null && !curSkill.IsOtherEven((int)eOtherEven.AddClone) && !curSkill.IsOtherEven((int)ESkillOtherEven.SOEN_EXP_MORE))
                                    {
                                        role.LearnSkill(curSkill.m_iTypeId, curSkill.m_iLevel);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-clones set up their AI first and then relearn each of their
                        // use-skills at the summoning skill's level.
                        role.InitAI();
                        for (int j = 0; j < role.m_oUseSkill.Count; ++j)
                        {
                            CBaseSkill curSkill = role.m_oUseSkill[j];
                            if (curSkill != null)
                            {
                                role.LearnSkill(curSkill.m_iTypeId, skill.m_iLevel);
                            }
                        }
                    
                    }
                    role.SetAutoFight(true);
                    IcServant servant = role as IcServant;
                    if (servant != null)
                    {
                        servant.SortActiveSkill();
                    }
                    // The pet's lifetime is the summoning skill's last time.
                    role.SetLiveTime(skill.GetLastTime());
                }
            }
        }
    }

    /// <summary>
    /// Chains the effect from the caster through each living target. Each hop starts a lightning
    /// effect between the next and the current role, waits briefly, sets the damage order and
    /// applies the skill. Dead targets are skipped with no wait and without moving the chain; with
    /// no effect id or parameters the hop deals no damage but still waits. All lightning effects
    /// are removed 0.1 seconds after the last hop.
    /// </summary>
    private IEnumerator LinkCoroutine(List<IcRole> roleList, CBaseSkill pSkill, float interval)
    {
        if (roleList == null || roleList.Count == 0 || pSkill == null)
        {
            yield break;
        }

        int effectId = pSkill.GetAttr((int)ESkillAttr.SATTR_FLY_ID);

        IcRole pNow = this;
        List<long> effects = new List<long>(roleList.Count);
        for (int i = 0, max = roleList.Count; i < max; ++i)
        {
            IcRole pNext = roleList[i];
            if (!pNext.IsAlive())
            {
                continue;
            }

            if (effectId > 0)
            {
                IcEffectParam p = CGameWorld.GetEffectManager().GetEffectParam(effectId);
                if (p != null)
                {
                    GameObject source = pNext.GetNode(p.m_node);
                    GameObject target = pNow.GetNode(p.m_node);
                    long id = CGameWorld.GetEffectManager().AddEffectLightning(effectId, source, target, p.m_scale, 5, 0.1f);
                    effects.Add(id);
                    // 回合内多次攻击, 受击时间微调
                    yield return new WaitForSeconds(0.04f);

                    // The order is the list index, so skipped targets leave gaps; with three live
                    // targets and a 0.05 interval, hits land near 0.04, 0.13 and 0.22 seconds.
                    pSkill.SetSkillDamageOrder(i);
                    pSkill.UseSkillTaget(this, pNext, false);
                    pNow = pNext;
                }
            }

            yield return new WaitForSeconds(interval);         
        }

        yield return new WaitForSeconds(0.1f);
        {   
            for (int i = 0; i < effects.Count; ++i )
            {
                CGameWorld.GetEffectManager().RemoveEffect(effects[i]);
            }
        }
    }
}
