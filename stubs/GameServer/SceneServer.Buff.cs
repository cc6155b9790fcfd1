// Stand-in of the game's scene server: a buff the server puts on a role and takes off again
// (1016, r2c_effect_list, as IcFightManager.RecvEffectList reads it). Heroes revived in a lost
// dungeon fight stand up with the Revival Ward: no foe can attack them while it lasts.
using System.Threading;

namespace GameServer
{
    public partial class SceneServer
    {
        const int RevivalWardSkill = 105;
        /// <summary>The role state of the ward (one of the bits IcRole.CanAttackBy refuses).</summary>
        const int WardState = 1024;

        int m_lastBuffId;

        /// <summary>
        /// REP_ADD_EFFECT on the main role (the client puts it on the fighting hero): skill, level,
        /// the milliseconds it lasts (the skill's level-1 lasting time), the buff's serial id and the
        /// role's state with it; REP_DELETE_EFFECT with the state without it when the time is up.
        /// </summary>
        void AddRevivalWard(ClientLink link, RoleData role)
        {
            // The skill's lasting time at level 1: SKILL_LASTTIME of its first level, after the 43 columns of the row.
            int ms = Col(Find(PowerTable("skill", 0, false), RevivalWardSkill), 43 + (int)SkillAttr.SKILL_LASTTIME);
            int buffId = ++m_lastBuffId;
            int mapId = role.Dungeon.MapId;
            CG_CmdPacket add = ClientLink.Reply(1016);
            add.WriteByte((int)eEffectCmd.REP_ADD_EFFECT);
            add.WriteInt(role.EntityId);
            add.WriteShort(RevivalWardSkill);
            add.WriteByte(1);
            add.WriteInt(ms);
            add.WriteInt(buffId);
            add.WriteInt(WardState);
            link.Send(add);
            ClientLink.Log(string.Format("scene: {0}'s heroes get the revival ward ({1} ms)", role.Name, ms));

            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (m_store.Sync)
                {
                    timer.Dispose();
                    CG_CmdPacket delete = ClientLink.Reply(1016);
                    delete.WriteByte((int)eEffectCmd.REP_DELETE_EFFECT);
                    delete.WriteInt(role.EntityId);
                    delete.WriteInt(buffId);
                    delete.WriteInt(0);
                    link.Send(delete);
                    ClientLink.Log(string.Format("scene: {0}'s revival ward ends in dungeon {1}", role.Name, mapId));
                }
            }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(ms, Timeout.Infinite);
        }
    }
}
