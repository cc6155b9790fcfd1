/*
 * Opens the settings' land tab from the city menu and sends one code twice, lower case then upper
 * case. It expects the first tip on the first send and EXCHANGE_MSG_4 on the second, and finally
 * exactly one mail of item 5010 with count 2 in the server's store. Exchange catches the tips by
 * pointing Console.Out at a buffer.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>The settings' gift code (IcSystemConfigUI.SendGiftKey) at the gift code portal stand-in.</summary>
[Collection("2 jobs gift code")]
public class GiftCodeTests
{
    [Fact]
    public void GiftCode_RedeemedOnceByMail_IsRefusedTheSecondTime()
    {
        GameSession.Start();
        GameSession.EnterCity();
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/rotate");
        Assert.True(GameSession.WaitFor("cityui/menu/shezhi/label"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/shezhi", "frames 10", "click UIRoot/CommonUI/systempanel/tabs/land");
        Assert.True(Exchange("prestige", Language.Get("EXCHANGE_MSG_1")), Player.Program.Screen());
        Assert.True(Exchange("PRESTIGE", Language.Get("EXCHANGE_MSG_4")), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/systempanel/close");
        // Exactly one matching mail, so the refused second send added none.
        Assert.Single(GameSession.Start().Store.FindRole(CGameWorld.MainRole().m_iDataId).Mails, p => p.ItemId == 5010 && p.Count == 2);
    }

    /// <summary>Sends the code from the gift code page; whether the answer's tip is shown within ten seconds.</summary>
    static bool Exchange(string code, string answer)
    {
        StringWriter log = new StringWriter();
        TextWriter oldOut = Console.Out;
        Console.SetOut(log);
        GameSession.Do("click UIRoot/CommonUI/systempanel/panels/land/exchange",
            "type UIRoot/CommonUI/systempanel/giftpanel/code " + code, "click UIRoot/CommonUI/systempanel/giftpanel/ok");
        // Frames run until the tip is logged or 10000 ms pass.
        for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 10000 && !log.ToString().Contains("[tip] " + answer);)
        {
            Player.Program.RunFrames(1);
        }
        Console.SetOut(oldOut);
        // Checked once more after restoring the console, so a timeout returns false.
        return log.ToString().Contains("[tip] " + answer);
    }
}
