/*
 * Exercises equipment features through the UI: selling from the bag, bag ordering, strengthening
 * and gem sockets. The constructor enters the city as a game master. Items, levels and gold come
 * from chat commands via GameMaster. Screen numbers are read with Shown, and each check compares
 * them with the role's stored data. Each test closes its panels at the end so the next one starts
 * in the city.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The equipment jobs of the bag and the make panel, with items and levels from game-master commands.</summary>
[Collection("2 jobs equip")]
public class EquipTests
{
    public EquipTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
        // The account is a game master, with the power its login would have brought (--gm).
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
    }

    /// <summary>A game-master line typed in the chat (on the team channel, which has no wait), and its answer.</summary>
    internal static void GameMaster(string line, string answer)
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/chat", "click UIRoot/CommonUI/citychat/tabs/team",
            "type UIRoot/CommonUI/citychat/input " + line, "click UIRoot/CommonUI/citychat/send");
        Assert.True(GameSession.WaitFor(answer), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/citychat/close");
    }

    /// <summary>The numbers a label on the screen shows after "key: ".</summary>
    static int[] Shown(string key)
    {
        // Skips any non-digits after the key, then takes a number and an optional "/number":
        // "price: Gold 120/300" gives {120, 300}, "level: 7" gives {7, 0}.
        Match match = Regex.Match(Player.Program.Screen(), Regex.Escape(key) + @": \D*(\d+)(?:/(\d+))?");
        // A missing label fails the test with the whole screen dump.
        Assert.True(match.Success, key + " is not on the screen:\n" + Player.Program.Screen());
        return new[] { int.Parse(match.Groups[1].Value), match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0 };
    }

    static int Gold()
    {
        // Reads stored attribute 0 as gold.
        return CGameWorld.MainRole().GetSaveAttr(0);
    }

    [Fact]
    public void Sell_ThreeItemsAtOnce_PaysTheShownPrice()
    {
        GameMaster("/item 1001 3", "item 1001 x3");
        CIsContainer bag = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack();
        int items = bag.GetItemCount();
        int gold = Gold();
        const string panel = "UIRoot/CommonUI/equippanel/detail/sellpanel/";
        // Selects the first three bag cells (#2 and #3 are the later cells with the same name),
        // then confirms.
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beibao", "click UIRoot/CommonUI/equippanel/bag/sell",
            "click " + panel + "items/bagcell", "click " + panel + "items/bagcell#2", "click " + panel + "items/bagcell#3",
            "click " + panel + "sure");
        // The price is read from the confirm dialog before paying, so the gold check compares
        // against what the player was shown.
        int price = Shown("sellpanel/confirm/get/price")[0];
        Assert.True(price > 0);

        GameSession.Do("click " + panel + "confirm/ok", "frames 10");
        Assert.Equal(gold + price, Gold());
        Assert.Equal(items - 3, bag.GetItemCount());
        // No wait overlay may stay open once the sale's answer has arrived.
        Assert.False(CGameWorld.GetApp().IsWaitUIOpen());
        GameSession.Do("click UIRoot/CommonUI/equippanel/back", "click UIRoot/CommonUI/attributepanel/buttons/close");
    }

    [Fact]
    public void Bag_TwentyPieces_OpensWithTheHerosKindFirst()
    {
        GameMaster("/item 1001 15", "item 1001 x15");
        GameMaster("/item 1002 5", "item 1002 x5");
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beibao");
        // Cell names in screen order.
        string[] names = Regex.Matches(Player.Program.Screen(), @"equippanel/bag/items/bagcell/name: (.*)").Select(m => m.Groups[1].Value).ToArray();
        Assert.True(names.Length >= 20, Player.Program.Screen());
        int swords = names.Count(n => n.Contains("Sword"));
        // Every one of the first `swords` names contains Sword, so no other item sits before a
        // Sword.
        Assert.All(names.Take(swords), n => Assert.Contains("Sword", n));
        GameSession.Do("click UIRoot/CommonUI/equippanel/back", "click UIRoot/CommonUI/attributepanel/buttons/close");
    }

    [Fact]
    public void Strengthen_Twice_RaisesTheLevelAndTheStat_ThenWantsTheStone()
    {
        GameMaster("/level 20", "level 20");
        GameMaster("/item 1001 1", "item 1001 x1");
        // Puts the new item 1001 on the hero, so the strengthen panel works on it.
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beibao", "click UIRoot/CommonUI/equippanel/bag/items/bagcell",
            "click UIRoot/CommonUI/equippanel/detail/iteminfo/equip", "frames 10",
            "click UIRoot/CommonUI/equippanel/back", "click UIRoot/CommonUI/attributepanel/buttons/close");
        // Exactly two stones of 4001 are given, enough for two strengthenings only.
        GameMaster("/item 4001 2", "item 4001 x2");
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/qianghua");
        const string panel = "makenewpanel/panels/strength/";
        int level = Shown(panel + "level")[0];
        int attack = Shown(panel + "before")[0];
        // The step between before and after is the gain of one level.
        int next = Shown(panel + "after")[0];
        // The chosen item's attribute 1 is its level and attribute 2 its stat.
        CIsObject item = CGameWorld.GetUIDataManager().SelectItem;

        for (int i = 1; i <= 2; i++)
        {
            int gold = Gold();
            // The cost is read before each click, since it can change with the level.
            int cost = Shown(panel + "needmoney")[0];
            GameSession.Do("click UIRoot/CommonUI/" + panel + "once", "frames 10");
            Assert.Equal(level + i, Shown(panel + "level")[0]);
            Assert.Equal(level + i, item.QueryData().GetAttr(1));
            Assert.Equal(gold - cost, Gold());
        }
        // Two steps of the shown gain: before 100 and after 110 give 120.
        Assert.Equal(attack + 2 * (next - attack), Shown(panel + "before")[0]);
        Assert.Equal(attack + 2 * (next - attack), item.QueryData().GetAttr(2));

        // A third click with no stone left keeps the level at +2 and shows the panel's material go
        // button.
        GameSession.Do("click UIRoot/CommonUI/" + panel + "once", "frames 10");
        Assert.Equal(level + 2, item.QueryData().GetAttr(1));
        Assert.Contains(panel + "matdefault/materialdefault/go", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/makenewpanel/tabs/close");
    }

    [Fact]
    public void Gem_OpenedSocket_InlaidAndRemoved_ChangesTheAttack()
    {
        GameMaster("/level 20", "level 20");
        GameMaster("/item 4102 1", "item 4102 x1");
        const string panel = "UIRoot/CommonUI/equippanel/detail/gemequip/";
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beibao", "click UIRoot/CommonUI/equippanel/tabs/gems",
            "click UIRoot/CommonUI/equippanel/hero/gems/gemslot", "click " + panel + "socket0");
        int gold = Gold();
        int attack = Shown("equippanel/attr/attack")[0];
        // Confirming the socket opening costs exactly 1000 gold.
        GameSession.Do("click UIRoot/CommonUI/messagebox/ok", "frames 10");
        Assert.Equal(gold - 1000, Gold());

        // The gem list is shown after the socket's answer rebuilt the bag's gem tab.
        GameSession.Do("click " + panel + "socket0");
        Assert.Contains(panel + "gems/slot/name: Flawless Ruby", Player.Program.Screen());
        GameSession.Do("click " + panel + "gems/slot", "frames 10");
        // Inlaying 4102 adds 25 attack.
        Assert.Equal(attack + 25, Shown("equippanel/attr/attack")[0]);

        GameSession.Do("click " + panel + "socket0", "click " + panel + "remove", "frames 10");
        Assert.Equal(attack, Shown("equippanel/attr/attack")[0]);
        // Removing the gem restores the attack and puts the gem back in the gem list and the bag.
        Assert.Contains(CGameWorld.GetGemsManage().GetItemGemsList(), g => g.QueryItem().m_iItemID == 4102);
        Assert.Matches("equippanel/bag/items/bagcell/name: .*Flawless Ruby", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/equippanel/back", "click UIRoot/CommonUI/attributepanel/buttons/close");
    }
}
