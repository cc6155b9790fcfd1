using System.Text.RegularExpressions;
using Xunit;

/// <summary>The jobs a user starts from the city, each through the screens and the server stand-in.</summary>
[Collection("2 jobs")]
public class JobTests
{
    /// <summary>
    /// xUnit makes an instance per test; Start reuses the one session, and EnterCity logs in only
    /// when no city is open.
    /// </summary>
    public JobTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void Mail_TakingTheMoneyMail_PaysItAndRemovesIt()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/handle/mail");
        // Waiting for the 5000 slot first means the money baseline is read after the mail list has
        // loaded.
        Assert.True(GameSession.WaitFor("mails/mail1/slot/slot/num: 5000"), Player.Program.Screen());
        int money = CGameWorld.MainRole().GetSaveAttr(0);

        // The 10 frames let the server's reply update the money before the check.
        GameSession.Do("click UIRoot/CommonUI/mailpanel/mails/mail1/button", "frames 10");
        Assert.Equal(money + 5000, CGameWorld.MainRole().GetSaveAttr(0));
        // The mail is gone from the list once taken.
        Assert.DoesNotContain("slot/num: 5000", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/mailpanel/close");
    }

    [Fact]
    public void Guild_FoundedFromTheCity_ShowsItsLeader()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/gonghui",
            "type UIRoot/CommonUI/guildpanel/create/name Knights",
            "click UIRoot/CommonUI/guildpanel/create/ok");
        Assert.True(GameSession.WaitFor("myguildpanel/info/name: Knights"), Player.Program.Screen());
        Assert.Contains("Leader", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/myguildpanel/close");
    }

    /// <summary>The number a label on the screen shows after "key: ".</summary>
    static int Shown(string key)
    {
        // Escaping keeps the key's slashes and parentheses literal, and only the first match
        // counts; for example, "equippanel/attr/attack: 35" yields 35, and a missing label fails
        // with the screen dumped.
        Match match = Regex.Match(Player.Program.Screen(), Regex.Escape(key) + @": (\d+)");
        Assert.True(match.Success, key + " is not on the screen:\n" + Player.Program.Screen());
        return int.Parse(match.Groups[1].Value);
    }

    [Fact]
    public void Bag_EquippingTheSword_RaisesAttackAndTakesItFromTheBag()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beibao");
        Assert.True(GameSession.WaitFor("Iron Sword"), Player.Program.Screen());
        // The baseline comes from the panel label, so the +20 below is the sword alone.
        int attack = Shown("equippanel/attr/attack");

        GameSession.Do("click UIRoot/CommonUI/equippanel/bag/items/bagcell", "click UIRoot/CommonUI/equippanel/detail/iteminfo/equip", "frames 10");
        Assert.Equal(attack + 20, Shown("equippanel/attr/attack"));
        // The sword's green-coloured bag name must be gone.
        Assert.DoesNotContain("bagcell/name: [00ff00]Iron Sword", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/equippanel/back", "click UIRoot/CommonUI/attributepanel/buttons/close");
    }

    [Fact]
    public void Shop_BuyingPotions_CostsTheirDiamonds()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/shop");
        Assert.True(GameSession.WaitFor("shopitem(Clone)/price: 20"), Player.Program.Screen());
        int diamonds = Shown("shoppanel/money/diamonds");

        // One potion bought at price 20 must lower the diamond label by 20.
        GameSession.Do("click UIRoot/CommonUI/shoppanel/pages/diamond/items/shopitem(Clone)", "click UIRoot/CommonUI/shoppanel/buy/ok", "frames 10");
        Assert.Equal(diamonds - 20, Shown("shoppanel/money/diamonds"));
        GameSession.Do("click UIRoot/CommonUI/shoppanel/close");
    }

    [Fact]
    public void Rankings_ListThePlayer()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/paiming");
        Assert.True(GameSession.WaitFor("rankitem(Clone)/name: " + CGameWorld.MainRole().GetName()), Player.Program.Screen());
        Assert.Contains("rankingpanel/title: Level ranking", Player.Program.Screen());
        Assert.Contains("rankingpanel/myrank: ", Player.Program.Screen());

        // The player's own line, hidden by the cross-realm tab, shows again on the level tab.
        GameSession.Do("click UIRoot/CommonUI/rankingpanel/tabs/guozhan", "frames 10", "click UIRoot/CommonUI/rankingpanel/tabs/dengji");
        // Waited for again, since switching tabs redraws the list.
        Assert.True(GameSession.WaitFor("rankitem(Clone)/name: " + CGameWorld.MainRole().GetName()), Player.Program.Screen());
        Assert.Contains("rankingpanel/myrank: ", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/rankingpanel/close");
    }

    [Fact]
    public void Bag_UsingThreePotions_TakesThemFromTheBag()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beibao", "click UIRoot/CommonUI/equippanel/tabs/props");
        Assert.True(GameSession.WaitFor("Small Healing Potion"), Player.Program.Screen());
        // Counted in the backpack itself as item 3001, not on screen.
        int potions = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(3001);

        // Two presses of add before ok are expected to use three, as the check below requires, and
        // the 40 frames give the use time to arrive.
        GameSession.Do("click UIRoot/CommonUI/equippanel/bag/items/bagcell", "click UIRoot/CommonUI/equippanel/detail/iteminfo/equip",
            "click UIRoot/CommonUI/equippanel/usenumber/add", "click UIRoot/CommonUI/equippanel/usenumber/add", "click UIRoot/CommonUI/equippanel/usenumber/ok", "frames 40");
        Assert.Equal(potions - 3, ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(3001));
        GameSession.Do("click UIRoot/CommonUI/equippanel/back", "click UIRoot/CommonUI/attributepanel/buttons/close");
    }

    [Fact]
    public void Dungeon_EnteredFromTheWorldMap_IsWonByAutoFight_AndPaysItsStamina()
    {
        int stamina = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tili);
        GameSession.Do("click UIRoot/CommonUI/cityui/worldmap", "click UIRoot/CommonUI/worldmapui/land/level0");
        // The info panel's stated cost is the 5 checked against stamina at the end.
        Assert.True(GameSession.WaitFor("worldmapui/info/cost: Stamina 5"), Player.Program.Screen());

        GameSession.Do("click UIRoot/CommonUI/worldmapui/info/fight", "frames 20", "click UIRoot/CommonUI/fightui/auto");
        // Up to 60 seconds for the auto-fight to win.
        Assert.True(GameSession.WaitFor("combatsettlement/title: Victory", 60), Player.Program.Screen());
        GameSession.Do("frames 60", "click UIRoot/CommonUI/combatsettlement/return");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
        // Stamina was read before entering, so exactly 5 must be spent.
        Assert.Equal(stamina - 5, CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tili));
    }
}
