// Stand-in of the game's scene server: recruiting a hero for its soul stones.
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
    }
}
