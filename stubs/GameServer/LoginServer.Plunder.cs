// Stand-in of the game's login server: the plunder list of the challenge screen (1102
// DB_GET_PLUNDER_LIST): up to ten other roles, strongest first, answered on 2004
// EVEN_PLUNDER_RESOURCE (0, then per role data id, name, level, hero type, combat score and
// place among the strongest three; a data id of 0 ends the list).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class LoginServer
    {
        const int PlunderListSize = 10;

        void SendPlunderList(ClientLink link)
        {
            RoleData me = link.Role;
            List<RoleData> others = new List<RoleData>();
            foreach (RoleData role in m_store.AllRoles())
            {
                if (role != me)
                {
                    others.Add(role);
                }
            }
            others.Sort((a, b) => Scene.FightPower(b).CompareTo(Scene.FightPower(a)));
            CG_CmdPacket list = ClientLink.Reply(2004);
            list.WriteByte(SMsgEvent.EVEN_PLUNDER_RESOURCE);
            list.WriteByte((int)EToClientMsg.Msg_Succes);
            for (int i = 0; i < others.Count && i < PlunderListSize; i++)
            {
                RoleData role = others[i];
                list.WriteInt(role.DataId);
                list.WriteString(role.Name);
                list.WriteShort(role.Level);
                list.WriteShort(role.TypeId);
                list.WriteInt(Scene.FightPower(role));
                // The place among the strongest three (0 the strongest) the row's label tells.
                list.WriteByte(Math.Min(i, 2));
            }
            list.WriteInt(0);
            link.Send(list);
        }
    }
}
