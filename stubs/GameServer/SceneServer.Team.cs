// Stand-in of the game's scene server: the boss team invites (CMD_SOCIALITY / SO_INVITEJOIN,
// checked by the login server's boss teams) and a started boss team's members entering its map.
namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// SO_INVITEJOIN (friend, team id, boss id): the friend gets (result, inviter, team id, boss
        /// id), as IcTeamManager.ReadInviteMsg reads it; the inviter gets a refused invite's result.
        /// </summary>
        void OnSociality(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData me = link.Role;
            if (me == null || req.ReadSByte() != (int)ESociality.SO_INVITEJOIN)
            {
                return;
            }
            int friendId = req.ReadInt();
            int teamId = req.ReadInt();
            int bossId = req.ReadShort();
            EToClientMsg check = Login.InviteToBossTeam(me, friendId, teamId, bossId);
            ClientLink friend = FindLink(friendId);
            CG_CmdPacket invite = ClientLink.Reply((int)ECmdType.CMD_SOCIALITY);
            invite.WriteByte((int)ESociality.SO_INVITEJOIN);
            invite.WriteByte((int)check);
            if (check != EToClientMsg.Msg_Succes || friend == null)
            {
                link.Send(invite);
                return;
            }
            invite.WriteInt(me.DataId);
            invite.WriteInt(teamId);
            invite.WriteShort(bossId);
            friend.Send(invite);
            ClientLink.Log(string.Format("scene: {0} invites role {1} to boss team {2}", me.Name, friendId, teamId));
        }

        /// <summary>A member of a started boss team enters its map, if he is online.</summary>
        public void EnterBossMap(RoleData role, int mapId)
        {
            ClientLink link = FindLink(role.DataId);
            MapInfo map = m_tables.FindMap(mapId);
            if (link != null && map != null)
            {
                EnterDungeon(link, role, map);
            }
        }
    }
}
