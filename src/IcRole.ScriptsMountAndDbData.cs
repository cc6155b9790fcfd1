/*
 * Adds Lua script triggers, fight-AI helpers, appearance copying, animator swaps for mounting and
 * packet readers to the role class. Both script triggers return early when the game is online on a
 * map that is not a client dungeon. Around the Lua call they point the shared
 * CGameWorld.g_ScriptRole at this role and then put the earlier value back. ReadDbFightInfo reads
 * the packet in a fixed order and hands off to ReadDbSkillInfo, the equip box and the gem reader
 * in turn, so the sender's layout must match that sequence field for field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class IcRole : CBaseCreature
{
	
	/// <summary>
	/// Reads the main role's level, not this role's: level 24 gives 0, and level 25 or above gives
	/// 3.
	/// </summary>
	public int GetMaxHelpIndex()
	{
        int level = CGameWorld.MainRole().GetLevel();
        if (level < 25)
            return 0;
        return 3;
	}
	
	/* 触发说话 */
	public bool RunLostHpScript()
	{
        // Online with no map loaded falls through, so the script still runs in that case.
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap() == false)
                return false;
        /* 获得当前血量 */
		int hp = GetAttr((int)IPD.HP);
		if (hp<=0)
		{
			return false;
		}
		
		/* 0-50醉酒, 25-75遗言 */
		for (int i=0; i<2; i++)
		{
			// Threshold in HP, scaled from MAX_HP; for example MAX_HP 1000 and a GetNewEvenNum
			// result of 50 give 1000/100*50 = 500.
			int percent = Mathf.RoundToInt(GetAttr((int)IPD.MAX_HP)/100f*GetNewEvenNum(i+3));
			
			// Each threshold fires once because its flag stays set here, and a call runs at most
			// one script, checking index 0 before index 1.
			if (m_bNewScriptValid[i] == false && hp <= percent)
			{
				m_bNewScriptValid[i] = true;				
	        	// The shared global points at this role only for the length of the Lua call, and
	        	// then the earlier role is put back.
	        	IcRole oldRole = CGameWorld.g_ScriptRole;				
	        	CGameWorld.g_ScriptRole = this;				
				IcLuaEngine.ExecLuaFile (string.Format("otherdata/lua/role/{0}/losehp{1}", GetTypeId(), i));
	        	CGameWorld.g_ScriptRole = oldRole;				
				return true;
			}
		}
		return false;
	}
	
	/* 触发技能施法 */
	public bool RunSkillScript()
	{
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap() == false)
                return false;
		/* 看看冷却没, 冷却了再放 */
		if (m_skillScriptRegulator != null && m_skillScriptRegulator.IsReady())
		{
        	// Runs only when a regulator exists and reports ready; with no regulator the skill
        	// script never runs.
        	IcRole oldRole = CGameWorld.g_ScriptRole;				
        	CGameWorld.g_ScriptRole = this;
			string path = string.Format("otherdata/lua/role/{0}/skill", GetTypeId());
			IcLuaEngine.ExecLuaFile (path);
        	CGameWorld.g_ScriptRole = oldRole;
			return true;
		}
		return false;
	}
	
	/* 停止AI */
	public void StopAI(float time)
	{
		if (m_fight != null)
		{
			m_fight.Wait(eRoleFightAIPhase.findTarget, time);
		}
	}
	
    public bool CopyRoleAppearance(IcRoleInfo pTmp)
    {
        if(pTmp == null)return false;

        m_roleShowData = pTmp.GetRoleShowData();
        if (m_roleShowData != null)
            m_roleShowData.showEquipTable.CopyTo(m_showType, 0); 
        Array.Clear(m_showEffect, 0, m_showEffect.Length);
        Array.Clear(m_showTypeOld, 0, m_showTypeOld.Length);
        Array.Clear(m_showEffectOld, 0, m_showEffectOld.Length);
        Array.Clear(m_showEffectOldNote, 0, m_showEffectOldNote.Length);
        m_footStep = pTmp.GetFootStep();
        return true;
    }

    public bool CopyRoleAppearance(IcRole pTmp, bool bIncludeEquip)
    {
        // Comparing as object gives a plain reference check that skips any overloaded equality on
        // the role types.
        if((object)pTmp == null)return false;

        m_roleShowData = pTmp.GetRoleShowData();
        Array.Clear(m_showEffect, 0, m_showEffect.Length);
        Array.Clear(m_showTypeOld, 0, m_showTypeOld.Length);
        Array.Clear(m_showEffectOld, 0, m_showEffectOld.Length);
        Array.Clear(m_showEffectOldNote, 0, m_showEffectOldNote.Length);
        m_footStep = pTmp.GetFootStep();

        if(bIncludeEquip){
            // Defaults are applied first, so the equipment slots copied below overwrite them.
            SetRoleShowToDefault();
            // Buffer.BlockCopy counts bytes, so sizeof(int)*7 is 28 bytes, which is the first
            // seven int entries of each array.
            Buffer.BlockCopy(pTmp.m_showType, 0, m_showType, 0, sizeof(int)*7);
            Buffer.BlockCopy(pTmp.m_showEffect, 0, m_showEffect, 0, sizeof(int)*7);
        }
        return true;
    }

	/*设置跟踪目标, 用于BOSS这种不是创建出来后就跟踪目标身边的情况
	 */
	public void SetFollowTarget(IcRole role)
	{
		if (m_fight != null && role != this)
		{
			// The second argument varies per call between 2.0 and 3.0.
			m_fight.SetFollowTarget (role, 2.0f + UnityEngine.Random.Range(0,1.0f));
		}
	}

	public void ClearFollowTarget()
	{
		if (m_fight != null)
		{
			m_fight.SetFollowTarget (null, 0);
		}
	}
	
	public void Mount(RuntimeAnimatorController controller)
	{
		// The state machine is reset only when SetAnimatorController returns true; Dismount
		// follows the same rule with RestoreAnimatorController.
		if (m_animator != null && m_animator.SetAnimatorController (controller))
		{
			ResetStateMachine(true);		
		}
	}

	public void Dismount()
	{		
		if (m_animator != null && m_animator.RestoreAnimatorController ())
		{
			ResetStateMachine(true);		
		}		
	}

	public bool IsNoDeleteRole
	{
		get {return m_isNoDeleteRole;}
		set	{m_isNoDeleteRole = value;}	
	}
    /*****
	//read db fight info
	**********************************/
    public void ReadDbFightInfo(CG_CmdPacket pPacket)
    {
		if(pPacket == null)return;
	
		// Field order is the name, then five signed bytes for energy, free attribute, nature, luck
		// and sex.
		SetName(pPacket.ReadString());
		SetAttr((int)IPD.ENPERY, pPacket.ReadSByte());//元气
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_FREEATTR, pPacket.ReadSByte());
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_NATURE, pPacket.ReadSByte());//性格
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_LUCKY, pPacket.ReadSByte());
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_SEX, pPacket.ReadSByte());
		
		// Derived attributes are recounted before skills and equipment are read.
		CountAttr();
		
		ReadDbSkillInfo(pPacket);//取技能列表
        GetEquipBox().ReadDBEquipInfo(pPacket, this);
        GetEquipBox().ClearAllItem(false);

        ReadServantGemByDB(pPacket);

        // HP starts full at the valid maximum once everything else is applied.
        SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));
    }

	/*****
	//read db skill info
	**********************************/
    public void ReadDbSkillInfo(CG_CmdPacket pPacket)
    {
		if(pPacket == null) return;
		
		// The count is a signed byte, so at most 127 entries; a negative count reads nothing.
		int iSkillCount = (int)pPacket.ReadSByte();
		for(int i = 0; i < iSkillCount; i++)
		{
			short tmpSkillId = pPacket.ReadShort();
			int tmpLevel = (int)pPacket.ReadSByte();
			// Each entry is a short skill id followed by a signed-byte level; skills found after
			// learning are appended to m_oUseSkill with no duplicate check.
			LearnSkill(tmpSkillId, tmpLevel);
			
			CBaseSkill skill = m_pSkillpack.FindSkill(tmpSkillId);
			if(skill != null)
				m_oUseSkill.Add(skill);			
		}

        IcServant servant = this as IcServant;
        if (servant != null)
            servant.SortActiveSkill();
	}

    /* 服务器发来的要求人物变身的消息 */
    public virtual bool ChangeType(int iType, bool changeBack)
    {
        // Only records the requested type and does not use changeBack here; subclasses may
        // override this.
        m_iChangeType = iType;
        return true;
    }

    public string GetTopInfo()
    {
        if (m_newTopInfo != null)
            return m_newTopInfo;
        else
            return base.GetTopInfo();
    }
	
	/* 读取AI数据, 设置到目标身上 */
	public void ReadBaseFightData(CG_CmdPacket pPacket)
	{
		/* 基础属性 */
		SetAttr((int)IPD.LEVEL, pPacket.ReadInt());				//等级
		// Twelve ints follow in pairs, base value then temporary value, for level, vit, str,
		// intellect, max HP and MIN.
		SetTmpAttr((int)IPD.LEVEL, pPacket.ReadInt());		//等级
		
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_VIT, pPacket.ReadInt());					//体力
		SetTmpAttr((int)eCreatureAttr.CREATURE_ATTR_VIT, pPacket.ReadInt());			//体力
		
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_STR, pPacket.ReadInt());				//力量
		SetTmpAttr((int)eCreatureAttr.CREATURE_ATTR_STR, pPacket.ReadInt());		//力量
		
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_INTELLECT, pPacket.ReadInt());		//智力
		SetTmpAttr((int)eCreatureAttr.CREATURE_ATTR_INTELLECT, pPacket.ReadInt());	//智力
		
		SetAttr((int)IPD.MAX_HP, pPacket.ReadInt());	//生命值上限
		SetTmpAttr((int)IPD.MAX_HP, pPacket.ReadInt());//生命值上限
		
		SetAttr((int)eCreatureAttr.CREATURE_ATTR_MIN, pPacket.ReadInt());					//敏捷
		SetTmpAttr((int)eCreatureAttr.CREATURE_ATTR_MIN, pPacket.ReadInt());			//敏捷
	}
	
	public void SetLiveTime(float liveTime)
	{
		// Stores an absolute deadline: at Time.time 100 with liveTime 30 it holds 130.
		m_iLiveTime = Time.time + liveTime;
	}
}
