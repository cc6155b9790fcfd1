/*
 * Decodes server packets about skill use, buffs, hit points, revival, and roles or items entering
 * and leaving view, and builds the outgoing skill-use packet from the local fight role. Each
 * receive method reads fields in a fixed order from the packet cursor, so a branch that stops
 * early or skips a field shifts every later read. Server role ids pass through GetRole, which maps
 * the main role's id to the fight role, and SendUseSkill applies the reverse mapping when it
 * writes targets. RecvUseSkill splits each target's damage into per-hit amounts through
 * SplitDamage and hands the assembled IcFightData to the caster's ServerUseSkill.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcFightManager
{
    public IcFightManager()
    {
    }

    /// <summary>
    /// Performs no setup and always reports success.
    /// </summary>
    public bool InitAll()
    {
        return true;
    }

    public void Update()
    {

    }


    /// <summary>
    /// 接受他人使用技能数据
    /// </summary>
    /// <param name="pPacket"></param>
    public void RecvUseSkill(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        // The packet starts with the caster id as an int, the skill id as a short and the skill
        // level as a byte; what follows depends on the skill's effect object.
        int useObjectId = pPacket.ReadInt();
        int skillId = pPacket.ReadShort();
        int skillLvl = (int)pPacket.ReadByte();
        bool bJiFa = false;
        // A negative skill id marks the cast as bJiFa and carries the real id as its absolute
        // value, so -305 becomes skill 305 with bJiFa set; the flag also makes GetRecvSkill build
        // a temporary copy even when the caster is the fight role.
        if (skillId < 0) {
            bJiFa = true;
            skillId = -skillId;
        }
        // An unknown caster or skill ends parsing here, and the rest of the packet is left unread.
        IcRole useObj = GetRole(useObjectId);
        if (useObj == null)
            return;
        CBaseSkill useSkill = GetRecvSkill(skillId, skillLvl, useObj, bJiFa);
        if (useSkill == null || useSkill.GetSkillInfo() == null)
            return;
        // The fight data collects the caster, the skill and the per-target results, and is handed
        // to ServerUseSkill once the whole message has been read.
        IcFightData fightData = new IcFightData();
        fightData.SetFightData(skillId, skillLvl);
        fightData.m_bJiFa = bJiFa;
        fightData.m_casterId = useObj.GetId();

        // Self, team, pet and scene skills finish inside the switch and return; only enemy,
        // single-friend and center skills break out to the per-target section below.
        eEffectObject eEfObj = useSkill.GetEffectObject();
        switch (eEfObj) {
        case eEffectObject.EFFECT_SELF:
        case eEffectObject.EFFECT_TEAM: {
            // Self and team skills carry one int that becomes the state attribute in the fight
            // data, and a self teleport adds the optional end position after it.
            int iEffect = pPacket.ReadInt();
            fightData.m_roleStateAttr = iEffect;
            if (eEfObj == eEffectObject.EFFECT_SELF && useSkill.GetEndDo() == (int)eBeginEndDO.END_TELEPORT) {
                RecvUseSkillEndPos(pPacket, fightData);
            }
            useObj.ServerUseSkill(useSkill, fightData);
        } return;
        case eEffectObject.EFFECT_ENEMY:    // not break;
        case eEffectObject.EFFECT_SINGLE_FRIEND:
            break;
        case eEffectObject.EFFECT_CENTER:
            break;
        case eEffectObject.EFFECT_PET:
            // The summoned role id is kept on the caster so that RecvBeginSee can recognise it;
            // RecvBeginSee compares only against the fight role's field, so CreatePet is used only
            // when the fight role was the caster.
            useObj.m_serverSummonRoleId = pPacket.ReadInt();
            useObj.ServerUseSkill(useSkill, fightData);
            return;
        case eEffectObject.EFFECT_SCENE:
            // Scene skills carry a scene position as two shorts; it becomes the caster's end
            // position only for END_ATTACK skills and is otherwise read just to advance the
            // packet.
            int sceneX = (int)pPacket.ReadShort();
            int sceneY = (int)pPacket.ReadShort();
            if (useSkill.GetEndDo() == (int)eBeginEndDO.END_ATTACK) {  // pos
                fightData.m_bDoEndDisplacement = true;
                fightData.m_casterEndPosition = CGameWorld.GetSceneManager().GetPosition(sceneX, sceneY);
            }
            useObj.ServerUseSkill(useSkill, fightData);
            return;
        default:
            IcLog.LogError(string.Format("unimplement skill eEffectObject={0}.", eEfObj));
            return;
        }

        // Targets are listed after a byte count, so there are at most 255 entries; each entry
        // starts with an int id, an int damage and a byte hit state, and the fields after that
        // depend on the hit state and the skill.
        int count = (int)pPacket.ReadByte();
        for (int i = 0; i < count; ++i) {
            // target
            long targetRoleId = (long)pPacket.ReadInt();
            // A zero id is followed by no further fields for that entry.
            if (targetRoleId == 0)
                continue;
            int losehp = (int)pPacket.ReadInt();
            int hitState = (int)pPacket.ReadByte();
            IcRole targetRole = GetRole(targetRoleId);
            // A target unknown to this client still has its remaining fields read, so the next
            // entry starts at the right place in the packet.
            if (targetRole == null) {
                SkipUnknownTargetTail(pPacket, useSkill, hitState);
                continue;
            }
            // 注意 转换成RoleID
            targetRoleId = targetRole.GetId();
            // 分段伤害
            int doubleIdx = -1;
            int maxHitCount = 1;
            // targetRoleId now holds the id of the role GetRole returned, which is the fight
            // role's id when the packet named the main role. The damage is spread over the hit
            // count of the caster's animator state for this skill, and doubleIdx and maxHitCount
            // come back from SplitDamage to be stored with the target.
            List<int> splitHps = SplitDamage(useObj, useSkill.GetActionState(), losehp, hitState, out doubleIdx, out maxHitCount);

            // The first damage and hit state read for the target are the ones stored; extra
            // double-hit pairs read further down are only logged.
            fightData.AddFightDataTarget(targetRoleId, losehp, hitState, splitHps, doubleIdx);
            fightData.SetMaxHitCount(maxHitCount);
            // 如果是闪避的伤害将不处理
            if (hitState == (int)eSkillHitState.eNoHurt)
                continue;

            // A dodged eNoHurt entry has already moved on to the next target, and a killed entry
            // has no further fields either; only other hit states go on to read double-hit and
            // hold fields.
            if (hitState == (int)eSkillHitState.eKilled) {
                // 确保死亡标志设置后，target的状态不再改变
                targetRole.m_bDeadAni = true;
                // Death flags are set as soon as the kill is parsed, with the forced delete time
                // five seconds after the current frame time; RecvEndSee does not delete roles
                // whose m_bHitStateDead is set.
                targetRole.m_bHitStateDead = true;
                targetRole.m_hitStateDeadForceDeleteTime = Time.time + 5;
                targetRole.m_bServerDead = true;
                targetRole.m_killedBy = useObj;
            } else {
                bool bDead = false;
                // Double-hit skills carry SKILL_ATT_RESERVE10 minus one extra pairs of int damage
                // and int hit state, so an attribute of 3 gives two pairs. Reading stops at the
                // first pair that reports a kill, which also skips the shield removal and the hold
                // read below.
                if (useSkill.IsOtherEven((int)eSkillEffType.SKILL_OTHER_EVEN_SHUANGJI)) {
                    // 双击，复制额外的伤害

                    int nDetail = useSkill.GetValidAttr((int)eSkillAttr.SKILL_ATT_RESERVE10) - 1;
                    for (int j = 0; j < nDetail; j++) {
                        losehp = pPacket.ReadInt();
                        hitState = pPacket.ReadInt();
                        IcLog.LogError(string.Format("unhandle SKILL_OTHER_EVEN_SHUANGJI, target={0}, hitState={1}, losehp={2}", 
                                                     targetRole.GetLogName(), hitState, losehp));
                        if (hitState == (int)eSkillHitState.eKilled) {
                            bDead = true;
                            targetRole.m_bDeadAni = true;
                            // 确保死亡标志设置后，target的状态不再改变
                            targetRole.m_bHitStateDead = true;
                            targetRole.m_hitStateDeadForceDeleteTime = Time.time + 5;
                            targetRole.m_bServerDead = true;
                            targetRole.m_killedBy = useObj;
                            break;
                        }
                    }
                }

                // 如果不是死亡，则移除护盾
                if (!bDead) {
                    // The effect group named by the skill's SKILL_ATT_LOCKSTATEGROUPID is removed
                    // from every target that survived the hit.
                    int nRemove = useSkill.GetValidAttr((int)eSkillAttr.SKILL_ATT_LOCKSTATEGROUPID);
                    targetRole.RemoveEffectGroup(nRemove);
                }

                // 如果不是死亡，则解析被击状态

                if (!bDead) {
                    // eHoldOn and eCapture carry one extra int, read here to keep the packet
                    // aligned; the state checked is the last one read, so after double-hit pairs
                    // it is the last pair's state.
                    if (hitState == (int)eSkillHitState.eHoldOn || hitState == (int)eSkillHitState.eCapture) {
                        int unk1 = pPacket.ReadInt();
                    }
                }
            }
        }

        // Targeted skills end with the optional caster end position, which comes after every
        // target entry.
        RecvUseSkillEndPos(pPacket, fightData);
        useObj.ServerUseSkill(useSkill, fightData);
    }

    /// <summary>
    /// Reads the per-target extra fields of a target that is not known locally, in the same order
    /// as RecvUseSkill reads them for a known target.
    /// </summary>
    private void SkipUnknownTargetTail(CG_CmdPacket pPacket, CBaseSkill useSkill, int hitState)
    {
        // This must stay in step with the reads RecvUseSkill makes for a known target: dodged and
        // killed entries have no tail, double-hit pairs stop at the first kill, and a final
        // eHoldOn or eCapture state adds one int.
        if (hitState == (int)eSkillHitState.eNoHurt || hitState == (int)eSkillHitState.eKilled)
            return;
        if (useSkill.IsOtherEven((int)eSkillEffType.SKILL_OTHER_EVEN_SHUANGJI)) {
            int nDetail = useSkill.GetValidAttr((int)eSkillAttr.SKILL_ATT_RESERVE10) - 1;
            for (int j = 0; j < nDetail; j++) {
                pPacket.ReadInt();
                hitState = pPacket.ReadInt();
                if (hitState == (int)eSkillHitState.eKilled)
                    return;
            }
        }
        if (hitState == (int)eSkillHitState.eHoldOn || hitState == (int)eSkillHitState.eCapture)
            pPacket.ReadInt();
    }

    /// <summary>
    /// 解析技能行为（攻击，闪现）完成后结束点
    /// </summary>
    /// <param name="pPacket"></param>
    /// <param name="fightData"></param>
    private void RecvUseSkillEndPos(CG_CmdPacket pPacket, IcFightData fightData)
    {
        // Reads a byte flag, and a non-zero flag is followed by x and y as shorts, converted from
        // server coordinates through the scene manager and marked for an end displacement. A zero
        // flag reads nothing more and leaves the fight data unchanged.
        if (pPacket == null || fightData == null)
            return;
        // endExist
        int endExist = pPacket.ReadByte();
        if (endExist != 0) {
            int endPosX = (int)pPacket.ReadShort();
            int endPosY = (int)pPacket.ReadShort();
            fightData.m_bDoEndDisplacement = true;
            fightData.m_casterEndPosition = CGameWorld.GetSceneManager().GetPosition(endPosX, endPosY);
        }
    }

    /// <summary>
    /// 将伤害分段
    /// </summary>
    /// <param name="totalDamage"></param>
    /// <returns></returns>
    List<int> SplitDamage(IcRole role, eAnimatorState eState, int totalDamage, int hitState, 
                          out int doubleIdx, out int hitCount)
    {
        // The result holds one damage value per hit. hitCount stays 1 and the list holds the whole
        // damage in one entry when there is no role, no state info, or a hit count of at most one.
        List<int> splitHps = new List<int>();
        hitCount = 1;
        doubleIdx = -1;

        // doubleIdx is 0 for a double-hit state even when damage is not split, and -1 otherwise.
        if (CmdDefine.IsHitDoubleState(hitState)) {
            doubleIdx = 0;
        }

        if (role == null) {
            splitHps.Add(totalDamage);
            return splitHps;
        }

        IcAnimatorStateInfo stateInfo = role.GetAnimatorStateInfo(eState);
        if (stateInfo == null || stateInfo.hitCount <= 1) {
            splitHps.Add(totalDamage);
            return splitHps;
        }
        hitCount = stateInfo.hitCount;

        // Example: 100 damage over 4 hits gives perHp 25 and a spread of 12, so each hit draws
        // from 13 to 37, because Unity's integer Random.Range excludes its upper bound.
        int perHp = totalDamage / stateInfo.hitCount;

        if (CmdDefine.IsHitDoubleState(hitState)) {
            // For a double-hit state the damage is divided by one more than the hit count and one
            // random hit gets an extra perHp; with 100 damage and 4 hits perHp is 20, the spread
            // is 10, and the chosen hit draws from 30 to 50.
            perHp = totalDamage / (stateInfo.hitCount + 1);
            // 随机暴击
            doubleIdx = Random.Range(0, stateInfo.hitCount);
        }

        int randRange = perHp / 2;
        int sumHp = 0;
        for (int i = 0; i < stateInfo.hitCount; ++i) {
            // Once the running sum reaches the total, every remaining hit is 0, and a hit that
            // would pass the total is cut to the remainder, so the parts never add up to more than
            // totalDamage; low random draws can leave the sum below it, since no final hit is
            // topped up.
            if (sumHp >= totalDamage) {
                splitHps.Add(0);
            } else {
                int hp = perHp + Random.Range(-randRange, randRange + 1);
                // 随机暴击扩充
                if (i == doubleIdx) {
                    hp += perHp;
                }

                // 处理不能整除情况
                if (sumHp + hp > totalDamage)
                    hp = totalDamage - sumHp;
                sumHp += hp;
                splitHps.Add(hp);
            }
        }
        return splitHps;
    }


    /// <summary>
    /// Acts only on skills aimed at an enemy, a single friend or a center, taking targets from the
    /// skill's CalcTargets, optionally with paramForward; any other effect object returns 0 without
    /// sending, and the result is 0 whether or not a packet went out.
    /// </summary>
    public int UseSkill(CBaseSkill skill, bool useParamForwardCalcTargets, Vector3 paramForward, 
                        int tx = -1, int ty = -1)
    {
        if (skill == null)
            return -1;

        eEffectObject eEfObj = skill.GetEffectObject();
        if (eEfObj == eEffectObject.EFFECT_SINGLE_FRIEND ||
            eEfObj == eEffectObject.EFFECT_ENEMY ||
            eEfObj == eEffectObject.EFFECT_CENTER) {
            List<IcRole> targets = skill.CalcTargets(useParamForwardCalcTargets, paramForward);
            // When SendUseSkill sends nothing, the fight role's target system supplies a target, a
            // cure target for cure skills, which goes to SetSkillTarget; without one the skill is
            // only shown through ShowUseSkill.
            if (!SendUseSkill(skill, targets, tx, ty)) {
                // no target, display target semiotics
                IcRole target = null;
                if (CGameWorld.FightRole().GetTargetSys() != null)
                    target = CGameWorld.FightRole().GetTargetSys().GetTarget(skill.IsCure());
                if (target != null)
                    CGameWorld.FightRole().SetSkillTarget(skill, target);
                else
                    CGameWorld.FightRole().ShowUseSkill(skill);
            }
        }
        return 0;
    }

    /// <summary>
    /// Writes the C2R_SKILL command and the skill type id as a short, then either a target list or,
    /// for a teleport skill with no targets, a teleport position. It returns true only after the
    /// send succeeds, and only then calls the skill's UseSkill.
    /// </summary>
    public bool SendUseSkill(CBaseSkill skill, List<IcRole> targets, int tx = -1, int ty = -1)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
            return false;
        CG_CmdPacket packet = net.BeginWrite();
        if (packet == null)
            return false;

        if (skill == null)
            return false;
        short skillTypeId = (short)skill.m_iTypeId;

        packet.WriteShort((int)CMDID.C2R_SKILL);
        packet.WriteShort(skillTypeId);

        bool bWrite = false;
        // With no targets only a teleport skill writes anything: a zero byte and then x and y as
        // shorts from CalcTelePortToPosition; any other skill returns false without sending.
        if (targets == null || targets.Count < 1) {
            // 作用对象为目标的技能点击了虚空怎么办, 没有目标
            if (skill.GetEndDo() == (int)eBeginEndDO.END_TELEPORT) {
                Vector3 calcTargetPos = CGameWorld.FightRole().CalcTelePortToPosition(skill.GetDamageRange());
                CGameWorld.GetSceneManager().GetServerPosition(calcTargetPos, out tx, out ty);
                packet.WriteByte((sbyte)0);             // endExist
                packet.WriteShort((short)tx);
                packet.WriteShort((short)ty);
                bWrite = true;
            } else {
                bWrite = false;
            }
        } else {
            // The target count is written as a byte and must fit in one; teleport skills follow it
            // with the rush position computed toward the first target.
            packet.WriteByte((byte)targets.Count);
            // end差别
            if (skill.GetEndDo() == (int)eBeginEndDO.END_TELEPORT) {
                Vector3 calcTargetPos = CGameWorld.FightRole().CalcRushToPosition(targets[0]);
                CGameWorld.GetSceneManager().GetServerPosition(calcTargetPos, out tx, out ty);
                packet.WriteShort((short)tx);
                packet.WriteShort((short)ty);
            }

            // Each target is written as an int: a null entry becomes 0, which RecvUseSkill skips,
            // and the fight role is written under the main role's id, mirroring GetRole on the
            // receive side.
            foreach (IcRole target in targets) {
                if (target != null) {
                    int targetId = (int)target.GetId();
                    if (target == CGameWorld.FightRole()) {
                        targetId = (int)CGameWorld.MainRole().GetId();
                    }
                    packet.WriteInt(targetId);   // 注意，宠物暂时使用server端RoleID，可能需要变更为ID
                } else {
                    packet.WriteInt(0);
                }
            }
            bWrite = true;
        }

        if (bWrite && net.Send(packet)) {
            skill.UseSkill();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="tx"></param>
    /// <param name="ty"></param>
    /// <returns></returns>
    public int UseSkill(int skillId, int tx = -1, int ty = -1)
    {
        // Checks run in order: the skill must exist on the fight role, the role must be able to
        // cast given whether the skill is magic, the skill's TryUseSkill must return UR_ok, and
        // TryChangeState into the skill's action state must return 1. Each failure returns its own
        // code before any packet is built.
        int tryUseResult = (int)ECG_USE_SKILL_RESULT.UR_debug_error;

        CBaseSkill skill = CGameWorld.FightRole().FindSkill(skillId);
        if (skill == null || skill.GetSkillInfo() == null)
            return (int)ECG_USE_SKILL_RESULT.UR_noSkill;

        if (!CGameWorld.FightRole().TryUseSkill(skill.IsMagic())) {
            return (int)ECG_USE_SKILL_RESULT.UR_cant_cast;
        }
        tryUseResult = skill.TryUseSkill();
        if (tryUseResult != (int)ECG_USE_SKILL_RESULT.UR_ok) {
            // tips in TryUseSkill().
            return tryUseResult;
        }
        // server will change stateattr
        if (CGameWorld.FightRole().TryChangeState(skill.GetActionState()) != 1) {
            // tips inside reason: current state
            return (int)ECG_USE_SKILL_RESULT.UR_skilled_busy;
        }

        // Self, team, scene and pet skills build their packet here, while targeted skills go
        // through the CBaseSkill overload, whose result is always 0. A missing network or packet,
        // a failed send or an unhandled effect object gives -1.
        eEffectObject eEfObj = skill.GetEffectObject();
        switch (eEfObj) {
        case eEffectObject.EFFECT_SELF:
        case eEffectObject.EFFECT_TEAM: {
            CNet net = CGameWorld.GetApp().MapNet;
            if (net == null)
                return -1;
            CG_CmdPacket packet = net.BeginWrite();
            if (packet == null)
                return -1;

            packet.WriteShort((int)CMDID.C2R_SKILL);
            packet.WriteShort((short)skillId);
            // 自我瞬移特殊处理
            if (eEfObj == eEffectObject.EFFECT_SELF && skill.GetEndDo() == (int)eBeginEndDO.END_TELEPORT) {
                Vector3 calcTargetPos = CGameWorld.FightRole().CalcTelePortToPosition(skill.GetDamageRange());
                CGameWorld.GetSceneManager().GetServerPosition(calcTargetPos, out tx, out ty);
                packet.WriteShort((short)tx);
                packet.WriteShort((short)ty);
            }

            if (net.Send(packet)) {
                skill.UseSkill();
                return (int)ECG_USE_SKILL_RESULT.UR_ok;
            }
        } break;
        case eEffectObject.EFFECT_ENEMY:
        case eEffectObject.EFFECT_CENTER:
        case eEffectObject.EFFECT_SINGLE_FRIEND:
            return UseSkill(skill, false, Vector3.zero, tx, ty);
        case eEffectObject.EFFECT_SCENE: {
            CNet net = CGameWorld.GetApp().MapNet;
            if (net == null)
                return -1;
            CG_CmdPacket packet = net.BeginWrite();
            if (packet == null)
                return -1;

            packet.WriteShort((int)CMDID.C2R_SKILL);
            packet.WriteShort((short)skillId);
            int sceneX = 0, sceneY = 0;
            // 如果tx ty指定了 则使用
            if (tx == -1 && ty == -1) {
                Vector3 worldPos = CGameWorld.FightRole().GetPosition();
                if (skill.GetEndDo() == (int)eBeginEndDO.END_ATTACK) {
                    worldPos = CGameWorld.FightRole().CalcTelePortToPosition(skill.GetDamageRange());
                } else if (skill.IsOtherEven((int)eSkillEffType.SKILL_OTHER_EVEN_HIT)) {
                    IcRole dnTarget = skill.CalcTarget();
                    if (dnTarget != null)
                        worldPos = dnTarget.GetPosition();
                }
                CGameWorld.GetSceneManager().GetServerPosition(worldPos, out sceneX, out sceneY);
            } else {
                sceneX = tx;
                sceneY = ty;
            }
            packet.WriteShort((short)sceneX);       // x sceneCoord
            packet.WriteShort((short)sceneY);       // y sceneCoord

            if (net.Send(packet)) {
                skill.UseSkill();
                return (int)ECG_USE_SKILL_RESULT.UR_ok;
            }
        } break;
        case eEffectObject.EFFECT_PET: {
            CNet net = CGameWorld.GetApp().MapNet;
            if (net == null)
                return -1;
            CG_CmdPacket packet = net.BeginWrite();
            if (packet == null)
                return -1;

            packet.WriteShort((int)CMDID.C2R_SKILL);
            packet.WriteShort((short)skillId);
            // Pet skills always send 0 as the target id.
            packet.WriteInt(0);   // targetId: xx

            if (net.Send(packet)) {
                skill.UseSkill();
                return (int)ECG_USE_SKILL_RESULT.UR_ok;
            }
        } break;
        default:
            IcLog.LogError(string.Format("unimplement skill eEffectObject={0}.", eEfObj));
            break;
        }

        return -1;
    }

    /// <summary>
    /// 接受状态信息
    /// </summary>
    /// <param name="pPacket"></param>
    public void RecvEffectList(CG_CmdPacket pPacket) 
    {
        if (pPacket == null)
            return;

        // The command byte comes before the role id here, and for an unknown role the rest of the
        // packet is left unread.
        int iCmd = (int)pPacket.ReadByte();

        int iRoleId = pPacket.ReadInt();
        int iGroupId = 0;
        int iSkillId = 0;
        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;

        switch (iCmd) {
            case (int)eEffectCmd.REP_UPDATE_CHIXU_SKILL: {
                iGroupId = pPacket.ReadInt();
                int iPosX = (int)pPacket.ReadShort();
                int iPosY = (int)pPacket.ReadShort();
                IcLog.LogError(string.Format("RecvEffectList REP_UPDATE_CHIXU_SKILL, unimplement."));
            } break;
            case (int)eEffectCmd.REP_ADD_CHIXU_SKILL:       // not break;
            // Adding an effect reads the skill id as a short, the level as a byte, then duration,
            // group id and value as ints, and passes them all to AddServerBufSkill.
            case (int)eEffectCmd.REP_ADD_EFFECT: {
                iSkillId = (int)pPacket.ReadShort();
                int iSkillLvl = (int)pPacket.ReadByte();
                int iTime = pPacket.ReadInt();
                iGroupId = pPacket.ReadInt();
                int iValue = pPacket.ReadInt();
                role.AddServerBufSkill(iSkillId, iSkillLvl, iTime, iGroupId, iValue);
            } break;
            case (int)eEffectCmd.REP_DELETE_CHIXU_SKILL:    // not break;
            // Deleting removes the buff by group id, then replaces the role's state attribute with
            // the value the server sent.
            case (int)eEffectCmd.REP_DELETE_EFFECT: {
                iGroupId = pPacket.ReadInt();
                int iStateAttr = pPacket.ReadInt();
                role.DeleteBuf(iGroupId);
                role.SetStateAttr((long)iStateAttr);
            } break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_effect_list cmd = {0}", iCmd));
                break;
        }
    }

    public void RecvShowOtherType(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        // The role id comes before the command byte here, the reverse of RecvEffectList;
        // SHOW_MOVE_SPEED is the only command whose fields are read, three shorts.
        int iRoleId = pPacket.ReadInt();
        int iCmd = (int)pPacket.ReadByte();
        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;
        switch (iCmd) {
        case (int)eShowOtherCmd.SHOW_ITEM:
            break;
        case (int)eShowOtherCmd.SHOW_PK_STATE:
            break;
        case (int)eShowOtherCmd.SHOW_CHANGE_SHAPE:
            break;
        case (int)eShowOtherCmd.SHOW_MOVE_SPEED:
            int bMove = (int)pPacket.ReadShort();
            int moveStateAttr = (int)pPacket.ReadShort();
            int moveSpeed = (int)pPacket.ReadShort();
            break;
        case (int)eShowOtherCmd.SHOW_EQUIP:
            break;
        case (int)eShowOtherCmd.SHOW_ROLE_LEVEL:
            break;
        case (int)eShowOtherCmd.SHOW_VIP_LEVEL:
            break;
        case (int)eShowOtherCmd.SHOW_TITLE:
            break;
        case (int)eShowOtherCmd.SHOW_UNION:
            break;
        case (int)eShowOtherCmd.SHOW_TEAM_LEADER:
        case (int)eShowOtherCmd.SHOW_TEAM_MEMBER:
            break;
        default:
            IcLog.LogError(string.Format("Unhandled r2c_show_other_type cmd = {0}", iCmd));
            break;
        }
    }

    public void RecvRelive(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        // Command 1 carries role id, scene id and an x, y position; command 2 carries only the
        // role id; other command values do nothing.
        int cmd = (int)pPacket.ReadByte();
        switch (cmd)
        {
            case 1:
                {
                    int iRoleId = pPacket.ReadInt();
                    int iSceneId = pPacket.ReadInt();
                    int iPosX = (int)pPacket.ReadShort();
                    int iPosY = (int)pPacket.ReadShort();
                    // The main role is always revived through ResurrectAll and, when the revive
                    // scene differs from m_deadSceneId, also sends a leave-team request; other
                    // roles are looked up with GetRole and revived if known.
                    if (iRoleId == CGameWorld.MainRole().GetId())
                    {
                        CGameWorld.MainRole().ResurrectAll();
                        // 回复点和死亡点不同场景，离开队伍
                        if (CGameWorld.MainRole().m_deadSceneId != iSceneId)
                        {
                            CGameWorld.MainRole().SendLeaveTeam();
                        }
                    }
                    else
                    {
                        IcRole role = GetRole(iRoleId);
                        if (role == null)
                            return;
                        role.Resurrect();
                    }
                }
                break;
            case 2:
                {
                    int iRoleId = pPacket.ReadInt();
                    if (iRoleId == CGameWorld.MainRole().GetId())
                    {
                        CGameWorld.MainRole().ResurrectAll();
                    }
                    else
                    {
                        IcRole role = GetRole(iRoleId);
                        if (role == null)
                            return;
                        role.Resurrect();
                    }
                }
                break;
        }
    }

    public void RecvUpdateStateAttr(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;

        int iRoleId = pPacket.ReadInt();
        int iStateAttr = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;
        // Unlike the effect delete path, which calls SetStateAttr, the server value goes through
        // ChangeStateAttr here.
        role.ChangeStateAttr(iStateAttr);
    }

    public void RecvSkillHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iRoleId = pPacket.ReadInt();
        int skillId = (int)pPacket.ReadShort();
        int skillLvl = (int)pPacket.ReadByte();
        int iStateTag = pPacket.ReadByte();
        int iHp = pPacket.ReadInt();

        // Good hit states show the amount as a gain and any other state as a loss, so 120 with a
        // bad state becomes an event of -120.
        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;

        // 增加暴击
        /* 这里不采用CmdDefine.IsHitSkillState() 因为hitstate可能是eSkillLucky */
        if (CmdDefine.IsHitGoodState(iStateTag))
        {
            role.AddHpEvent(eHpEventType.none, iStateTag, iHp);
        }
        else
        {
            role.AddHpEvent(eHpEventType.none, iStateTag, -iHp);
        }
    }

    public void RecvSkillAtt(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iRoleId = pPacket.ReadInt();
        int skillId = (int)pPacket.ReadShort();
        int iHp = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;
        // The event tag is the skill id offset from eSkillHitState.eSkillType, so skill 12 gives
        // eSkillType + 12, and the amount is shown as a loss.
        skillId = (int)eSkillHitState.eSkillType + skillId;
        role.AddHpEvent(eHpEventType.none, skillId, -iHp);
    }

    public void RecvDixiaoHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iRoleId = pPacket.ReadInt();
        int iHp = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;
        // Dixiao amounts are shown as a positive dixiao event.
        role.AddHpEvent(eHpEventType.dixiao, 0, iHp);
    }

    public void RecvFanshanHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iRoleId = pPacket.ReadInt();
        int iHp = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;
        // Fanshan amounts are shown as a negative fangshang event.
        role.AddHpEvent(eHpEventType.fangshang, 0, -iHp);
    }

    public void RecvTeshuHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iRoleId = pPacket.ReadInt();
        int iHp = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;
        // This is the only HP receiver here that changes the role's HP through AddHp as well as
        // showing an event.
        role.AddHpEvent(eHpEventType.none, 0, iHp);
        role.AddHp(iHp);
    }

    public void RecvFightHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iRoleId = pPacket.ReadInt();
        int iHpRemain = pPacket.ReadInt();
        int iStateTag = pPacket.ReadByte();
        int iHp = 0;
        // The damage int is present only when the state tag is non-zero, so with tag 0 the event
        // carries 0.
        if (iStateTag != 0)
            iHp = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role == null)
            return;

        role.AddHpEvent(eHpEventType.none, iStateTag, -iHp);
    }

    public void RecvKilled(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        int iKilledId = pPacket.ReadInt();
        int iKillerId = pPacket.ReadInt();

        // The killed role is looked up in the role manager directly rather than through GetRole,
        // so the main role's id is not mapped to the fight role here, and only the death animation
        // flag is set.
        IcRole role = CGameWorld.GetRoleManager().GetRole(iKilledId);
        if (role != null)
        {
            role.m_bDeadAni = true;
        }
    }

    public bool RecvShowType(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int iRoleId = pPacket.ReadInt();
        IcRole role = CGameWorld.GetRoleManager().GetRole(iRoleId);
        if (role != null)
        {
            // Model, item id and level are read only when the role is known, and the method
            // returns true either way. An item id below 1 falls back to the role's showEquipTable
            // entry at that model index.
            int iModel = (int)pPacket.ReadSByte();
            int iId = (int)pPacket.ReadShort();
            int iLevel = pPacket.ReadSByte();

            if (iId < 1)
                iId = role.GetRoleShowData().showEquipTable[iModel];

            role.SetShowType(iModel, iId, iLevel, true);
        }

        return true;
    }

    public bool RecvBeginSee(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        // The leading signed byte picks what enters view. The result is false only when creating
        // or reading a role, servant or drop item fails, and true otherwise, unhandled kinds
        // included.
        int iCmdType = (int)pPacket.ReadSByte();
        switch (iCmdType) {
        case (int)eViewCmd.SEE_PLAYER:
        case (int)eViewCmd.SEE_SPECIAL_PLAYER: {
            // SEE_SPECIAL_PLAYER carries an extra int before the role id.
            if (iCmdType == (int)eViewCmd.SEE_SPECIAL_PLAYER) {
                // 读取要加入的女服索引
                int femaleServantDataId = pPacket.ReadInt();
            }
            int iId = pPacket.ReadInt();
            int shapeId = (int)pPacket.ReadShort();

            IcRole role = null;
            // An id equal to the fight role's m_serverSummonRoleId, stored by RecvUseSkill from a
            // pet skill, is created as the fight role's pet instead of an ordinary role.
            if (iId == CGameWorld.FightRole().m_serverSummonRoleId)
                role = CGameWorld.FightRole().CreatePet(shapeId, iId);
            else
                role = CGameWorld.GetRoleManager().CreateRole(shapeId, iId);
            if (role == null) {
                IcLog.LogError(string.Format("begin see {0}-{1} failed(CreateRole).", iId, shapeId));
                return false;
            }

            // The flag is set before ReadSeeInfo reads the role's data.
            role.m_bSyncByBeginSee = true;

            if (role.ReadSeeInfo(pPacket) == false) {
                IcLog.LogError(string.Format("begin see {0}-{1} failed(ReadSeeInfo).", iId, shapeId));
                return false;
            }

            // A byte of 1 means player-specific data follows.
            sbyte iPlayer = pPacket.ReadSByte();
            if (iPlayer == 1)
                role.ReadPlayerSeeInfo(pPacket);

            // 处理有关NPC的内容，例如任务
            if (role.GetPlayerType() == ERoleType.EROLE_NPC) {
                CGameWorld.GetUIManager().GetNpcTaskManage().InitRoleTask(role);
            } else if (role.IsMonster()) {
                // boss
                if (role.IsWorldBoss() || role.GetPlayerType() == ERoleType.WORLD_BOSS) {
                    // World bosses, and roles of type id 2039 just below, get their info set in
                    // the fight UI message panel when it exists.
                    IcFightUIMessage fightMsg = IcCommonUIManager.Instance.FightUIMessageManage;
                    if (fightMsg != null)
                        fightMsg.InitBossInfo(role);
                }
            }
            // 雪人大作战
            if (role.GetTypeId() == 2039) {
                IcFightUIMessage fightMsg = IcCommonUIManager.Instance.FightUIMessageManage;
                if (fightMsg != null)
                    fightMsg.InitBossInfo(role);
            }
            // surround 自动计算增加减少
            IcSurroundProcessor.instance.FilterRole(role);
        } break;
        case (int)eViewCmd.SEE_SERVANT:
        case (int)eViewCmd.SEE_SPECIAL_SERVANT: {
            int iId = pPacket.ReadInt();
            int shapeId = (int)pPacket.ReadShort();
            int dataId = pPacket.ReadInt();
            bool bReload = false;
            // An existing servant with the same data id is reused unless the game handler's
            // m_bReplaceServant is set; otherwise a new one is created.
            IcRole servant = CGameWorld.MainRole().GetServantByDataId(dataId);
            if (servant != null &&
                !CGameWorld.GetGameHandler().m_bReplaceServant) {
                bReload = true;
                // When the server id changed, the servant is removed from the main role's list and
                // from the role manager while it still has its old id, then re-added under the new
                // id and its game object renamed; setting m_iId first would make the removals look
                // up the new id.
                if (servant.GetId() != iId) {
                    CGameWorld.MainRole().RemoveServant(servant);   // before change id
                    CGameWorld.GetRoleManager().RemoveRole(servant.GetId());
                    servant.m_iId = iId;
                    CGameWorld.GetRoleManager().AddRole(servant);
                    CGameWorld.MainRole().AddServant(servant);
                    servant.ChangeRoleGoName();
                }
            } else {
                servant = CGameWorld.GetRoleManager().CreateServant(shapeId, iId, dataId);
            }

            if (servant == null)
                return false;
            // bReload tells ReadServantAddInfo whether it is refreshing a servant that already
            // existed.
            if (servant.ReadServantAddInfo(pPacket, bReload) == false)
                return false;

            // A formation index in [FRIEND_FIRST, FRIEND_FIRST + SERVANT_FORMATION_MAX) places the
            // servant in the main role's formation, refreshes the fight servant UI except on map
            // 2002, and for the first slot sends main skill info; otherwise a help index from 0 to
            // HELP_FRIEND_THIRD stores it in m_pHelpServant.
            if (servant.m_iZhenIndex >= (int)eFormationPos.FRIEND_FIRST &&
                servant.m_iZhenIndex < (int)eFormationPos.FRIEND_FIRST + IcServantManager.SERVANT_FORMATION_MAX) {
                CGameWorld.MainRole().SetZhenServant(servant.m_iZhenIndex, servant, true);
                //skill every enter map again
                if (CGameWorld.GetMap().m_iId != 2002 && IcCommonUIManager.Instance.FightUIMessageManage != null)
                    IcCommonUIManager.Instance.FightUIMessageManage.UpdateFightServant(false);   //update

                if (servant.m_iZhenIndex == (int)eFormationPos.FRIEND_FIRST) {
                    CGameWorld.MainRole().RandSendMainSkillInfo(servant);
                }
            } else if (servant.m_iHelpIndex >= 0 &&
                       servant.m_iHelpIndex <= (int)eHelpFormationPos.HELP_FRIEND_THIRD) {
                CGameWorld.MainRole().m_pHelpServant[servant.m_iHelpIndex] = servant;
            }

        } break;
        case (int)eViewCmd.SEE_HELP_JIANG:
            // This command reads nothing more and re-initialises all of the main role's help
            // jiang.
            CGameWorld.MainRole().InitAllHelpJiang();
            break;
        case (int)eViewCmd.SEE_DROP_ITEM: {
            // A drop item that fails to read returns false; one that reads while no map exists is
            // not added anywhere.
            CIsObject pDropItem = new CIsObject();
            if (pDropItem.ReadSeeInfo(pPacket) == false)
                return false;
            if (CGameWorld.GetMap() != null)
                CGameWorld.GetMap().AddDropItem(pDropItem);
        } break;
        case (int)eViewCmd.SEE_SCENE_SKILL: {
            // A scene skill carries an int id, a shape short and two x, y pairs of shorts, all
            // passed to the map unchanged.
            long unkId = (long)pPacket.ReadInt();
            int shape = (int)pPacket.ReadShort();
            int fPosX = (int)pPacket.ReadShort();
            int fPosY = (int)pPacket.ReadShort();
            int cPosX = (int)pPacket.ReadShort();
            int cPosY = (int)pPacket.ReadShort();
            if (CGameWorld.GetMap() != null)
                CGameWorld.GetMap().AddSceneSkill(unkId, shape, fPosX, fPosY, cPosX, cPosY);
        } break;
        default:
            IcLog.LogError(string.Format("unhandled RecvBeginSee command = {0}", iCmdType));
            break;
        }
        return true;
    }

    public bool RecvEndSee(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int iCmdType = (int)pPacket.ReadSByte();
        switch (iCmdType) {
        case (int)eViewCmd.SEE_PLAYER: {
            int iId = pPacket.ReadInt();
            IcRole role = CGameWorld.GetRoleManager().GetRole(iId);
            // A known role gets a forced delete time ten seconds after now. A role in the die
            // animator state disappears, a role marked m_bHitStateDead by RecvUseSkill is left to
            // its death handling, and any other role plays its death when m_bDeadAni is set or is
            // deleted; the surround processor drops it in every case.
            if (role != null) {
                if (role.GetPlayerType() == ERoleType.EROLE_NPC) {
                    CGameWorld.GetUIManager().GetNpcTaskManage().RemoveRoleTask(role.m_iId);
                }
                // 强制等待10s
                role.m_endseeForceDeleteTime = Time.time + 10;
                if (role.IsInState(eAnimatorState.die)) // 特殊死亡状态 一般是isObject
                    role.Disappear();
                else if (!role.m_bHitStateDead) {
                    if (role.m_bDeadAni)
                        role.Dead(role.m_bDeadAni);
                    else
                        role.Delete();
                }
                // @ surround remove
                IcSurroundProcessor.instance.Remove(role);
            }
        } break;
        case (int)eViewCmd.SEE_SERVANT:
            IcLog.LogError(string.Format("unhandled RecvEndSee command = {0}", (int)eViewCmd.SEE_SERVANT));
            break;
        case (int)eViewCmd.SEE_DROP_ITEM: {
            int iUnkId = pPacket.ReadInt();
            if (CGameWorld.GetMap() != null)
                CGameWorld.GetMap().RemoveDropItem(iUnkId);
        } break;
        case (int)eViewCmd.SEE_SCENE_SKILL: {
            // Scene skills are removed by the same int id RecvBeginSee added them with.
            long unkId = (long)pPacket.ReadInt();
            if (CGameWorld.GetMap() != null)
                CGameWorld.GetMap().RemoveSceneSkill(unkId);
        } break;
        default:
            IcLog.LogError(string.Format("unhandled RecvEndSee command = {0}", iCmdType));
            break;
        }
        return true;
    }


    private CBaseSkill GetUseSkill(int skillId)
    {
        // find from skill container
        CBaseSkill skill = null;
        // Looks only in the fight role's skill container, giving null when the container or the
        // skill is missing.
        CSkillContainer container = CGameWorld.FightRole().GetPSkill();
        if (container != null)
            skill = container.FindSkill(skillId);
        return skill;
    }

    public CBaseSkill GetRecvSkill(int skillId, int skillLvl, IcRole role, bool bJifa)
    {
        CBaseSkill skill = null;
        // The fight role's own non-bJiFa casts use the instance in its container, so its state is
        // shared with local use. All other casts set the caster as host on the shared global skill
        // and then make a temporary copy at the received level; null comes back when the skill is
        // not found.
        if (role == CGameWorld.FightRole() && !bJifa) {
            CSkillContainer container = CGameWorld.FightRole().GetPSkill();
            if (container != null)
                skill = container.FindSkill(skillId);
        } else {
            CBaseSkill globalSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
            if (globalSkill != null) {
                globalSkill.SetHost(role);
                skill = globalSkill.CreateTmpCopy(skillLvl);
            }
        }
        return skill;
    }


    /// <summary>
    /// get role by roleid
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    private IcRole GetRole(long roleId)
    {
        IcRole role = null;
        // The main role's id resolves to the fight role rather than the main role object; every
        // other id goes to the role manager.
        if (roleId == CGameWorld.MainRole().GetId()) {
            role = CGameWorld.FightRole();
        } else {
            role = CGameWorld.GetRoleManager().GetRole(roleId);
        }
        return role;
    }
}
