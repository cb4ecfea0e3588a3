/*
 * Drives the menu through a host that takes "press" commands naming an object and method, and
 * checks the hint shop, the real-money coin shop and the reward video. Each test starts a
 * returning player whose saved state, as the assertions show, holds 200 coins and 5 hints. Each
 * test then reads PlayerPrefs, the static counters on MainMenuCotrol and the menu objects.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// The rows follow from the 200 starting coins: pack 0 costs 30 coins for 1 hint, pack 1 costs
    /// 50 for 2, pack 2 costs 70 for 3 and pack 3 costs 120 for 5.
    /// </summary>
    [Theory]
    [InlineData(0, 170, 6)]
    [InlineData(1, 150, 7)]
    [InlineData(2, 130, 8)]
    [InlineData(3, 80, 10)]
    public void HintsAreBoughtWithCoins(int pack, int coinsLeft, int hints)
    {
        var host = Play.Start(Play.Returning());
        host.Run("press hintShopPanel.SetActive true");
        host.Run("press MainMenuCotrol.BuyHints " + pack);
        Assert.Equal(coinsLeft, PlayerPrefs.GetInt("totalCoins"));
        Assert.Equal(hints, PlayerPrefs.GetInt("numberOfHints"));
        // Only the hints just bought are shown, which is the new total minus the 5 held before, so
        // pack 3 shows 5.
        Assert.Equal((hints - 5).ToString(), Play.Menu.hintsBoughtDisplay.text);
        Assert.True(Play.Menu.afterPurchaseMenu.activeSelf && Play.Menu.hintsBought.activeSelf);
        Assert.Equal(coinsLeft.ToString(), Play.Menu.gameMenuTotalCoinsDisplay.text);
    }

    [Fact]
    public void WithoutTheCoinsTheCoinShopOpens()
    {
        // 100 coins fall short of the 120 that pack 3 costs, so the coin shop opens instead and
        // neither counter changes.
        var host = Play.Start(Play.Returning(("totalCoins", 100)));
        host.Run("press MainMenuCotrol.BuyHints 3");
        Assert.True(Play.Menu.shopPanel.activeSelf);
        Assert.Equal(100, MainMenuCotrol.totalCoins);
        Assert.Equal(5, MainMenuCotrol.numberOfHints);
    }

    [Fact]
    public void TheCoinShopShowsTheStorePricesAndAnUnpaidPurchaseFails()
    {
        var host = Play.Start(Play.Returning());
        host.Run("press MainMenuCotrol.ShowShopPanel");
        var prices = Play.Menu.shopPanel.GetComponent<PrikazijLocCenu>();
        Assert.Equal(new[] { "$0.99", "$1.99", "$2.99", "$4.99", "$9.99" }, new[] { prices.text1.text, prices.text2.text, prices.text3.text, prices.text4.text, prices.text5.text });
        Assert.True(Play.Menu.watchVideoShopButton.activeSelf);
        // With no approval set the store purchase fails, and the 200 coins stay as they were.
        host.Run("press PrikazijLocCenu.BuyConsumable_2");
        Assert.True(Play.Menu.afterPurchaseMenu.activeSelf && Play.Menu.purchaseOrVideoFailed.activeSelf);
        Assert.Equal(200, MainMenuCotrol.totalCoins);
    }

    [Theory]
    [InlineData("BuyConsumable_1", 100)]
    [InlineData("BuyConsumable_3", 250)]
    [InlineData("BuyConsumable_5", 1000)]
    public void AnApprovedPurchaseAddsItsCoins(string pack, int coins)
    {
        var host = Play.Start(Play.Returning());
        host.Run("press MainMenuCotrol.ShowShopPanel");
        // With approves set, the pack's coins are added to the 200 held, so BuyConsumable_3 ends
        // at 450.
        StoreStandIn.approves = true;
        host.Run("press PrikazijLocCenu." + pack);
        Assert.Equal(200 + coins, PlayerPrefs.GetInt("totalCoins"));
        Assert.True(Play.Menu.purchaseCompleted.activeSelf);
        Assert.Equal(coins.ToString(), Play.Menu.amountBoughtDisplay.text);
    }

    [Fact]
    public void RestorePurchasesSaysItIsNotSupportedHere()
    {
        // Restore is checked only through its printed line, which names the LinuxPlayer platform
        // the host reports.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Play.Printed(Play.Start(Play.Returning()), "press Purchaser.RestorePurchases"));
    }

    [Fact]
    public void TheRewardVideoGives90Coins()
    {
        var host = Play.Start(Play.Returning());
        host.Run("press MainMenuCotrol.ShowShopPanel");
        host.Run("press MainMenuCotrol.WatchVideoForGemsFromShop");
        // The video pays 90 coins, so 200 becomes 290.
        Assert.Equal(290, PlayerPrefs.GetInt("totalCoins"));
        Assert.True(Play.Menu.afterPurchaseMenu.activeSelf && Play.Menu.videoCompleted.activeSelf);
        host.Run("press afterPurchaseMenu.SetActive false");
        Assert.False(Play.Menu.afterPurchaseMenu.activeSelf);
    }
}
