// Stand-in of the game's scene server: who sees whom on a map. A role in a city sees the task
// NPCs of that map (their table position) and the other players on it (their last position);
// the others see it come (SEE_PLAYER, 1003) and go (1004), as IcFightManager.RecvBeginSee and
// RecvEndSee read them. A role whose link dropped is held a moment: its entry then is a re-entry.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>The id the scene uses for an NPC: this plus its type id.</summary>
        const int NpcEntityBase = 3000000;

        /// <summary>Links just entered whose role has a kept position that the client does not know yet.</summary>
        readonly HashSet<ClientLink> m_placing = new HashSet<ClientLink>();

        /// <summary>
        /// The client puts an entering role on the map's born point and reports it there with its
        /// first move; a role with a kept position is then put back on it (1017, a teleport: id,
        /// x, z) and the report is not kept. False for any other move.
        /// </summary>
        bool PlaceAfterEntry(ClientLink link, RoleData role)
        {
            if (!m_placing.Remove(link))
            {
                return false;
            }
            CG_CmdPacket teleport = ClientLink.Reply(1017);
            teleport.WriteInt(role.EntityId);
            teleport.WriteShort(role.PosX);
            teleport.WriteShort(role.PosZ);
            link.Send(teleport);
            return true;
        }

        /// <summary>The roles of the role's map for it, and it for the other players there.</summary>
        void SendSeeOnEntry(ClientLink link, RoleData role)
        {
            foreach (int[] npc in m_tables.Npcs)
            {
                if (npc[1] == role.MapId)
                {
                    link.Send(SeeRole(NpcEntityBase + npc[0], npc[0], npc[2], npc[3], null));
                }
            }
            foreach (ClientLink other in OthersOnMap(link, role))
            {
                link.Send(SeeRole(other.Role.EntityId, other.Role.TypeId, PosX(other.Role), PosZ(other.Role), other.Role));
                other.Send(SeeRole(role.EntityId, role.TypeId, PosX(role), PosZ(role), role));
            }
        }

        /// <summary>The other players of the map no longer see the role (1004 SEE_PLAYER, its id).</summary>
        void SendSeeLeave(ClientLink link, RoleData role)
        {
            foreach (ClientLink other in OthersOnMap(link, role))
            {
                CG_CmdPacket end = ClientLink.Reply(1004);
                end.WriteByte((int)eViewCmd.SEE_PLAYER);
                end.WriteInt(role.EntityId);
                other.Send(end);
            }
        }

        /// <summary>The links whose role stands on the same city map (not in a dungeon).</summary>
        List<ClientLink> OthersOnMap(ClientLink link, RoleData role)
        {
            return Links().FindAll(p => p != link && p.Role != role && p.Role.MapId == role.MapId
                && p.Role.Dungeon.MapId == 0 && role.Dungeon.MapId == 0);
        }

        int PosX(RoleData role)
        {
            MapInfo map = m_tables.FindMap(role.MapId);
            return role.PosX != 0 || role.PosZ != 0 || map == null ? role.PosX : map.BornX;
        }

        int PosZ(RoleData role)
        {
            MapInfo map = m_tables.FindMap(role.MapId);
            return role.PosX != 0 || role.PosZ != 0 || map == null ? role.PosZ : map.BornY;
        }

        /// <summary>
        /// SEE_PLAYER: id, type, then ReadSeeInfo (position, image, force, no optional fields, an
        /// NPC's mask and heading, state, no buffs) and, for a player, ReadPlayerSeeInfo (data id,
        /// level, race, name, seven show slots, the rank block).
        /// </summary>
        CG_CmdPacket SeeRole(int id, int typeId, int x, int z, RoleData player)
        {
            CG_CmdPacket see = ClientLink.Reply(1003);
            see.WriteByte((int)eViewCmd.SEE_PLAYER);
            see.WriteInt(id);
            see.WriteShort(typeId);
            see.WriteShort(x);
            see.WriteShort(z);
            see.WriteByte(0);
            see.WriteInt(0);
            see.WriteByte(0);
            if (player == null)
            {
                see.WriteByte(0);
                see.WriteShort(0);
            }
            see.WriteInt(0);
            see.WriteByte(0);
            see.WriteByte(0);
            see.WriteByte(player != null ? 1 : 0);
            if (player != null)
            {
                see.WriteInt(player.DataId);
                see.WriteShort(player.Level);
                see.WriteByte(0);
                see.WriteString(player.Name);
                for (int i = 0; i < 7; i++)
                {
                    see.WriteShort(0);
                    see.WriteByte(0);
                }
                // Of the optional blocks only the rank (64), when the role has one.
                int rank = Rank(player);
                see.WriteByte(rank > 0 ? 64 : 0);
                if (rank > 0)
                {
                    see.WriteByte(rank);
                }
            }
            return see;
        }

        /// <summary>Seconds the server holds a role whose link dropped (ended without the game's leave).</summary>
        const int HoldSeconds = 5;
        /// <summary>When the link of each held role dropped.</summary>
        readonly Dictionary<int, DateTime> m_dropped = new Dictionary<int, DateTime>();
        /// <summary>Links whose client left the game (CG_GAME_INFO): their end is no drop.</summary>
        readonly HashSet<ClientLink> m_left = new HashSet<ClientLink>();

        /// <summary>Whether the server still holds the role: on another live link, or dropped a moment ago.</summary>
        bool IsHeld(ClientLink link, RoleData role)
        {
            DateTime dropped;
            bool held = Links().Exists(p => p != link && p.Role == role)
                || (m_dropped.TryGetValue(role.DataId, out dropped) && (DateTime.UtcNow - dropped).TotalSeconds < HoldSeconds);
            m_dropped.Remove(role.DataId);
            return held;
        }

        /// <summary>
        /// A re-entry of a held role is told so after LOGIN_IN_OK, ahead of the role's data:
        /// LOGIN_RESET_DATA, map, the dungeon it is in (0 none). From then on the client takes a
        /// LOGIN_IN_OK as a reconnect and keeps its map.
        /// </summary>
        void SendReset(ClientLink link, RoleData role)
        {
            CG_CmdPacket reset = ClientLink.Reply(1001);
            reset.WriteByte(SMsgLogin.LOGIN_RESET_DATA);
            reset.WriteShort(role.MapId);
            reset.WriteShort(role.Dungeon.MapId);
            link.Send(reset);
            ClientLink.Log(string.Format("scene: {0} enters again", role.Name));
        }

        protected override void OnClosed(ClientLink link)
        {
            m_placing.Remove(link);
            if (link.Role != null && !m_left.Remove(link))
            {
                m_dropped[link.Role.DataId] = DateTime.UtcNow;
            }
            if (link.Role != null)
            {
                SendSeeLeave(link, link.Role);
            }
        }
    }
}
