// Stand-in of the game's scene server: the main role's assistant heroes (CG_GAMECONFIG / ECG_ASSISTANT_NUM).
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// 1206 / ECG_ASSISTANT_NUM: count, then (slot, hero data id) each. Kept when the count is the
        /// slots open at the role's level (assistant_level) and each hero is the role's own, once; the
        /// entry then sends them (IcPlayer's eight assistant ids). The client reads no reply.
        /// </summary>
        void OnGameConfig(ClientLink link, CG_CmdPacket cmd, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null || cmd.ReadSByte() != (int)ECG_Sub.ECG_ASSISTANT_NUM)
            {
                return;
            }
            int count = cmd.ReadSByte();
            int open = 0;
            foreach (int level in m_tables.IntRows("otherdata/attrres/assistant_level").Keys)
            {
                if (role.Level >= level)
                {
                    open++;
                }
            }
            List<int> heroes = new List<int>();
            for (int i = 0; i < count; i++)
            {
                cmd.ReadSByte();
                int dataId = cmd.ReadInt();
                if (role.FindHero(dataId) == null || heroes.Contains(dataId))
                {
                    ClientLink.Log(string.Format("scene: assistants of {0} refused: hero {1}", role.Name, dataId));
                    return;
                }
                heroes.Add(dataId);
            }
            if (count != open || count > role.Assistants.Length)
            {
                ClientLink.Log(string.Format("scene: assistants of {0} refused: {1} heroes for {2} open slots", role.Name, count, open));
                return;
            }
            System.Array.Clear(role.Assistants, 0, role.Assistants.Length);
            heroes.CopyTo(role.Assistants);
            ClientLink.Log(string.Format("scene: assistants of {0}: {1}", role.Name, string.Join(",", heroes)));
        }
    }
}
