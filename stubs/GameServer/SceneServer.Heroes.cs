// Stand-in of the game's scene server: recruiting a hero for its soul stones, its star and quality.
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
    }
}
