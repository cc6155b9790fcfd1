// Stand-in of the game's scene server: the expedition, answered on 977. Sub 41 (the stage) opens
// it: EVENT_C_RED_SYS_BEGIN with the result, each hero's hp left (data id, percent; 0 ends), the
// hired hero (0) and the 16 monster hp values (0: whole). Sub 30 (stage, won, the heroes and their
// hp, or the monsters' hp on a loss) ends a fight: EVENT_C_RED_SYS_LE_FIGHT with the result, won,
// then on a win the monster hp values and the stage's awards (yuanzheng row: type/value pairs),
// and the next stage opens. Sub 102 starts over from stage 0 with whole heroes, once a day (the
// digit CTY_YuanzhengFresh of the day counters EPlayerDayEx_Get): EVENT_C_RED_SYS_RESET.
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>The digit of the day counters that holds the expedition's starts over left.</summary>
        public const int ExpeditionResetDigit = 100000;
        const int ExpeditionStages = 15;
        const int ExpeditionMonsterHps = 16;

        /// <summary>Each role's heroes' hp left on the expedition (percent), by hero data id.</summary>
        readonly Dictionary<int, Dictionary<int, int>> m_expeditionHp = new Dictionary<int, Dictionary<int, int>>();
        Dictionary<int, int[]> m_expeditionRows;

        void OnYuanZheng(ClientLink link, int sub, CG_CmdPacket req)
        {
            RoleData role = link.Role;
            m_expeditionRows = m_expeditionRows ?? m_tables.IntRows("otherdata/attrres/yuanzheng");
            Dictionary<int, int> hps;
            if (!m_expeditionHp.TryGetValue(role.DataId, out hps))
            {
                hps = new Dictionary<int, int>();
                m_expeditionHp[role.DataId] = hps;
            }
            int stage = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl];
            CG_CmdPacket ret = ClientLink.Reply(977);
            if (sub == (int)Net_GM_Cmd.GM_OPERATOR_BEGIN_TIME)
            {
                int asked = req.ReadSByte();
                int[] row;
                ret.WriteByte(SMsgNew_2_Event.EVENT_C_RED_SYS_BEGIN);
                if (asked != stage || !m_expeditionRows.TryGetValue(stage, out row))
                {
                    ret.WriteByte((int)EToClientMsg.Msg_Err_YZ_LVL);
                }
                else if (role.Level < row[0])
                {
                    ret.WriteByte((int)EToClientMsg.Msg_Err_Lvl);
                }
                else
                {
                    ret.WriteByte((int)EToClientMsg.Msg_Succes);
                    foreach (HeroData hero in role.Heroes)
                    {
                        int hp;
                        ret.WriteInt(hero.DataId);
                        ret.WriteByte(hps.TryGetValue(hero.DataId, out hp) ? hp : 100);
                    }
                    ret.WriteInt(0);
                    ret.WriteInt(role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_YZMcneaty]);
                    for (int i = 0; i < ExpeditionMonsterHps; i++)
                    {
                        ret.WriteInt(0);
                    }
                }
            }
            else if (sub == (int)EActSubCmd.EActSubCmd_YuanZheng)
            {
                int fought = req.ReadSByte();
                bool won = req.ReadSByte() != 0;
                int count = req.ReadSByte();
                Dictionary<int, int> left = new Dictionary<int, int>();
                for (int i = 0; i < count; i++)
                {
                    int dataId = req.ReadInt();
                    left[dataId] = won ? req.ReadSByte() : 0;
                }
                int[] row;
                ret.WriteByte(SMsgNew_2_Event.EVENT_C_RED_SYS_LE_FIGHT);
                if (fought != stage || !m_expeditionRows.TryGetValue(stage, out row))
                {
                    ret.WriteByte((int)EToClientMsg.Msg_Err_YZ_LVL);
                }
                else
                {
                    foreach (KeyValuePair<int, int> pair in left)
                    {
                        if (role.FindHero(pair.Key) != null)
                        {
                            hps[pair.Key] = pair.Value;
                        }
                    }
                    ret.WriteByte((int)EToClientMsg.Msg_Succes);
                    ret.WriteByte(won ? 1 : 0);
                    if (won)
                    {
                        SetExpeditionStage(role, stage + 1);
                        for (int i = 0; i < ExpeditionMonsterHps; i++)
                        {
                            ret.WriteInt(0);
                        }
                        // The row: minimum level, award count, five type/value pairs.
                        int awards = System.Math.Min(row[1], 5);
                        ret.WriteByte(awards);
                        for (int i = 0; i < awards; i++)
                        {
                            GiveAward(link, role, row[2 + i * 2], row[3 + i * 2]);
                            ret.WriteInt(row[2 + i * 2]);
                            ret.WriteInt(row[3 + i * 2]);
                        }
                    }
                }
            }
            else
            {
                int day = role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Get];
                ret.WriteByte(SMsgNew_2_Event.EVENT_C_RED_SYS_RESET);
                if (day / ExpeditionResetDigit % 10 < 1)
                {
                    ret.WriteByte((int)EToClientMsg.Msg_Err_NoYuanZheng);
                }
                else
                {
                    SetSave(role, (ESaveAttrIndex)EPlayerDayEx.EPlayerDayEx_Get, day - ExpeditionResetDigit);
                    hps.Clear();
                    SetExpeditionStage(role, 0);
                    ret.WriteByte((int)EToClientMsg.Msg_Succes);
                }
            }
            link.Send(ret);
        }

        /// <summary>The stage the expedition stands at, under each name the client reads it by.</summary>
        void SetExpeditionStage(RoleData role, int stage)
        {
            stage = System.Math.Min(stage, ExpeditionStages);
            SetSave(role, ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl, stage);
            SetSave(role, ESaveAttrIndex.ESaveAttrIndex_YuanZhengPass, stage);
            SetSave(role, ESaveAttrIndex.ESaveAttrIndex_YuanHao, stage);
        }

    }
}
