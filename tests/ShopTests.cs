/*
 * Tests drive the shop screen through its named buttons and check the coins, the saved PlayerPrefs
 * values and the player's state after each press. Tests seed PlayerPrefs or the environment before
 * Launch, so the shop starts from those values. The helpers find a board's Buy and Equip buttons
 * by name, and Item reaches the ShopItem on the Equip button's parent. A board's saved value reads
 * 0 when not bought, 1 when owned and 2 when equipped.
 */
using System;
using Com.ZenveTro.MMMFinger;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    static Button Buy(string board) => Scene.FindButton("Buy_" + board);
    static Button Equip(string board) => Scene.FindButton("Equip_" + board);
    static ShopItem Item(string board) => Equip(board).transform.parent.GetComponent<ShopItem>();

    [Fact]
    public void CoinsBuyWhatTheyCoverAndTheRestStaysOffInRed()
    {
        PlayerPrefs.SetInt(Constants.COIN_AMOUNT, 250);
        Launch();
        Press("Shop");
        Assert.Equal(" 250", UI.shopCoinText.text);
        // Child index 4 of the item is read as its price label. It shows "x300" in red because 250
        // coins can't cover 300.
        Text leafPrice = Item(SurfBoards.SB_GRNLEAF).transform.GetChild(4).GetComponent<Text>();
        Assert.Equal("x300", leafPrice.text);
        Assert.Equal(Color.red, leafPrice.color);
        Assert.False(Buy(SurfBoards.SB_GRNLEAF).interactable);
        // Equip stays off for a board that isn't owned.
        Assert.False(Equip(SurfBoards.SB_BLCKSTRP).interactable);

        Press("Buy_" + SurfBoards.SB_BLCKSTRP);
        // This board costs 100, so 250 drops to 150. The next board costs 150, which takes the
        // coins to 0.
        Assert.Equal(150, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt(SurfBoards.SB_BLCKSTRP));
        Assert.True(Game.soundBuy.isPlaying);
        Assert.False(Buy(SurfBoards.SB_BLCKSTRP).interactable);
        Assert.True(Equip(SurfBoards.SB_BLCKSTRP).interactable);
        Press("Buy_" + SurfBoards.SB_YLLWDOTS);
        Assert.Equal(0, Coins);

        // The coins covered this board before the last two buys, and no longer do.
        Press("Buy_" + SurfBoards.SB_GRNSTRP);
        // With 0 coins the press changes nothing: no coins are spent and the board's value stays
        // 0.
        Assert.Equal(0, Coins);
        Assert.Equal(0, PlayerPrefs.GetInt(SurfBoards.SB_GRNSTRP));
        Assert.False(Buy(SurfBoards.SB_GRNSTRP).interactable);
    }

    [Fact]
    public void APremiumBoardNeedsTheInternetAndAPaidStore()
    {
        // The variable points the internet check at a server started by Serve, which answers 200
        // OK.
        Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", Serve("200 OK"));
        Launch();
        Assert.Equal("$0.99", Item(SurfBoards.SB_GOLD).transform.GetChild(4).GetComponent<Text>().text);

        // With no reachability, the purchase stops at the no-internet pop-up.
        Application.internetReachability = NetworkReachability.NotReachable;
        Press("Buy_" + SurfBoards.SB_GOLD);
        RunUntil(() => UI.shop_NoIntElement.activeSelf);
        Assert.True(UI.shop_NoIntElement.activeSelf);
        Assert.False(Item(SurfBoards.SB_GOLD).IsPurchased());

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Press("Buy_" + SurfBoards.SB_GOLD);
        RunUntil(() => InternetDetector.Instance.debugText.text == "Connected!");
        // The extra 0.1 s gives the purchase time to finish after connecting. The false checks
        // then show that the unpaid store blocked it, not timing.
        Run(0.1f);
        Assert.False(Item(SurfBoards.SB_GOLD).IsPurchased());
        Assert.Equal(0, PlayerPrefs.GetInt(SurfBoards.SB_GOLD));

        // Once the store reports paid, the same press completes the purchase.
        Services.Store.SetPaidForTest(true);
        Press("Buy_" + SurfBoards.SB_GOLD);
        RunUntil(() => Item(SurfBoards.SB_GOLD).IsPurchased());
        Assert.Equal(1, PlayerPrefs.GetInt(SurfBoards.SB_GOLD));
        Assert.True(Equip(SurfBoards.SB_GOLD).interactable);
    }

    [Fact]
    public void EquippingSelectsTheBoardAndHandsItsPerksToThePlayer()
    {
        PlayerPrefs.SetInt(SurfBoards.SB_SHARK, 1);
        Launch();
        // With nothing else equipped, defaultSB is saved as 2 and the player starts on it with one
        // shield.
        Assert.Equal(2, PlayerPrefs.GetInt("defaultSB"));
        Assert.Equal("defaultSB", Player.controlledSB.name);
        Assert.Equal(1, Player.maxShield);

        Press("Equip_" + SurfBoards.SB_SHARK);
        Assert.Equal(2, PlayerPrefs.GetInt(SurfBoards.SB_SHARK));
        Assert.Equal(1, PlayerPrefs.GetInt("defaultSB"));
        GameObject shark = Item(SurfBoards.SB_SHARK).itemInstance;
        Assert.Same(shark, Player.controlledSB);
        Assert.True(shark.activeSelf);
        Assert.Same(shark.GetComponent<SpriteRenderer>().sprite, SurfboardManager.Instance.mainMenuSB.sprite);
        // The shark board's perk raises the maximum shield to 3.
        Assert.Equal(3, Player.maxShield);
        Assert.False(Equip(SurfBoards.SB_SHARK).interactable);
        Assert.True(Equip("defaultSB").interactable);
        Assert.True(UI.choseInd.activeSelf);
        // The chosen indicator hides after about two seconds, so 2.1 s is enough to clear it.
        Run(2.1f);
        Assert.False(UI.choseInd.activeSelf);
        Press("Equip_defaultSB");
        Assert.Equal("defaultSB", Player.controlledSB.name);

        // The selected board comes back at the next launch.
        Host.Clear();
        PlayerPrefs.SetInt(SurfBoards.SB_SHARK, 2);
        Launch();
        Assert.Equal(SurfBoards.SB_SHARK, Player.controlledSB.name);
        Assert.False(Item("defaultSB").itemInstance.activeSelf);
        Assert.Same(Player.controlledSB.GetComponent<SpriteRenderer>().sprite, SurfboardManager.Instance.mainMenuSB.sprite);
    }

    [Fact]
    public void PopUpsCloseAndTheDraberaBoardIsClaimedAfterVisitingThePage()
    {
        Launch();
        Press("PopUpOK");
        Assert.False(UI.popUpElement.activeSelf);
        UI.shop_NoIntElement.SetActive(true);
        Press("ShopPopUpOK");
        Assert.False(UI.shop_NoIntElement.activeSelf);

        // The claim button stays off until the page has been visited.
        Assert.False(UI.claimSBBtn.interactable);
        Press("VisitFB");
        Assert.Equal(UI.fbPageURL, Application.openedURL);
        Assert.True(UI.claimSBBtn.interactable);
        Press("ClaimSB");
        Assert.Equal(1, PlayerPrefs.GetInt("draberaSB"));
        Assert.True(Equip("draberaSB").interactable);
        // The button turns off again after claiming, so a second claim is not offered.
        Assert.False(UI.claimSBBtn.interactable);
    }
}
