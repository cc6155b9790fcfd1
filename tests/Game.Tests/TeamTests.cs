using System;
using System.Linq;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// The boss team with a second player (OtherPlayer) who leads the team and invites the game's
/// player.
/// </summary>
[Collection("2 jobs team")]
public class TeamTests
{
    public TeamTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void BossTeam_AFriendsInvite_IsSeenAndJoined_AndTheLeaderSeesHim()
    {
        string me = CGameWorld.MainRole().GetName();
        using OtherPlayer leader = new OtherPlayer("Leader");
        leader.BecomeFriendOf(me);

        // The leader opens a team for the boss of the bigboss table (level 3): refused at level 1,
        // then made after the game master's /level.
        leader.Login(p => { p.WriteShort((short)ECmdType.CMD_BIG_BOSS_TEAM); p.WriteByte((sbyte)EDobjectTeamType.EDOBJECT_TEAM_TYPE_FRIEND_INVIT); p.WriteShort(1); });
        Assert.Equal((int)EToClientMsg.Msg_Err_Lvl, leader.NextLogin(2004, SMsgEvent.EVEN_TEAM_BIG_BOSS_LEADER_OK).ReadSByte());
        GameSession.Login.GameMasters.Add(leader.Account);
        leader.Scene(p => { p.WriteShort(999); p.WriteByte(5); p.WriteByte(0); p.WriteString(leader.Name); p.WriteString("/level 5"); });
        leader.NextLogin(999, 5);
        leader.Login(p => { p.WriteShort((short)ECmdType.CMD_BIG_BOSS_TEAM); p.WriteByte((sbyte)EDobjectTeamType.EDOBJECT_TEAM_TYPE_FRIEND_INVIT); p.WriteShort(1); });
        CG_CmdPacket created = leader.NextLogin(2004, SMsgEvent.EVEN_TEAM_BIG_BOSS_LEADER_OK);
        Assert.Equal((int)EToClientMsg.Msg_Succes, created.ReadSByte());
        created.ReadShort();
        int team = created.ReadInt();

        int myId = CGameWorld.MainRole().m_iDataId;
        leader.Scene(p => { p.WriteShort((short)ECmdType.CMD_SOCIALITY); p.WriteByte((sbyte)ESociality.SO_INVITEJOIN); p.WriteInt(myId); p.WriteInt(team); p.WriteShort(1); });
        Assert.True(GameSession.WaitFor("cityui/handle/team/label"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/cityui/handle/team", "click UIRoot/CommonUI/cityui/handle/invite/agree");
        Assert.True(GameSession.WaitFor("teamPanel/current/team/player2: " + me), Player.Program.Screen());
        Assert.Contains("teamPanel/current/team/player1: " + leader.Name, Player.Program.Screen());
        CG_CmdPacket joined = leader.NextLogin(2004, SMsgEvent.EVEN_TEAM_BIG_BOSS_JOIN);
        Assert.Equal(1, joined.ReadSByte());
        Assert.Equal(myId, joined.ReadInt());

        // Leaving: the leader hears it, the page goes and the window closes.
        GameSession.Do("click UIRoot/CommonUI/teamPanel/current/team/leave", "click UIRoot/CommonUI/teamPanel/close");
        CG_CmdPacket left = leader.NextLogin(2004, SMsgEvent.EVEN_TEAM_BIG_BOSS_LEAVE);
        Assert.Equal(0, left.ReadSByte());
        Assert.Equal(myId, left.ReadInt());
        Assert.DoesNotContain("teamPanel", Player.Program.Screen());
    }

    /// <summary>A friend's new Squire in the look window: the level-1 Squire's attack, defence and max HP of the tables.</summary>
    [Fact]
    public void Look_AFriendsSquire_ShowsItsAttackDefenceAndHp()
    {
        using OtherPlayer bob = new OtherPlayer("Looked");
        bob.BecomeFriendOf(CGameWorld.MainRole().GetName());
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/shejiao");
        Assert.True(GameSession.WaitFor("frienditem/name: Looked"), Player.Program.Screen());
        string[] rows = System.Text.RegularExpressions.Regex.Matches(Player.Program.Screen(), @"friendbar/list/frienditem/name: (\S+)").Select(m => m.Groups[1].Value).ToArray();
        GameSession.Do("click UIRoot/CommonUI/socialitypanel/friendbar/list/frienditem#" + (Array.IndexOf(rows, "Looked") + 1), "click UIRoot/CommonUI/socialitypanel/info/look");
        Assert.True(GameSession.WaitFor("lookpanel/attr/attack"), Player.Program.Screen());
        Assert.Contains("lookpanel/attr/attack: 30\n", Player.Program.Screen());
        Assert.Contains("lookpanel/attr/defence: 8\n", Player.Program.Screen());
        Assert.Contains("lookpanel/attr/hp: 300\n", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/lookpanel/close");

        // A search finds a role by name; a search for a name no one has empties the list.
        GameSession.Do("click UIRoot/CommonUI/socialitypanel/tabs/tuijian", "type UIRoot/CommonUI/socialitypanel/tuijianbar/input Rival",
            "click UIRoot/CommonUI/socialitypanel/tuijianbar/search", "frames 10");
        Assert.Contains("tuijianbar/list/frienditem/name: Rival", Player.Program.Screen());
        GameSession.Do("type UIRoot/CommonUI/socialitypanel/tuijianbar/input Nobody", "click UIRoot/CommonUI/socialitypanel/tuijianbar/search", "frames 10");
        Assert.DoesNotContain("tuijianbar/list/frienditem", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/socialitypanel/close");
    }
}

/// <summary>
/// A second player on the server stand-in's ports: a plain client speaking the client's packets
/// on a login and a scene connection (login, a new role, the scene).
/// </summary>
sealed class OtherPlayer : IDisposable
{
    TcpClient m_login, m_scene;
    public readonly int DataId;
    public readonly string Name, Account;

    public OtherPlayer(string name)
    {
        Name = name;
        Account = name.ToLower();
        m_login = new TcpClient("127.0.0.1", GameSession.LoginPort);
        m_login.GetStream().ReadTimeout = 10000;
        Send(m_login, p => { p.WriteShort(1001); p.WriteString(name.ToLower()); p.WriteString("pw"); p.WriteByte(38); p.WriteByte(1); });
        Next(m_login, 1001);
        Send(m_login, p => { p.WriteShort((short)MsgDefine.CG_LOGON); p.WriteByte((sbyte)cg_logon_protocol.Code_CreateReq); p.WriteByte(0); p.WriteString(name); p.WriteByte(1); p.WriteByte(0); p.WriteByte(0); });
        Next(m_login, (short)MsgDefine.CG_LOGON);
        Send(m_login, p => { p.WriteShort((short)MsgDefine.CG_LOGON); p.WriteByte((sbyte)cg_logon_protocol.Code_Chg); p.WriteByte(0); });
        CG_CmdPacket change = Next(m_login, 1001, SMsgLogin_Chat.LOGIN_IN_CHANGE_WORLD);
        change.ReadString();
        m_scene = new TcpClient("127.0.0.1", change.ReadShort());
        m_scene.GetStream().ReadTimeout = 10000;
        DataId = change.ReadInt();
        Send(m_scene, p => { p.WriteShort(1001); p.WriteInt(DataId); p.WriteString(name.ToLower()); p.WriteInt(0); p.WriteInt(0); p.WriteString(name); });
    }

    /// <summary>Asks the game's player for friendship, which the player agrees to on the city's button.</summary>
    public void BecomeFriendOf(string player)
    {
        Login(p => { p.WriteShort((short)ENetModule.ENetModule_Main_Friend); p.WriteByte((sbyte)EM_FriendSubType.EM_FriendSubType_QingQiuAdd); p.WriteInt(0); p.WriteString(player); });
        Assert.True(GameSession.WaitFor("cityui/handle/friend/label"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/cityui/handle/friend", "click UIRoot/CommonUI/cityui/handle/invite/agree");
    }

    public void Login(Action<CG_CmdPacket> write) => Send(m_login, write);
    public void Scene(Action<CG_CmdPacket> write) => Send(m_scene, write);
    public CG_CmdPacket NextLogin(short cmd, int sub) => Next(m_login, cmd, sub);

    static void Send(TcpClient to, Action<CG_CmdPacket> write)
    {
        CG_CmdPacket packet = new CG_CmdPacket();
        packet.BeginWrite();
        write(packet);
        packet.WriteFrame(to.GetStream());
    }

    /// <summary>The next packet of that command (and sub byte), skipping the others.</summary>
    static CG_CmdPacket Next(TcpClient from, short cmd, int sub = int.MinValue)
    {
        while (true)
        {
            CG_CmdPacket packet = CG_CmdPacket.ReadFrame(from.GetStream());
            if (packet.ReadShort() == cmd && (sub == int.MinValue || packet.ReadSByte() == sub))
            {
                return packet;
            }
        }
    }

    public void Dispose()
    {
        m_scene?.Close();
        m_login?.Close();
    }
}
