/*
 * Checks the character page, the coin shop and the energy overlay; purchases go through paid(),
 * because clicking a pack alone adds no coins.
 */
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void aCharacterBoughtWithCoinsIsUsedThenAnotherIsPicked()
    {
        restart(userHelper => userHelper.setCoins(500));
        click("characters");
        // For the default character, the only check on the description is that it is empty.
        Assert.Equal(("Rookie", "0", "500"), (text("title"), text("desc").Length.ToString(), text("coins")));
        click("science");
        Assert.Equal(("Scientist", "Get 10% bonus coins when \n answer science questions correctly", "Pic/buy"), (text("title"), text("desc"), image("buy")));
        // Buying the scientist takes all 500 coins and puts the scientist in use.
        click("buy");
        Assert.Equal(("0", "Pic/using"), (text("coins"), image("buy")));
        click("buy");
        // Pressing buy on the character in use stays on the page and charges nothing.
        Assert.Equal(("playerChangeScence", "0"), (scenes(), text("coins")));
        click("normal");
        // An owned character that is not in use shows use; the one in use shows using.
        Assert.Equal("Pic/use", image("buy"));
        click("science");
        Assert.Equal("Pic/using", image("buy"));
        click("normal");
        click("buy");
        click("home");
        Assert.Equal(("Rookie", "0"), (text("character"), text("coins")));
        click("characters");
        click("science");
        click("buy");
        click("home");
        Assert.Equal("Scientist", text("character"));
        click("play");
        wait(3);
        Assert.Matches(@"player_science\(Clone\) #science \w+ \(you\)", Game.show());
    }

    [Fact]
    public void theAlmightyCostsOneThousandOrOpensTheShopWhoseCoinsShowOnThePage()
    {
        restart(userHelper => userHelper.setCoins(999));
        click("characters");
        click("almighty");
        Assert.Equal("Get 10% bonus coins when \n answer All questions correctly", text("desc"));
        click("buy");
        Assert.Equal("playerChangeScence,ShopScence", scenes());
        Assert.False(new UserHelper().getUnlockPlayer("almighty"));
        paid("100coins");
        click("closeShop");
        // The shop's coins show on the character page after closing, 999 + 100 = 1099, and the
        // almighty's 1000 then leaves 99.
        Assert.Equal("1099", text("coins"));
        click("buy");
        Assert.Equal(("playerChangeScence", "99"), (scenes(), text("coins")));
    }

    [Fact]
    public void theShopShowsThePricesAndOnlyAPaidPurchaseAddsCoins()
    {
        click("shop");
        Assert.Equal("startScence,ShopScence", scenes());
        Assert.Equal(("$0.99 Buy", "$4.99 Buy", "$9.99 Buy", "$49.99 Buy"), (text("100coins"), text("500coins"), text("1000coins"), text("5000coins")));
        click("500coins");
        // Clicking a pack adds nothing until billing answers; the 500 pack then adds 700.
        Assert.Equal("0", text("coins"));
        paid("500coins");
        Assert.Equal(("700", 700), (text("coins"), new UserHelper().getCoins()));
        click("closeShop");
        Assert.Equal("startScence", scenes());
    }

    [Fact]
    public void theEnergyOverlayOpensAtNoEnergyRefillsForCoinsAndSendsThePlayerToTheShopWhenShort()
    {
        click("addEnergy");
        // At full energy the add button does not open the overlay.
        Assert.Equal("startScence", scenes());
        restartWithEnergy(0);
        click("addEnergy");
        Assert.Equal(("startScence,EnergyScence", "0"), (scenes(), text("energyCoins")));
        click("refill");
        // A refill with too few coins opens the shop over the overlay.
        Assert.Equal("startScence,EnergyScence,ShopScence", scenes());
        paid("500coins");
        Assert.Equal("700", text("energyCoins"));
        click("closeShop");
        click("refill");
        // The refill costs 100 coins (700 - 100 = 600), fills energy to five and closes the
        // overlay.
        Assert.Equal(("startScence", "5", "600"), (scenes(), text("energy"), text("coins")));
        wait(1);
        Assert.Equal("5/5", text("energy"));
    }
}
