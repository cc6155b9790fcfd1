// Stand-in of the game's login and scene servers: a console program on 127.0.0.1.
//   dotnet GameServer.dll [--login-port N] [--scene-port N] [--resources DIR] [--update-dir DIR]
//                         [--gm ACCOUNT] [--red-envelope-hour H]
// The ports come from the command line, else from the game's settings (config/config.txt,
// [Login] port and [Server] scenePort), else 7001 and 7002. The data tables are read from the
// Resources folder beside the program (copied there from src/Resources) or --resources. The
// update site (the [Main] remoteUrl of the settings) serves --update-dir, else the repository's
// update/ folder when there is one, and the gift code portal ([platform] GiftKeyUrl, SiteKey). The surprise event runs [Surprise] days from a role's first entry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        const int DefaultLoginPort = 7001;
        const int DefaultScenePort = 7002;

        public static int Main(string[] args)
        {
            string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
            int loginPort = 0;
            int scenePort = 0;
            string updateDir = null;
            List<string> gms = new List<string>();
            int redEnvelopeHour = 20;
            string ucApiKey = null;
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--login-port":
                        loginPort = int.Parse(next);
                        i++;
                        break;
                    case "--scene-port":
                        scenePort = int.Parse(next);
                        i++;
                        break;
                    case "--resources":
                        resources = next;
                        i++;
                        break;
                    case "--update-dir":
                        updateDir = next;
                        i++;
                        break;
                    case "--uc-api-key":
                        // The sign-in service checks signs with this key instead of the settings' [UC] apiKey.
                        ucApiKey = next;
                        i++;
                        break;
                    case "--gm":
                        // An account with game-master power (sent at login: it may chat below level 18).
                        gms.Add(next);
                        i++;
                        break;
                    case "--red-envelope-hour":
                        // The hour (0 to 23, server time: UTC+8) the daily red envelope event starts, else 20.
                        if (!int.TryParse(next, out redEnvelopeHour) || redEnvelopeHour < 0 || redEnvelopeHour > 23)
                        {
                            Console.Error.WriteLine("--red-envelope-hour takes an hour from 0 to 23");
                            return 2;
                        }
                        i++;
                        break;
                    default:
                        Console.Error.WriteLine("usage: GameServer [--login-port N] [--scene-port N] [--resources DIR] [--update-dir DIR] [--gm ACCOUNT] [--red-envelope-hour H] [--uc-api-key KEY]");
                        return 2;
                }
            }

            Dictionary<string, string> settings = ReadSettings(Path.Combine(resources, "config", "config.txt"));
            if (loginPort == 0)
            {
                loginPort = Setting(settings, new string[] { "Login.port", "Login.loginPort", "Server.loginPort" }, DefaultLoginPort);
            }
            if (scenePort == 0)
            {
                scenePort = Setting(settings, new string[] { "Server.scenePort", "Scene.port", "Login.scenePort", "Server1.scenePort" }, DefaultScenePort);
            }
            if (scenePort > short.MaxValue)
            {
                // LOGIN_IN_CHANGE_WORLD carries the scene port as a short.
                Console.Error.WriteLine("the scene port must be below 32768");
                return 2;
            }

            AccountStore store = new AccountStore();
            GameTables tables = new GameTables(resources);
            ClientLink.Log(string.Format("tables: {0} items, {1} shop rows, {2} maps, {3} player and {4} hero types",
                tables.Items.Count, tables.Shop.Count, tables.Maps.Count, tables.PlayerTypes.Count, tables.ServantTypes.Count));

            LoginServer login = new LoginServer(store, tables);
            login.GameMasters.AddRange(gms);
            SceneServer scene = new SceneServer(store, tables);
            scene.SurpriseDays = Setting(settings, new string[] { "Surprise.days" }, 0);
            login.Scene = scene;
            scene.Login = login;
            scene.Start(scenePort);
            login.Start(loginPort);
            scene.StartRedEnvelopes(redEnvelopeHour);

            if (updateDir == null)
            {
                updateDir = FindRepoFolder("update");
            }
            string remote;
            Uri remoteUrl;
            if (updateDir != null && Directory.Exists(updateDir) && settings.TryGetValue("Main.remoteUrl", out remote)
                && Uri.TryCreate(remote, UriKind.Absolute, out remoteUrl) && remoteUrl.IsLoopback)
            {
                string apiKey, serviceUrl;
                settings.TryGetValue("UC.apiKey", out apiKey);
                settings.TryGetValue("UC.serviceUrl", out serviceUrl);
                string platform, siteKey, giftUrl;
                Uri giftUri;
                settings.TryGetValue("Main.platform", out platform);
                settings.TryGetValue(platform + ".SiteKey", out siteKey);
                settings.TryGetValue(platform + ".GiftKeyUrl", out giftUrl);
                new UpdateSite(updateDir)
                {
                    Scene = scene,
                    SignIn = new SignInService(store, ucApiKey ?? apiKey, serviceUrl),
                    GiftCodes = Uri.TryCreate(giftUrl, UriKind.Absolute, out giftUri) ? new GiftCodeService(store, scene, siteKey, giftUri.AbsolutePath.TrimStart('/')) : null,
                }.Start(remoteUrl.Port);
            }

            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>A folder of the repository (found above the program's folder), or null.</summary>
        static string FindRepoFolder(string name)
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
                {
                    string folder = Path.Combine(dir.FullName, name);
                    return Directory.Exists(folder) ? folder : null;
                }
            }
            return null;
        }

        /// <summary>The game's settings file: "[Section]" lines and "key=value" lines, ';' comments.</summary>
        static Dictionary<string, string> ReadSettings(string file)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(file))
            {
                return values;
            }
            string section = string.Empty;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    values[section + "." + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return values;
        }

        static int Setting(Dictionary<string, string> settings, string[] keys, int fallback)
        {
            foreach (string key in keys)
            {
                string text;
                int value;
                if (settings.TryGetValue(key, out text) && int.TryParse(text, out value) && value > 0)
                {
                    return value;
                }
            }
            return fallback;
        }
    }
}
