// Stand-in of the game's scene server: a fight lost in a dungeon. The client tells that its heroes
// have all fallen (1019); the resurrection panel then revives them in place (1028) or leaves.
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// 1019 (type, 0 in place): the fight role asks to stand up. In a dungeon not yet settled
        /// the heroes are marked fallen and EVENT_RESURRECTION answers ER_Success (the client
        /// opens the resurrection panel); elsewhere the answer is a failure.
        /// </summary>
        void OnRelive(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            req.ReadSByte();
            bool inFight = role != null && role.Dungeon.MapId != 0 && !role.Dungeon.Settled;
            if (inFight)
            {
                role.Dungeon.Fallen = true;
                ClientLink.Log(string.Format("scene: {0}'s heroes fell in dungeon {1}", role.Name, role.Dungeon.MapId));
            }
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(SMsgEvent.EVENT_RESURRECTION);
            ret.WriteShort(inFight ? (int)EResult.ER_Success : 1);
            link.Send(ret);
        }

        /// <summary>
        /// 1028 from the resurrection panel: heroes that fell in the dungeon stand up where they
        /// are (the relive, sub 2, with the main role's id); else the request is refused.
        /// </summary>
        void OnReviveInPlace(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null || !role.Dungeon.Fallen || role.Dungeon.MapId == 0)
            {
                DungeonMessage(link, EToClientMsg.Msg_Fail);
                return;
            }
            role.Dungeon.Fallen = false;
            CG_CmdPacket relive = ClientLink.Reply(1028);
            relive.WriteByte(2);
            relive.WriteInt(role.EntityId);
            link.Send(relive);
            ClientLink.Log(string.Format("scene: {0}'s heroes revive in dungeon {1}", role.Name, role.Dungeon.MapId));
            AddRevivalWard(link, role);
        }
    }
}
