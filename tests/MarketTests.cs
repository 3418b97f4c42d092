/*
 * Exercises the market pages, buying and selecting items, continues and jump upgrades. It reads
 * money and ownership back from PlayerPrefs, the printed screen and the market controller's item
 * list.
 */
using UnityEngine;
using Xunit;

public class MarketTests : GameTest {
  [Fact]
  public void TheMarketListsCartsOrCharactersAndMovesThroughThem() {
    var carts = Do("click GameController OpenMarketMenu", "screen");
    // The first cart is selected, and the second costs 100 while there is no money.
    Assert.Contains("itemName: Charcoal\n  selectText: Selected\n  itemName: Iron\n  itemValue: 100\n  nemObject: Not enough money\n", carts);
    Assert.Contains("nextPageText: Next\n  rightButton: >\n", carts);
    var characters = Do("click MarketController ChangePage pers", "click MarketController Right", "screen");
    // Passing true also counts inactive items, giving 15, the same as the stored character count.
    Assert.Equal(15, Object.FindObjectsOfType(typeof(ShopItem), true).Length);
    Assert.Contains("itemName: Biker\n  itemValue: 1290\n", characters);
    Assert.Contains("nextPageText: Start\n  leftButton: <\n  rightButton: >\n", characters);
    // On the first page there is no left button.
    Assert.DoesNotContain("leftButton", Do("click MarketController Left", "screen"));
    Do("click GameController OpenStartMenu", "click GameController OpenMarketMenu");
    // Reopening the market rebuilds the cart page with its 6 items.
    Assert.Equal(6, gc.mkc.shopItems.Count);
  }

  [Fact]
  public void EnoughMoneyBuysAnItemForGoodAndAnAdFollows() {
    // 150 coins buy the 100-coin Iron cart, leaving 50.
    var said = Do("click GameController GimmeMahMoney 150", "click GameController OpenMarketMenu", "click ShopItem#1 Buy");
    Assert.Contains("Analytics event: Buy Item = Iron", said);
    // Switching pages away and back reloads the items, so isSold is read from freshly built items.
    Do("click MarketController ChangePage pers", "click MarketController ChangePage cart");
    Assert.True(gc.mkc.shopItems[1].isSold);
    Assert.Equal(50, PlayerPrefs.GetInt("money"));
    // The ad follows the purchase after about four seconds: not at 3.9, but by 4.1.
    Assert.DoesNotContain("Ad shown", Do("wait 3.9"));
    Assert.Contains("Ad shown", Do("wait 0.2"));
  }

  [Fact]
  public void TooLittleMoneyBuysNothing() {
    // 99 is one short of the 100-coin price.
    Do("click GameController GimmeMahMoney 99", "click GameController OpenMarketMenu", "click ShopItem#1 Buy");
    Assert.False(gc.mkc.shopItems[1].isSold);
    Assert.Equal(0, PlayerPrefs.GetInt("item_cart_1"));
    Assert.Equal(99, PlayerPrefs.GetInt("money"));
  }

  [Fact]
  public void ASoldItemBecomesTheCurrentOneAndAnUnsoldOneIsRefused() {
    Do("click GameController GimmeMahMoney 50", "click GameController OpenMarketMenu", "click MarketController ChangePage pers");
    // Selecting the unsold second character is refused, so the bought first one stays current.
    Do("click ShopItem#1 Buy", "click ShopItem#1 SelectYourself", "click ShopItem#2 SelectYourself");
    Assert.Equal(1, PlayerPrefs.GetInt("currentpers"));
    Assert.Equal(new[] { "Select", "Selected", "Select" }, gc.mkc.shopItems.GetRange(0, 3).ConvertAll(item => item.selectText.text));
  }

  [Fact]
  public void AContinueCostsFiftyCoinsAndNineAreTheMost() {
    // 49 coins are one short of a continue.
    Do("click GameController GimmeMahMoney 49", "click GameController OpenBurstMenu", "click MarketController BuyContinue");
    Assert.Equal(0, PlayerPrefs.GetInt("continueCount"));
    Do("click GameController GimmeMahMoney 951");
    // 49 + 951 = 1000 coins; of ten tries only nine succeed, 9 × 50 = 450, leaving 550.
    for (int i = 0; i < 10; i++) Do("click MarketController BuyContinue");
    Assert.Equal(550, PlayerPrefs.GetInt("money"));
    Assert.Contains("continueNum: x9", Do("screen"));
  }

  [Fact]
  public void EachJumpLevelCostsItsOwnPriceUpToTheTop() {
    Do("click GameController GimmeMahMoney 3000", "click GameController OpenBurstMenu");
    int money = 3000, level = 0;
    // Six levels costing 2440 in total, leaving 560 of the 3000.
    foreach (var price in new[] { 80, 190, 320, 460, 610, 780 }) {
      Assert.Contains("jumpCooldownValue: " + price, Do("screen"));
      Assert.Contains("Analytics event: Upgrade = jump_" + ++level, Do("click MarketController UpgradeJumpCooldown"));
      Assert.Equal(money -= price, PlayerPrefs.GetInt("money"));
    }
    Assert.False(gc.mkc.jumpCooldownObject.activeSelf);
    // Past the top, a seventh upgrade takes no money and the level stays at 6.
    Do("click MarketController UpgradeJumpCooldown");
    Assert.Equal(money, PlayerPrefs.GetInt("money"));
    Assert.Equal(6, PlayerPrefs.GetInt("currentJump"));
    Assert.Contains("Ad shown", Do("wait 4.1"));
  }

  [Fact]
  public void TheMenuButtonsSwitchMenus() {
    Do("click GameController OpenMarketMenu");
    Assert.Equal("[marketMenu]", Menus());
    Do("click GameController OpenBurstMenu", "click GameController GimmeMahMoney 20");
    Assert.Contains("[burstMenu]\n  moneyBurstValue: 20\n", Do("screen"));
    Do("click GameController OpenStartMenu");
    Assert.Equal("[startMenu]", Menus());
    Do("click GameController OpenBurstMenu", "click GameController OpenGameMenu");
    // Opening the game menu from the burst menu leaves the start menu shown alongside it.
    Assert.Equal("[startMenu] [gameMenu]", Menus());
  }
}
