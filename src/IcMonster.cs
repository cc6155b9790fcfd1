/*
 * Monster skill choice and death handling on top of IcRole. SelectSkillByAI tries HP-triggered
 * skills while temporary HP is below the HP attribute, then falls back to RandomUseSkill.
 * SelectCureSkill checks one entry of the use-skill list per call, cycling through it. OnPreDead
 * and OnDead skip collection roles and run the base handlers. What follows depends on a positive
 * "slowMotion" extra value, online state and whether the map runs a client fight: kill reports,
 * star events, camera focus or the map's fight-ending call. Command ids above 10000 run in
 * OnPreDead's slow-motion path, and the rest run in OnDead.
 */
using UnityEngine;

public class IcMonster : IcRole
{
    private int m_curCureSkillIdx = 0;//治疗很重要、要从0开始依次判断技能是否有效（技能列表都是随机排序的）

    public override CBaseSkill SelectSkillByAI()
    {
        CBaseSkill ret = null;

        float cur = 0, total = 0;

        //血量触发技能
        if (GetTmpAttr((int)IPD.HP) < GetAttr((int)IPD.HP))
        {
            for (int i = 0; i < m_pHpTriggerSkill.Count; ++i)
            {
                stHpTriggerSkillInfo info = m_pHpTriggerSkill[i];
                // A skill qualifies when HP is at or below hpRate percent of max HP, for example
                // 300 or less of 1000 at hpRate 30, and a roll of 0 to 99 is below triggerRate, so
                // 100 always passes and 0 never does.
                if (info.skill != null && GetAttr((int)IPD.HP) <= GetAttr((int)IPD.MAX_HP) * info.hpRate / 100 && UnityEngine.Random.Range(0, 100) < info.triggerRate)
                {
                    bool isCooling = info.skill.GetCoolDownState(out cur, out total);
                    if (isCooling)
                    {
                        continue;
                    }

                    info.skill.SetHost(this);

                    if (info.skill.TryUseSkill(false) == 0)
                        ret = info.skill;

                    // The loop stops at the first qualifying skill that is not cooling even if
                    // TryUseSkill returns nonzero. In that case ret stays null and a random skill
                    // is chosen.
                    break;
                }
            }
        }

        if (ret == null)
        {
            ret = RandomUseSkill();
        }

        return ret;
    }

    public override CBaseSkill SelectCureSkill()
    {
        if(m_oUseSkill == null || m_oUseSkill.Count < 1)
            return null;

        int nSkillNum =m_oUseSkill.Count;
        // The modulo keeps the index in range if the list shrank, for example index 3 with 3
        // skills becomes 0.
        m_curCureSkillIdx %= nSkillNum;
        // The index advances even when the skill is rejected, so a caller needing a cure must call
        // repeatedly to scan the list.
        CBaseSkill oaSkill = m_oUseSkill[m_curCureSkillIdx++];

        float cur, total;
        if (oaSkill != null && oaSkill.IsCure() && !oaSkill.GetCoolDownState(out cur, out total))
            return oaSkill;
        else
            return null;
    }

    public override void OnPreDead()
    {
        if(GetPlayerType() == ERoleType.EROLE_COLLECTION) //不处理NPC
            return ;

        base.OnPreDead();
        CBaseMap map = CGameWorld.GetMap();
        // Online handling applies only to client dungeon maps that are not Lou maps.
        bool online = CGameWorld.IsGameOnline() && map != null && map.IsClientDungeonMap() && !map.IsLouMap();
        bool slowMotion = (m_extraData != null) && 0 < m_extraData.GetInt("slowMotion");
        if (slowMotion)
        {
            // With all fight servants dead, star events, the camera or command step and the online
            // wait state are all skipped.
            if (CGameWorld.MainRole().IsAllFightServantDead())
                return;
            if (!map.ClientFight)
            {
                map.DoStarEvent(eStarEventType.EventBossTime, GetTypeId(), map.FightUseTime);
                map.DoStarEvent(eStarEventType.EventPassMap, map.m_iId, 0);
                map.DoStarEvent(eStarEventType.EventPlayerHp, CGameWorld.MainRole().GetMinHpRateByFightList(), 0);
                if (map.IsMonsterAllDead())
                {
                    map.DoStarEvent(eStarEventType.EventLastDead, 0, 0);
                }

                // Command 0 focuses the camera on this monster. Ids above 10000 run here, and
                // other nonzero ids are left to OnDead.
                if (GetCommandOnDead() == 0)
                {
                    CGameWorld.GetSceneManager().CameraFocus(this, 0.3f, 8f, 1f, 2f, 1f);
                }
                else if (GetCommandOnDead() > 10000)
                {
                    IcCmdParser.instance.Excecute(GetCommandOnDead());
                }
            }
            if (online)
            {
                //服务器等客户端全部导表
                map.m_bShowReconnectWaitingUI = true;
                // Marks every monster dead and stops servant auto-fight while waiting for the
                // server.
                map.MakeMonsterAllDead(true);
                CGameWorld.MainRole().SetFightServantAutoFight(false);
            }
        }
        else if (online && !map.ClientFight)
        {
            // Without slow motion, the kill is reported right away with 0 as the last argument.
            // The slow-motion path reports it in OnDead with the finished star event count
            // instead.
            int serverX = 0;
            int serverY = 0;
            Vector3 deadpos = GetPosition();
            CGameWorld.GetSceneManager().GetServerPosition( deadpos, out serverX, out serverY );
            CGameWorld.GetGameHandler().SendDungeonKillMonster(map.m_iId, m_iBornTypeId, serverX, serverY, 0);
            map.DoStarEvent(eStarEventType.EventKillMonster, GetTypeId(), 0);

            // Boxes raise both the kill-monster and the kill-box events.
            if (GetPlayerType() == ERoleType.ROLE_BOX)
            {
                map.DoStarEvent(eStarEventType.EventKillBox, GetTypeId(), 0);
            }
        }
    }

    public override void OnDead()
    {
        if (GetPlayerType() == ERoleType.EROLE_COLLECTION) //不处理NPC
            return;

        base.OnDead();
        bool slowMotion = (m_extraData != null) && 0 < m_extraData.GetInt("slowMotion");
        if (slowMotion)
        {    //slowmotion为原来waitingUI状态
            CBaseMap map = CGameWorld.GetMap();
            if (CGameWorld.IsGameOnline() && map != null && map.IsClientDungeonMap() && !map.IsLouMap() && !map.ClientFight)
            {
                // The number of finished star events is sent as the kill result.
                sbyte results = map.GetFinishedStarEventNum();
                Vector3 dst = GetPosition(); 
                int serverX = 0;
                int serverY = 0;
                CGameWorld.GetSceneManager().GetServerPosition(dst, out serverX, out serverY );
                CGameWorld.GetGameHandler().SendDungeonKillMonster(map.m_iId, m_iBornTypeId, serverX, serverY, results);

            }
            // A client fight ends through the first matching map kind. Trial (ShiLian), then
            // YuanZheng, then dungeon, and otherwise the player returns to the city.
            if (map.ClientFight)
            {
                IcLog.Log("client fight end !");
                if (map.IsShiLianMap())
                {
                    map.ShiLianEnd(true);
                }
                else if (map.IsYuanZhengMap())
                {
                    map.YuanZhengEnd(true);
                }
                else if (map.IsDungeonMap())
                {
                    CGameWorld.MainRole().SendFightWinMijing();
                }
                else
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
        }
        // The trial tower's floor is won with the death of its last monster.
        CBaseMap louMap = CGameWorld.GetMap();
        if (louMap != null && louMap.IsLouMap() && louMap.IsMonsterAllDead())
        {
            louMap.LouEnd();
        }
        // Ids up to 10000, including 0, are executed here on every non-collection death.
        if (GetCommandOnDead() <= 10000)
        {
            IcCmdParser.instance.Excecute(GetCommandOnDead());
        }
    }
}
