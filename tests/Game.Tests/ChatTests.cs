/*
 * Checks that a private chat line from a simulated player sets the chat's unread flag, and that
 * once that sender is blacklisted through the social panel a further line no longer sets it.
 */
using Xunit;

/// <summary>Private lines from another player (OtherPlayer) and the chat's unread mark.</summary>
[Collection("2 jobs chat")]
public class ChatTests
{
    /// <summary>
    /// Runs before each test, because xUnit builds a new instance for each one, so every test
    /// starts inside the city.
    /// </summary>
    public ChatTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    /// <summary>Runs frames for a second: time enough for a line to arrive.</summary>
    static void Second()
    {
        GameSession.Do("frames 30");
    }

    [Fact]
    public void PrivateLine_MarksTheChatUnread_ButNotFromABlackListedSender()
    {
        string me = CGameWorld.MainRole().GetName();
        using OtherPlayer sender = new OtherPlayer("Chatter");
        sender.BecomeFriendOf(me);
        // Builds a CG_SAY packet from the other player: two bytes 3 and 0, then sender name,
        // receiver name, sender data id and the text.
        void Say(string text) => sender.Scene(p => { p.WriteShort((short)MsgDefine.CG_SAY); p.WriteByte(3); p.WriteByte(0); p.WriteString(sender.Name); p.WriteString(me); p.WriteInt(sender.DataId); p.WriteString(text); });

        Say("hello");
        Second();
        Assert.True(IcCommonUIManager.Instance.ChatTip);
        // The flag is cleared by hand so that the final assert sees only what the second line
        // does.
        IcCommonUIManager.Instance.ChatTip = false;

        // Opens the social panel, selects the friend entry, blacklists it and closes the panel.
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/shejiao", "click UIRoot/CommonUI/socialitypanel/friendbar/list/frienditem",
            "click UIRoot/CommonUI/socialitypanel/info/black", "click UIRoot/CommonUI/socialitypanel/close");
        Second();
        Say("hello again");
        Second();
        Assert.False(IcCommonUIManager.Instance.ChatTip);
    }
}
