/*
 * Two city-window tests against the server. A free item draw in the lottery shows an award and
 * then a free-in countdown. In the seven-day window, the day-3 gift is refused on day 1 without
 * spending diamonds, while the day-1 gift is marked taken, costs 10 diamonds and adds one item
 * 3001 to the backpack.
 */
using Xunit;

/// <summary>The lottery and the seven-day gifts, from the city through the server stand-in.</summary>
[Collection("2 jobs rewards")]
public class RewardTests
{
    public RewardTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void Lottery_AFreeItemDraw_GivesAnItemAndStartsTheCooldown()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/zhaohuan", "click UIRoot/CommonUI/lotterypanel/tabs/item");
        Assert.True(GameSession.WaitFor("lotterypanel/item/free: Free now"), Player.Program.Screen());

        GameSession.Do("click UIRoot/CommonUI/lotterypanel/item/one");
        Assert.True(GameSession.WaitFor("lotterypanel/award/name: ["), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/lotterypanel/award/back");
        // After the free draw, the panel shows the countdown to the next free draw instead of the
        // free button.
        Assert.Contains("lotterypanel/item/nofree/time: Free in", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/lotterypanel/tabs/close");
    }

    [Fact]
    public void SevenDays_TheDay3GiftIsRefusedOnDay1_AndTheDay1GiftCostsItsPrice()
    {
        // The diamond and item 3001 counts are read before any click, so later changes can be
        // compared with them.
        int diamonds = CGameWorld.MainRole().GetVipMoney();
        int potions = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(3001);
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/qiri", "click UIRoot/CommonUI/QiRiActivity/gifts/gift3", "frames 10");
        // Clicking the day-3 gift only shows its 30-diamond price. The unchanged diamonds on the
        // next line show that nothing was bought.
        Assert.Contains("gifts/gift3/price: 30 Diamonds", Player.Program.Screen());
        Assert.Equal(diamonds, CGameWorld.MainRole().GetVipMoney());

        GameSession.Do("click UIRoot/CommonUI/QiRiActivity/gifts/gift1");
        Assert.True(GameSession.WaitFor("gifts/gift1/price: Taken"), Player.Program.Screen());
        // The day-1 gift costs 10 diamonds and gives one item 3001.
        Assert.Equal(diamonds - 10, CGameWorld.MainRole().GetVipMoney());
        Assert.Equal(potions + 1, ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(3001));
        GameSession.Do("click UIRoot/CommonUI/QiRiActivity/close");
    }
}
