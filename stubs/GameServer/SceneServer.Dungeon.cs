// Stand-in of the game's scene server: changing maps, the dungeons (entering with their enemies,
// the kills and the clear the client's fight reports, leaving), sweeps and the chapter chests.
// The fight itself runs on the client; this side only checks and pays.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        const int MaxStars = 3;

        /// <summary>
        /// CG_SCENE_OPERATER / Code_ChangeSceneReq (from map, to map, entrance): a city is entered
        /// at once (CHANGE_SCENE_ETOMAP), a dungeon after its level and stamina are checked.
        /// </summary>
        void OnChangeScene(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            req.ReadShort();
            int to = req.ReadShort();
            req.ReadShort();
            MapInfo map = m_tables.FindMap(to);
            if (map == null)
            {
                ClientLink.Log(string.Format("scene: no map {0} to change to", to));
                DungeonMessage(link, EToClientMsg.Msg_Fail);
                return;
            }
            if (map.Type == eMapType.MAP_TYPE_CITY)
            {
                SendToCity(link, role, map);
                return;
            }
            if (map.Sub == eMapTypeSub.eMapTypeSub_Lou)
            {
                EnterTower(link, role, map);
                return;
            }
            if (map.Sub == eMapTypeSub.MapSub_WorldBoss && !BossAwake(map))
            {
                ClientLink.Log(string.Format("scene: {0} is refused boss map {1} out of its hours", role.Name, map.Id));
                DungeonMessage(link, EToClientMsg.Msg_Err_Time);
                return;
            }
            if (map.Id == LoginServer.CrystalMap && role.GuildId == 0)
            {
                DungeonMessage(link, EToClientMsg.Msg_Err_NoGuild);
                return;
            }
            EnterDungeon(link, role, map);
        }

        /// <summary>
        /// DUNGEON_ENTER: the map id, then the fight's enemies as IcSceneManager.ReadFightBaseInfo
        /// reads them (count, then handle, type, x, z and whether the fight ends with it).
        /// </summary>
        void EnterDungeon(ClientLink link, RoleData role, MapInfo map)
        {
            DungeonTables tables = m_tables.Dungeons;
            if (role.Level < tables.IntoLevel(map.Id))
            {
                DungeonMessage(link, EToClientMsg.Msg_Err_Lvl);
                return;
            }
            if (role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili] < map.Exhaustion)
            {
                DungeonMessage(link, EToClientMsg.Msg_Err_TiLi);
                return;
            }
            if (!TakeDayTry(link, role, map))
            {
                return;
            }
            SendSeeLeave(link, role);
            role.Dungeon.MapId = map.Id;
            role.Dungeon.Settled = false;
            role.Dungeon.Fallen = false;
            role.Dungeon.Cards = null;
            List<MapMonster> monsters = tables.FindMonsters(map.Id);
            CG_CmdPacket enter = ClientLink.Reply(1115);
            enter.WriteByte(SMsgDungeon.DUNGEON_ENTER);
            enter.WriteShort(map.Id);
            enter.WriteByte(monsters.Count);
            foreach (MapMonster monster in monsters)
            {
                enter.WriteShort(monster.Handle);
                enter.WriteShort(monster.TypeId);
                enter.WriteShort(monster.X);
                enter.WriteShort(monster.Z);
                enter.WriteByte(monster.End ? 1 : 0);
            }
            link.Send(enter);
            ClientLink.Log(string.Format("scene: {0} enters dungeon {1} ({2} enemies)", role.Name, map.Id, monsters.Count));
        }

        /// <summary>CHANGE_SCENE_ETOMAP: the city and the position on it (the last one kept there).</summary>
        void SendToCity(ClientLink link, RoleData role, MapInfo city)
        {
            if (role.Dungeon.MapId == GameDefine_Globe.MAP_TRIAL_TOWER_ID)
            {
                SendTowerEnd(link, role);
            }
            role.Dungeon.MapId = 0;
            if (role.MapId != city.Id)
            {
                role.PosX = role.PosZ = 0;
            }
            role.MapId = city.Id;
            CG_CmdPacket change = ClientLink.Reply(1038);
            change.WriteByte(SMsgChangeScene.CHANGE_SCENE_ETOMAP);
            change.WriteShort(city.Id);
            change.WriteShort(PosX(role));
            change.WriteShort(PosZ(role));
            link.Send(change);
            SendSeeOnEntry(link, role);
        }

        /// <summary>A hero that knows no skill yet knows those of its type (level 1): it fights with them.</summary>
        void GiveTypeSkills(HeroData hero)
        {
            List<int> skills;
            if (hero.Skills.Count > 0 || !m_tables.RoleSkills.TryGetValue(hero.TypeId, out skills))
            {
                return;
            }
            foreach (int skill in skills)
            {
                hero.Skills.Add(new int[] { skill, 1 });
            }
        }

        /// <summary>DUNGEON_C_ROB: a result code the client shows as a tip.</summary>
        void DungeonMessage(ClientLink link, EToClientMsg msg)
        {
            CG_CmdPacket ret = ClientLink.Reply(1115);
            ret.WriteByte(SMsgDungeon.DUNGEON_C_ROB);
            ret.WriteByte((int)msg);
            link.Send(ret);
        }

        void OnDungeonRequest(ClientLink link, RoleData role, int sub, CG_CmdPacket req)
        {
            switch (sub)
            {
                case (int)cg_dungeon_opcode.Code_FinishTask:
                    OnKillOrClear(link, role, req);
                    break;
                case (int)cg_dungeon_opcode.Code_LeaveReq:
                    req.ReadShort();
                    MapInfo city = m_tables.FindMap(role.MapId);
                    if (city == null || city.Type != eMapType.MAP_TYPE_CITY)
                    {
                        city = m_tables.FindCity();
                    }
                    if (city != null)
                    {
                        SendToCity(link, role, city);
                    }
                    break;
                case (int)cg_dungeon_opcode.Code_SaoDangReq:
                    OnSaoDang(link, role, req.ReadShort(), req.ReadSByte());
                    break;
                case (int)cg_dungeon_opcode.Code_ChapterAwardReq:
                    OnChapterChest(link, role, req.ReadShort(), req.ReadSByte());
                    break;
                case (int)cg_dungeon_opcode.Code_ChallengeSelectReq:
                    {
                        HeroData hero = role.FindHero(req.ReadInt());
                        CG_CmdPacket ret = ClientLink.Reply(1116);
                        ret.WriteByte(1);
                        ret.WriteByte((int)(hero != null ? EToClientMsg.Msg_Succes : EToClientMsg.Msg_Err_Servant));
                        if (hero != null)
                        {
                            ret.WriteInt(hero.DataId);
                        }
                        link.Send(ret);
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("scene: dungeon request {0} not handled", sub));
                    break;
            }
        }

        /// <summary>
        /// Code_FinishTask (map id, stars, creature type, x, z): no stars is one kill; stars is the
        /// clear (the last enemy's kill), which records the stars, takes the stamina, pays the
        /// map's experience and money and answers DUNGEON_RESULT_OK (map id, stars, exp, money)
        /// after the new stars (PLAYER_UPDATE_CARD_ONE: gate, stars, wins). A clear sent again
        /// (the client repeats it until answered) gets the same answer without a second pay.
        /// </summary>
        void OnKillOrClear(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            int mapId = req.ReadShort();
            int stars = Math.Max(0, Math.Min(MaxStars, (int)req.ReadSByte()));
            int typeId = req.ReadShort();
            if (role.Dungeon.MapId != mapId)
            {
                ClientLink.Log(string.Format("scene: {0} reports map {1} but is not in it", role.Name, mapId));
                return;
            }
            MapInfo map = m_tables.FindMap(mapId);
            int exp = map != null ? map.AwardExp : 0;
            int money = map != null ? map.AwardMoney : 0;
            if (stars == 0 && (role.Dungeon.Settled || !IsEscortSkip(map, typeId)))
            {
                // Those that fall with the last one are reported after the clear: they count too.
                CountKill(link, role, typeId, 1);
                return;
            }
            if (!role.Dungeon.Settled)
            {
                CountKill(link, role, typeId, 1);
                role.Dungeon.Settled = true;
                int oldStars;
                role.Dungeons.TryGetValue(mapId, out oldStars);
                role.Dungeons[mapId] = Math.Max(oldStars, stars);
                if (map != null && map.Exhaustion > 0)
                {
                    int tili = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili];
                    role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili] = Math.Max(0, tili - map.Exhaustion);
                    SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_Tili);
                }
                PayExpAndMoney(link, role, exp, money);
                ClientLink.Log(string.Format("scene: {0} clears dungeon {1} with {2} stars", role.Name, mapId, stars));
                if (map != null && map.Sub == eMapTypeSub.MapSub_WorldBoss)
                {
                    AddBossDamage(link, role, mapId, typeId);
                    if (mapId == LoginServer.CrystalMap)
                    {
                        Login.TakeCrystal(role);
                    }
                    AddHuoYue(link, role, EHuoYueType.HUOYUE_WorldBoss);
                }
                if (map != null && map.Sub == eMapTypeSub.eMapTypeSub_Dungeon)
                {
                    AddHuoYue(link, role, EHuoYueType.HUOYUE_Challenge);
                }
                if (map != null && map.Sub == eMapTypeSub.eMapTypeSub_CourageSea)
                {
                    SettleCourage(link, role, map, stars);
                }
            }
            CG_CmdPacket card = ClientLink.Reply(1014);
            card.WriteByte(SMsgPlayer.PLAYER_UPDATE_CARD_ONE);
            card.WriteShort(mapId);
            card.WriteByte(role.Dungeons[mapId]);
            card.WriteByte(1);
            link.Send(card);

            CG_CmdPacket result = ClientLink.Reply(1115);
            result.WriteByte(SMsgDungeon.DUNGEON_RESULT_OK);
            result.WriteShort(mapId);
            result.WriteByte(stars);
            result.WriteInt(exp);
            result.WriteInt(money);
            link.Send(result);
        }

        /// <summary>Money to the role, experience to each hero of the formation.</summary>
        void PayExpAndMoney(ClientLink link, RoleData role, int exp, int money)
        {
            if (money > 0)
            {
                AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, money);
            }
            if (exp > 0)
            {
                foreach (HeroData hero in role.Heroes)
                {
                    if (hero.ZhenIndex >= 0)
                    {
                        AddHeroExp(link, role, hero, exp);
                    }
                }
            }
        }

        /// <summary>
        /// Code_SaoDangReq (map id, count): a stage cleared with three stars is swept count times
        /// for its stamina; each sweep pays like a clear and counts its enemies as killed. Answered
        /// by DUNGEON_QUICK_FIGHT: result, then map id, count, experience and money.
        /// </summary>
        void OnSaoDang(ClientLink link, RoleData role, int mapId, int count)
        {
            MapInfo map = m_tables.FindMap(mapId);
            int stars;
            role.Dungeons.TryGetValue(mapId, out stars);
            EToClientMsg msg = EToClientMsg.Msg_Succes;
            count = Math.Max(1, count);
            if (map == null)
            {
                msg = EToClientMsg.Msg_Fail;
            }
            else if (stars < MaxStars)
            {
                msg = EToClientMsg.Msg_Err_MapStar;
            }
            else if (role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili] < map.Exhaustion * count)
            {
                msg = EToClientMsg.Msg_Err_TiLi;
            }
            CG_CmdPacket ret = ClientLink.Reply(1115);
            ret.WriteByte(SMsgDungeon.DUNGEON_QUICK_FIGHT);
            ret.WriteByte((int)msg);
            if (msg != EToClientMsg.Msg_Succes)
            {
                link.Send(ret);
                return;
            }
            if (map.Exhaustion > 0)
            {
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili] -= map.Exhaustion * count;
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_Tili);
            }
            PayExpAndMoney(link, role, map.AwardExp * count, map.AwardMoney * count);
            foreach (MapMonster monster in m_tables.Dungeons.FindMonsters(mapId))
            {
                CountKill(link, role, monster.TypeId, count);
            }
            ret.WriteShort(mapId);
            ret.WriteByte(count);
            ret.WriteInt(map.AwardExp * count);
            ret.WriteInt(map.AwardMoney * count);
            link.Send(ret);
        }

        /// <summary>
        /// Code_ChapterAwardReq (chapter, chest): chest n needs (n + 1) stars per stage of the
        /// chapter (IcWorldMap.GetBaoXiangStarNum) and is given once: money, diamonds and items.
        /// Answered by DUNGEON_RAND_SHOW with the result.
        /// </summary>
        void OnChapterChest(ClientLink link, RoleData role, int landId, int index)
        {
            DungeonTables tables = m_tables.Dungeons;
            List<int> stages;
            ChapterChest[] chests;
            EToClientMsg msg = EToClientMsg.Msg_Succes;
            int taken;
            role.Dungeon.Chests.TryGetValue(landId, out taken);
            if (!tables.Chapters.TryGetValue(landId, out stages) || !tables.Chests.TryGetValue(landId, out chests)
                || index < 0 || index >= chests.Length)
            {
                msg = EToClientMsg.Msg_Fail;
                chests = null;
            }
            else if ((taken & (1 << index)) != 0)
            {
                msg = EToClientMsg.Msg_Err_Already;
            }
            else
            {
                int have = 0;
                foreach (int stage in stages)
                {
                    int stars;
                    role.Dungeons.TryGetValue(stage, out stars);
                    have += stars;
                }
                if (have < stages.Count * (index + 1))
                {
                    msg = EToClientMsg.Msg_Err_ChapterStar;
                }
                else if (role.Bag().Count + chests[index].Items.Count > BagSlots + role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_BagExtra])
                {
                    msg = EToClientMsg.Msg_Err_FullBag;
                }
            }
            if (msg == EToClientMsg.Msg_Succes)
            {
                ChapterChest chest = chests[index];
                role.Dungeon.Chests[landId] = taken | (1 << index);
                if (chest.Money > 0)
                {
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, chest.Money);
                }
                if (chest.VipMoney > 0)
                {
                    role.VipMoney += chest.VipMoney;
                    SendVipMoney(link, role);
                }
                foreach (int[] item in chest.Items)
                {
                    AddItem(role, item[0], item[1], link);
                }
            }
            CG_CmdPacket ret = ClientLink.Reply(1115);
            ret.WriteByte(SMsgDungeon.DUNGEON_RAND_SHOW);
            ret.WriteByte((int)msg);
            link.Send(ret);
        }
    }
}
