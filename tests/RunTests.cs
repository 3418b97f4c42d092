/*
 * Plays runs and checks the tutorial, map generation, lane changes, jump cooldown, distance, ads,
 * coins and the spacing between walls. Items() gathers the spawned objects of all three lanes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest {
  System.Collections.Generic.List<GameObject> Items() => gc.mc.leftItems.Concat(gc.mc.middleItems).Concat(gc.mc.rightItems).ToList();

  [Fact]
  public void ARunShowsTheTutorialOnlyOnceAndDressesThePlayer() {
    // 500 coins buy cart #2 and character #3; the player line on the tutorial screen shows both
    // applied.
    Do("click GameController GimmeMahMoney 500", "click GameController OpenMarketMenu", "click ShopItem#2 Buy", "click ShopItem#2 SelectYourself");
    Do("click MarketController ChangePage pers", "click ShopItem#3 Buy", "click ShopItem#3 SelectYourself");
    var screen = Do("click GameController StartGame", "screen");
    Assert.EndsWith("[tutorial]\ntimeScale: 0\nplaying: gameSound\nplayer: lane 0, z 3.00, SimpleCitizens_Racer_Black in Redstone(Clone)\n", screen);
    Assert.NotNull(GameObject.Find("capMesh"));
    // After the first run, a restart skips the tutorial and time runs at full speed.
    Do("click Tutorial Close", "wait 1", "click GameController GoToMarket", "click GameController RestartGame");
    Assert.Equal("[gameMenu]", Menus());
    Assert.Equal(1f, Time.timeScale);
  }

  [Fact]
  public void TheMapRunsFromForestThroughItsTransitionIntoCaveWithCoinsAndWallsInThreeLanes() {
    StartRun();
    // At the start, no middle-lane item lies closer than z 15, and no more than 5 items exist.
    Assert.DoesNotContain(gc.mc.middleItems, item => item.transform.position.z < 15f);
    Assert.InRange(Items().Count, 0, 5);
    Do("wait 15");
    var parts = Object.FindObjectsOfType(typeof(MapPart), false).Cast<MapPart>().OrderBy(part => part.transform.position.z);
    // After 15 seconds the parts, ordered by z, must go Forest, then one ForestToCave, then Cave.
    Assert.Matches("^(Forest )+ForestToCave (Cave )+$", string.Concat(parts.Select(part => part.type + " ")));
    var items = Items();
    Assert.Contains(items, item => item.name == "Wall");
    Assert.Contains(items, item => item.GetComponent<Coin>() != null);
    // The items span exactly three distinct x positions.
    Assert.Equal(3, items.Select(item => item.transform.position.x).Distinct().Count());
    Assert.Equal(0.0215f, RenderSettings.fogDensity, 4);
  }

  [Fact]
  public void ArrowsChangeLanesButNeverPastTheOuterOnes() {
    StartRun();
    // Extra presses past lane -1 or 1 leave the player in that outer lane.
    Assert.Contains("player: lane -1,", Do("key LeftArrow", "key LeftArrow", "screen"));
    Assert.Contains("player: lane 1,", Do("key RightArrow", "key RightArrow", "key RightArrow", "screen"));
  }

  [Fact]
  public void AJumpWaitsForTheCooldownThatTheJumpLevelSets() {
    Do("click GameController GimmeMahMoney 590", "click GameController OpenBurstMenu");
    // Three upgrades cost 80 + 190 + 320 = 590, all of the money.
    Do("click MarketController UpgradeJumpCooldown", "click MarketController UpgradeJumpCooldown", "click MarketController UpgradeJumpCooldown");
    StartRun();
    Assert.Contains("playing: gameSound, jumpSound\n", Do("key UpArrow", "screen"));
    Assert.Contains("playing: gameSound, jumpSound, landingSound\n", Do("wait 0.9", "screen"));
    // A press 1.9 seconds after the first jump is ignored, but one at 2.0 seconds jumps, so the
    // cooldown at level 3 ends between the two.
    Assert.Contains("playing: gameSound\n", Do("wait 1", "key UpArrow", "screen"));
    Assert.Contains("playing: gameSound, jumpSound\n", Do("wait 0.1", "key UpArrow", "screen"));
  }

  [Fact]
  public void EachMoveBackOfTheMapAddsItsLengthToTheDistanceAndRaisesTheDifficulty() {
    StartRun("wait 1");
    float difficulty = gc.mc.difficult, distance = StatsCollector.Instance.GetStat("temp_getDistance"), z;
    string shown;
    // Steps in 0.03-second frames until the player's z drops, which marks the map moving back.
    do {
      z = gc.playerContainer.transform.position.z;
      shown = gc.gameDistanceText.text;
      Do("wait 0.03");
    } while (gc.playerContainer.transform.position.z > z);
    Assert.Equal(distance + 72f, StatsCollector.Instance.GetStat("temp_getDistance"));
    Assert.Equal(difficulty + 0.05f, gc.mc.difficult);
    // The shown distance may have advanced by one during the last frame.
    Assert.InRange(int.Parse(gc.gameDistanceText.text), int.Parse(shown), int.Parse(shown) + 1);
    // Items more than 4 behind the player must be gone.
    Assert.DoesNotContain(Items(), item => item.transform.position.z < gc.playerContainer.transform.position.z - 4f);
  }

  [Fact]
  public void AnAdComesEveryHundredAndFiftySecondsOfPlay() {
    StartRun();
    // No ad at 149.9 seconds of play, but one by 150.1.
    Assert.DoesNotContain("Ad shown", Do("wait 149.9"));
    Assert.Contains("Ad shown", Do("wait 0.2"));
  }

  [Fact]
  public void TouchingACoinCollectsIt() {
    StartRun("wait 1");
    var coin = ((Coin)Object.FindObjectOfType(typeof(Coin))).gameObject;
    Assert.Contains("gameMoneyText: 1\n", Do("touch Coin", "wait 0.03", "screen"));
    Assert.True(gc.coinSound.isPlaying);
    Assert.False(coin.activeSelf);
    // A collected coin is hidden and also dropped from the lane lists.
    Assert.DoesNotContain(coin, Items());
  }

  [Fact]
  public void TwoWallsAreNeverNearerThanCheckNearWallsAllows() {
    StartRun();
    int seen = 0;
    for (int second = 0; second < 30; second++) {
      Do("wait 1");
      var walls = Items().Where(item => item.name == "Wall");
      var z = walls.Select(wall => wall.transform.localPosition.z).OrderBy(position => position).ToList();
      seen += z.Count;
      // Successive wall z values within a lane set must be at least 4.5 apart.
      Assert.All(z.Skip(1).Zip(z, (next, previous) => next - previous), gap => Assert.True(gap >= 4.5f, "gap " + gap));
    }
    // More than 30 wall sightings over 30 seconds, so the gap check actually had walls to compare.
    Assert.True(seen > 30);
  }
}
