using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    private static string image(string name)
    {
        return GameObject.Find(name).GetComponent<Image>().sprite.name;
    }

    // What billing answers for a paid purchase; only a test makes one.
    private static void paid(string sku)
    {
        GameObject.Find(sku).SendMessage("buyCallBack", "{\"sku\":\"" + sku + "\"}");
    }

    [Fact]
    public void aCharacterBoughtWithCoinsIsUsedThenAnotherIsPicked()
    {
        restart(userHelper => userHelper.setCoins(600));
        click("characters");
        Assert.Equal(("Rookie", "0", "600", "Pic/using"), (text("title"), text("desc").Length.ToString(), text("coins"), image("buy")));
        click("science");
        Assert.Equal(("Scientist", "Get 10% bonus coins when \n answer science questions correctly", "Pic/buy"), (text("title"), text("desc"), image("buy")));
        click("buy");
        Assert.Equal(("100", "Pic/using"), (text("coins"), image("buy")));
        click("normal");
        Assert.Equal("Pic/use", image("buy"));
        click("science");
        Assert.Equal("Pic/using", image("buy"));
        click("normal");
        click("buy");
        click("home");
        Assert.Equal(("Rookie", "100"), (text("character"), text("coins")));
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
    public void charactersCostFiveHundredAndTheAlmightyOneThousandOrOpenTheShop()
    {
        restart(userHelper => userHelper.setCoins(999));
        click("characters");
        click("almighty");
        Assert.Equal("Get 10% bonus coins when \n answer All questions correctly", text("desc"));
        click("buy");
        Assert.Equal("playerChangeScence,ShopScence", scenes());
        click("closeShop");
        click("history");
        click("buy");
        Assert.Equal("499", text("coins"));
        click("art");
        click("buy");
        Assert.Equal(("playerChangeScence,ShopScence", "499"), (scenes(), text("coins")));
        Assert.False(new UserHelper().getUnlockPlayer("art"));
    }

    [Fact]
    public void theShopShowsThePricesAndOnlyAPaidPurchaseAddsCoins()
    {
        click("shop");
        Assert.Equal("startScence,ShopScence", scenes());
        Assert.Equal(("$0.99 Buy", "$4.99 Buy", "$9.99 Buy", "$49.99 Buy"), (text("100coins"), text("500coins"), text("1000coins"), text("5000coins")));
        click("500coins");
        Assert.Equal("0", text("coins"));
        paid("500coins");
        Assert.Equal(("700", 700), (text("coins"), new UserHelper().getCoins()));
        click("closeShop");
        Assert.Equal("startScence", scenes());
    }

    [Fact]
    public void theEnergyOverlayRefillsForCoinsAndSendsThePlayerToTheShopWhenShort()
    {
        restart(userHelper =>
        {
            for (int i = 0; i < 5; i++)
            {
                userHelper.useEnergy();
            }
        });
        click("addEnergy");
        Assert.Equal(("startScence,EnergyScence", "0"), (scenes(), text("energyCoins")));
        click("refill");
        Assert.Equal("startScence,EnergyScence,ShopScence", scenes());
        paid("100coins");
        Assert.Equal("100", text("energyCoins"));
        click("closeShop");
        click("refill");
        Assert.Equal(("startScence", "5", "0"), (scenes(), text("energy"), text("coins")));
        wait(1);
        Assert.Equal("5/5", text("energy"));
    }
}
