using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game as a user starts it: the server stand-in in this process on ports of its own, the
/// player's start scene over a copy of the shipped Resources whose settings name those ports.
/// One for all tests: the first that asks starts it.
/// </summary>
public sealed class GameSession
{
    static GameSession s_game;

    public static GameSession Start()
    {
        return s_game ??= new GameSession();
    }

    public const int LoginPort = 17001;
    public const int ScenePort = 17002;
    public const int HttpPort = 17080;

    /// <summary>The login server stand-in (its game masters).</summary>
    public static GameServer.LoginServer Login;

    public readonly string ResourcesRoot;
    public readonly string StartOutput;
    public readonly GameServer.AccountStore Store;
    public readonly GameServer.SceneServer Scene;

    GameSession()
    {
        string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
        ResourcesRoot = CopyResources(shipped, "game");
        string config = Path.Combine(ResourcesRoot, "config", "config.txt");
        File.WriteAllText(config, File.ReadAllText(config).Replace("port=7001", "port=" + LoginPort).Replace("127.0.0.1:8080", "127.0.0.1:" + HttpPort));

        GameServer.AccountStore store = Store = new GameServer.AccountStore();
        GameServer.GameTables tables = new GameServer.GameTables(shipped);
        GameServer.LoginServer login = new GameServer.LoginServer(store, tables);
        GameServer.SceneServer scene = Scene = new GameServer.SceneServer(store, tables);
        login.Scene = scene;
        Login = login;
        scene.Login = login;
        // A role of another account, made before any test logs in: it stands first in the arena.
        GameServer.RoleData rival = store.CreateRole(store.CreateAccount("rival", "pw"), 0, "Rival", tables.PlayerTypes[0]);
        scene.SetUpNewRole(rival, 0);
        scene.Start(ScenePort);
        login.Start(LoginPort);
        // The sign-in service with the shipped settings' [UC] apiKey and serviceUrl, the gift code portal with [android] SiteKey and GiftKeyUrl.
        new GameServer.UpdateSite(Path.Combine(RepoRoot(), "update")) { SignIn = new GameServer.SignInService(store, "local", "ss"),
            GiftCodes = new GameServer.GiftCodeService(store, scene, "local", "Mobile/NewCard.aspx") }.Start(HttpPort);

        PlayerLoopHost.ResourcesRoot = ResourcesRoot;
        StringWriter output = new StringWriter();
        Console.SetError(output);
        Player.StartScene.Build();
        Assert.True(WaitFor("loginpanel/login"), "the login screen did not open:\n" + output);
        StartOutput = output.ToString();
    }

    /// <summary>Runs frames until the screen shows the text, for ten seconds (or the seconds given) at most.</summary>
    public static bool WaitFor(string text, int seconds = 10)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < seconds * 1000)
        {
            Player.Program.RunFrames(1);
            if (Player.Program.Screen().Contains(text))
            {
                return true;
            }
        }
        return false;
    }

    static int s_accounts;

    /// <summary>Logs a new account in and creates its role, unless the city is already open.</summary>
    public static void EnterCity()
    {
        if (CGameWorld.GetApp().CurrentGameStatus == EGameStatusType.EGameStatusPlay)
        {
            return;
        }
        string name = "Tester" + ++s_accounts;
        Do("type UIRoot/CommonUI/loginpanel/account " + name.ToLower(),
            "type UIRoot/CommonUI/loginpanel/password pw",
            "click UIRoot/CommonUI/loginpanel/login");
        Assert.True(WaitFor("createrolepanel/create"), Player.Program.Screen());
        Do("type UIRoot/CommonUI/createrolepanel/name " + name, "click UIRoot/CommonUI/createrolepanel/create");
        Assert.True(WaitFor("cityui/name: " + name), Player.Program.Screen());
    }

    public static string Do(params string[] commands)
    {
        string printed = string.Empty;
        foreach (string command in commands)
        {
            printed += Player.Program.Execute(command);
        }
        return printed;
    }

    public static string CopyResources(string from, string name)
    {
        string to = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId, name);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
        return to;
    }

    static string RepoRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "update")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}

