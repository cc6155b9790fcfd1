using System.Net.Sockets;
using Xunit;

/// <summary>The city's world: the task NPC seen, tapped, and its script run.</summary>
[Collection("2 jobs world")]
public class WorldTests
{
    public WorldTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void TaskNpc_Tapped_RunsItsScript_WhichOpensItsTaskDialog()
    {
        Assert.True(GameSession.WaitFor("hud_3004001/title/hudTitle: [00a0ff]Village Elder[-]"), Player.Program.Screen());
        Assert.Equal(string.Empty, GameSession.Do("tap Roles/Village Elder"));
        Assert.True(GameSession.WaitFor("taskdialogpanel/npc: Village Elder"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/taskdialogpanel/close");
    }

    /// <summary>Another player enters the city on a connection of its own: he is seen, and no longer once he has gone.</summary>
    [Fact]
    public void OtherPlayer_EnteringTheCity_IsSeen_UntilHeLeaves()
    {
        GameSession game = GameSession.Start();
        GameServer.RoleData other;
        lock (game.Store.Sync)
        {
            GameServer.Account account = game.Store.CreateAccount("visitor", "pw");
            other = game.Store.CreateRole(account, 0, "Visitor", 1001);
            game.Scene.SetUpNewRole(other, 0);
            account.PendingRoleId = other.DataId;
        }
        string hud = "hud_" + other.EntityId + "/title/hudTitle: [00a0ff]Visitor[-]";
        using (TcpClient client = new TcpClient("127.0.0.1", GameSession.ScenePort))
        {
            CG_CmdPacket enter = GameServer.ClientLink.Reply(1001);
            enter.WriteInt(other.DataId);
            enter.WriteString("visitor");
            enter.WriteInt(0);
            enter.WriteInt(0);
            enter.WriteString("Visitor");
            new GameServer.ClientLink(client, "visitor").Send(enter);
            Assert.True(GameSession.WaitFor(hud), Player.Program.Screen());
        }
        GameSession.Do("frames 30");
        Assert.DoesNotContain(hud, Player.Program.Screen());
    }

    [Fact]
    public void LuaFile_Missing_IsNotRun()
    {
        Assert.False(IcLuaEngine.ExecLuaFile("otherdata/lua/role/4001/onNothing"));
    }

    /// <summary>The login link drops: the client logs in again by itself and the server tells it so (LOGIN_RESET_DATA).</summary>
    [Fact]
    public void DroppedLogin_IsReconnected_AsAReentry_InTheCity()
    {
        // As a first login leaves it: LOGIN_RESET_DATA alone sets it.
        CGameWorld.GetApp().m_bReconnect = false;
        GameSession.Login.FindLink(CGameWorld.MainRole().m_iDataId).Close();
        for (int i = 0; i < 300 && !CGameWorld.GetApp().m_bReconnect; i++)
        {
            GameSession.Do("frames 1");
        }
        Assert.True(CGameWorld.GetApp().m_bReconnect);
        Assert.True(GameSession.WaitFor("hud_3004001/title/hudTitle: [00a0ff]Village Elder[-]"), Player.Program.Screen());
        Assert.Contains("cityui/name: " + CGameWorld.MainRole().GetName(), Player.Program.Screen());
    }
}
