// Stand-in of the game's scene server: the military rank (jun xian) a role's reputation reaches,
// which the client shows as the title after the role's name. The rank is the highest row of the
// junxian table whose reputation (needFame) the role's credits (save attribute 7) reach; a change
// is told to the role and to the players on its map (EVENT_UPDATE_JUNXIAN: role id, rank), and
// the others see it in the role's see data (ReadPlayerSeeInfo's block 64).
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>The junxian rows by rank: reputation needed, then the rest of the row.</summary>
        Dictionary<int, int[]> m_rankRows;

        int Rank(RoleData role)
        {
            m_rankRows = m_rankRows ?? m_tables.IntRows("otherdata/attrres/junxian");
            int fame = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Credits];
            int rank = 0;
            foreach (KeyValuePair<int, int[]> row in m_rankRows)
            {
                if (row.Key > rank && row.Value.Length > 0 && fame >= row.Value[0])
                {
                    rank = row.Key;
                }
            }
            return rank;
        }

        /// <summary>The role's rank to its own link, and with others to the players on its map.</summary>
        void SendRank(ClientLink link, RoleData role, bool others)
        {
            int rank = Rank(role);
            List<ClientLink> links = others ? OthersOnMap(link, role) : new List<ClientLink>();
            links.Add(link);
            foreach (ClientLink to in links)
            {
                CG_CmdPacket update = ClientLink.Reply(1050);
                update.WriteByte(SMsgEvent.EVENT_UPDATE_JUNXIAN);
                update.WriteInt(role.EntityId);
                update.WriteByte(rank);
                to.Send(update);
            }
            if (others)
            {
                ClientLink.Log(string.Format("scene: {0} has reputation {1}: rank {2}", role.Name,
                    role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Credits], rank));
            }
        }
    }
}
