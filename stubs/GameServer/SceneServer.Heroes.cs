// Stand-in of the game's scene server: recruiting a hero for its soul stones, its star, quality, soul binding and favor.
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>Soul stones a recruit costs: IcRoleInfo.GetNeedDebrisNumByStar() of a new hero (star 0).</summary>
        const int RecruitStones = 10;

        /// <summary>
        /// ECD_ADD_SERVANT for a type the role lacks: a zhaomu type recruited by fragments takes its
        /// soul stones and joins; answered by SEE_SERVANT for it, then 1006 /
        /// PET_CMD_ZHAOLAI_SERVANT_SHOW (result, the hero's data id).
        /// </summary>
        void RecruitHero(ClientLink link, RoleData role, int typeId)
        {
            int stones;
            CG_CmdPacket show = ClientLink.Reply(1006);
            show.WriteByte(SMsgPet.PET_CMD_ZHAOLAI_SERVANT_SHOW);
            if (!m_tables.HeroDebris.TryGetValue(typeId, out stones))
            {
                show.WriteByte((int)EToClientMsg.Msg_Err_Servant);
            }
            else if (!TakeItem(link, role, stones, RecruitStones))
            {
                show.WriteByte((int)EToClientMsg.Msg_Err_NoDebris);
            }
            else
            {
                HeroData hero = m_store.AddHero(role, typeId, HeroName(typeId));
                SendHero(link, role, hero);
                show.WriteByte((int)EToClientMsg.Msg_Succes);
                show.WriteInt(hero.DataId);
            }
            link.Send(show);
        }

        /// <summary>Soul stones of each star-up by the star held: IcRoleInfo.GetNeedDebrisNumByStar(star).</summary>
        static readonly int[] StarStones = { 50, 150, 450, 800 };

        /// <summary>
        /// ECD_HERO_UPSTAR: the checks of CRoleManager.SendHeroLvlStar (stones, the top star, ten
        /// qualities a star); the stones are taken. Answered by 1006 / PET_CMD_UPSTAR: Msg_Succes,
        /// data id, new star, opened skill (0); or the error.
        /// </summary>
        void UpStarHero(ClientLink link, RoleData role, HeroData hero)
        {
            CG_CmdPacket star = ClientLink.Reply(1006);
            star.WriteByte(SMsgPet.PET_CMD_UPSTAR);
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (hero == null)
            {
                err = EToClientMsg.Msg_Err_Servant;
            }
            else if (hero.Star >= (int)EStarLvl.ESTAR_MAX - 1 || hero.Star >= StarStones.Length)
            {
                err = EToClientMsg.Msg_Err_FullStar;
            }
            else if (hero.Quality < (hero.Star + 1) * (int)EStarLvl.ESTAR_STEP)
            {
                err = EToClientMsg.Msg_Err_Quality;
            }
            else if (!TakeItem(link, role, HeroDebris(hero), StarStones[hero.Star]))
            {
                err = EToClientMsg.Msg_Err_NoDebris;
            }
            star.WriteByte((int)err);
            if (err == EToClientMsg.Msg_Succes)
            {
                hero.Star++;
                star.WriteInt(hero.DataId);
                star.WriteByte(hero.Star);
                star.WriteShort(0);
            }
            link.Send(star);
        }

        Dictionary<int, int[]> m_qualityRows;

        /// <summary>
        /// ECD_HERO_UPQZL: the rolequality row of the hero's quality (open level, two item/count
        /// pairs, money), the same checks as IcAttributeJinjieUI (the level, ten qualities a star);
        /// the items and money are taken. Answered by 1006 / PET_CMD_UPGRADE: Msg_None, data id,
        /// new quality, opened skill (0); or the error.
        /// </summary>
        void AdvanceHero(ClientLink link, RoleData role, HeroData hero)
        {
            m_qualityRows = m_qualityRows ?? m_tables.IntRows("otherdata/attrres/rolequality");
            int[] row = null;
            if (hero != null)
            {
                m_qualityRows.TryGetValue(hero.Quality, out row);
            }
            CG_CmdPacket up = ClientLink.Reply(1006);
            up.WriteByte(SMsgPet.PET_CMD_UPGRADE);
            EToClientMsg err = EToClientMsg.Msg_None;
            if (hero == null)
            {
                err = EToClientMsg.Msg_Err_Servant;
            }
            else if (row == null || row.Length < 6)
            {
                err = EToClientMsg.Msg_Err_MaxLvl;
            }
            else if (hero.Level < row[0])
            {
                err = EToClientMsg.Msg_Err_Lvl;
            }
            else if (hero.Quality >= (hero.Star + 1) * 10)
            {
                err = EToClientMsg.Msg_Err_Star;
            }
            else if (role.CountItem(row[1]) < row[2] || role.CountItem(row[3]) < row[4])
            {
                err = EToClientMsg.Msg_Err_Item;
            }
            else if (role.Money < row[5])
            {
                err = EToClientMsg.Msg_Err_Gold;
            }
            up.WriteByte((int)err);
            if (err == EToClientMsg.Msg_None)
            {
                TakeItem(link, role, row[1], row[2]);
                TakeItem(link, role, row[3], row[4]);
                AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, -row[5]);
                hero.Quality++;
                up.WriteInt(hero.DataId);
                up.WriteByte(hero.Quality);
                up.WriteShort(0);
            }
            link.Send(up);
        }

        Dictionary<int, int[]> m_zhuHunCosts;

        /// <summary>
        /// 977 / 96 (hero data id): one soul binding, as IcZhuHunDisplay checks it (the zhuhuncost
        /// row of the next level: soul stones, gold, success rate; no higher than the hero's level).
        /// A success takes the stones and gold and raises the level; a failure takes nothing and
        /// counts, and the tenth is sure. Answered by 977 / EVENT_C_LEVEL_UP_HALO: Msg_Succes, data
        /// id, soul level, 1 when it rose, failures; or the error.
        /// </summary>
        void OnHeroEvent(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role != null && sub == (int)EActSubCmd.EActSubCmd_TowerFloor)
            {
                OnTowerFloor(link, role, req.ReadShort());
                return;
            }
            if (role != null && sub == (int)ERoleCmdEx.ERoleCmdEx_MijingMessage)
            {
                OnMiJing(link, role, req);
                return;
            }
            if (role != null && sub == (int)EActSubCmd.EActSubCmd_TowerReset)
            {
                OnTowerReset(link, role);
                return;
            }
            if (role != null && (sub == (int)Net_GM_Cmd.GM_OPERATOR_BEGIN_TIME || sub == (int)EActSubCmd.EActSubCmd_YuanZheng || sub == 102))
            {
                OnYuanZheng(link, sub, req);
                return;
            }
            if (role == null || sub != 96)
            {
                ClientLink.Log(string.Format("scene: event request {0} not handled", sub));
                return;
            }
            m_zhuHunCosts = m_zhuHunCosts ?? m_tables.IntRows("otherdata/attrres/zhuhuncost");
            HeroData hero = role.FindHero(req.ReadInt());
            int[] cost = null;
            int stones = 0;
            if (hero != null)
            {
                m_zhuHunCosts.TryGetValue(hero.ZhuHun + 1, out cost);
                m_tables.HeroDebris.TryGetValue(hero.TypeId, out stones);
            }
            EToClientMsg err = EToClientMsg.Msg_Succes;
            int have;
            role.Debris.TryGetValue(stones, out have);
            if (hero == null)
            {
                err = EToClientMsg.Msg_Err_Servant;
            }
            else if (cost == null || cost.Length < 3 || hero.ZhuHun >= hero.Level)
            {
                err = EToClientMsg.Msg_Err_MaxLvl;
            }
            else if (have < cost[0])
            {
                err = EToClientMsg.Msg_Err_NoDebris;
            }
            else if (role.Money < cost[1])
            {
                err = EToClientMsg.Msg_Err_Gold;
            }
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_C_LEVEL_UP_HALO);
            ret.WriteByte((int)err);
            if (err == EToClientMsg.Msg_Succes)
            {
                bool up = hero.ZhuHunFail >= 10 || m_random.Next(100) < cost[2];
                if (up)
                {
                    TakeItem(link, role, stones, cost[0]);
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, -cost[1]);
                    hero.ZhuHun++;
                    hero.ZhuHunFail = 0;
                }
                else
                {
                    hero.ZhuHunFail++;
                }
                ret.WriteInt(hero.DataId);
                ret.WriteInt(hero.ZhuHun);
                ret.WriteByte(up ? 1 : 0);
                ret.WriteByte(hero.ZhuHunFail);
            }
            link.Send(ret);
        }

        Dictionary<int, int[]> m_levelRows;

        /// <summary>
        /// Favor given to a hero: each favor level takes the playlevelup row's favor (as
        /// CRoleManager.GetFavorExe reads it), up to the hero's level; the client gets
        /// FAMILARITY_LVL and FAMILARITY, and the level in FAVOR too, then AllAttr to recount the
        /// hero (CountAttr adds FAVOR's favoraffect row).
        /// </summary>
        void AddFavor(ClientLink link, HeroData hero, int gain)
        {
            m_levelRows = m_levelRows ?? m_tables.IntRows("otherdata/attrres/playlevelup");
            hero.Favor += gain;
            int[] row;
            while (hero.FavorLvl < hero.Level && m_levelRows.TryGetValue(hero.FavorLvl + 1, out row) && row.Length > 1 && hero.Favor >= row[1])
            {
                hero.Favor -= row[1];
                hero.FavorLvl++;
            }
            SendHeroAttr(link, hero, (int)IPD.FAMILARITY_LVL, hero.FavorLvl);
            SendHeroAttr(link, hero, (int)IPD.FAMILARITY, hero.Favor);
            SendHeroAttr(link, hero, (int)IPD.FAVOR, hero.FavorLvl);
            SendHeroAttr(link, hero, ECreature.AllAttr, 0);
        }
    }
}
