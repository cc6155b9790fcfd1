// Stand-in of the game's scene server: what the login server's guild, promotion and ranking
// answers change on the scene side (a save attribute of a role, sent when the role is online).
namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>Sets a save attribute of a role and tells its client, if it is online.</summary>
        public void SetSave(RoleData role, ESaveAttrIndex index, int value)
        {
            role.SaveAttr[(int)index] = value;
            ClientLink link = FindLink(role.DataId);
            if (link != null)
            {
                SendSaveAttr(link, role, index);
            }
        }

        /// <summary>Sends on the scene connection of a role, if it is online.</summary>
        public void SendTo(int roleDataId, CG_CmdPacket packet)
        {
            ClientLink link = FindLink(roleDataId);
            if (link != null)
            {
                link.Send(packet);
            }
        }
    }
}
