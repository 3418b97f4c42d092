/*
 * Drives runs to their end and checks the result menu, the stored best distance, banking,
 * continues, pausing and leaving a run. Each test starts from fresh saved values and a fixed
 * random seed, then reads the printed screen, ads and analytics events, or the controllers' fields
 * directly.
 */
using UnityEngine;
using Xunit;

public class EndTests : GameTest {
  [Fact]
  public void CrashingIntoAWallEndsTheRunWithItsResults() {
    // Five seconds of play, then one coin and a wall; "screen" appends the menu dump to the same
    // captured output as the analytics line.
    var screen = StartRun("wait 5", "touch Coin", "touch Wall", "screen");
    Assert.Contains("Analytics event: Dead = Crash\n", screen);
    // The distance is taken from the label itself because it depends on frame timing, while the
    // single coin shows up as gained 1 with no bonus.
    Assert.Contains("[resultMenu]\n  resultDistance: " + gc.resultDistance.text + "\n  resultGained: 1\n  resultDistanceBonus: 0\n  resultPercent: +0%\n  resultMoney: 0\n", screen);
    Assert.InRange(float.Parse(gc.resultDistance.text), 20f, 40f);
    // The record must match the shown distance to two decimal places.
    Assert.Equal(float.Parse(gc.resultDistance.text), PlayerPrefs.GetFloat("record_distance"), 2);
    Assert.Contains("playing: gameSound, coinSound, crashSound\n", screen);
    Assert.Equal("[resultMenu]", Menus());
    Assert.False(gc.pc.inGame);
  }

  [Fact]
  public void TheDistanceBonusBandsChangeJustPastEachThousand() {
    StartRun();
    while (Object.FindObjectOfType(typeof(Wall)) == null) Do("click GameController RestartGame");
    // The shown result is the pushed value plus 72, so 1000.25 is pushed as 928.25 and must read
    // "+5%", while exactly 1000 still reads "+0%".
    var bands = new[] { (1000f, "+0%"), (1000.25f, "+5%"), (2000f, "+5%"), (2000.25f, "+10%"), (3000.25f, "+20%"),
      (4000.25f, "+40%"), (5000.25f, "+60%"), (6000.25f, "+80%"), (7000f, "+80%"), (7000.25f, "+100%") };
    foreach (var (distance, band) in bands) {
      // Clearing before each push keeps earlier pushes from adding up across the bands.
      StatsCollector.Instance.Clear();
      StatsCollector.Instance.PushStat("temp_addDistance", distance - 72f);
      Do("touch Wall");
      Assert.Equal(distance.ToString(), gc.resultDistance.text);
      Assert.Equal(band, gc.resultPercent.text);
    }
  }

  [Fact]
  public void TheBestDistanceIsKeptWhenALaterRunIsShorter() {
    StartRun("wait 10", "touch Wall");
    var best = float.Parse(gc.resultDistance.text);
    // A five-second run is expected to fall short of the ten-second one.
    Do("click GameController RestartGame", "wait 5", "touch Wall");
    Assert.True(float.Parse(gc.resultDistance.text) < best);
    Assert.Equal(best, PlayerPrefs.GetFloat("record_distance"), 2);
    Assert.Contains("bestRaceText: " + PlayerPrefs.GetFloat("record_distance") + "\n", Do("click GameController OpenStartMenu", "screen"));
  }

  [Fact]
  public void BankingAddsTheCoinsAndTheirBonusToTheMoney() {
    StartRun("wait 5");
    // Ten coins plus a 2000 distance give a bonus of 1, so the market shows 10 + 1 = 11.
    for (int i = 0; i < 10; i++) StatsCollector.Instance.PushStat("temp_addMoney");
    StatsCollector.Instance.PushStat("temp_addDistance", 2000f);
    Do("touch Wall", "click GameController AddTempMoney");
    Assert.Equal("1", gc.resultDistanceBonus.text);
    Assert.Contains("totalTriesText: 1\n", Do("click GameController OpenStartMenu", "screen"));
    Assert.Contains("moneyMarketValue: 11\n", Do("click GameController OpenMarketMenu", "screen"));
  }

  [Fact]
  public void AContinueTakesTheWallAwayAndTheRunGoesOnAtSpeedFour() {
    // 50 coins buy exactly one continue.
    Do("click GameController GimmeMahMoney 50", "click GameController OpenBurstMenu", "click MarketController BuyContinue");
    StartRun("wait 10");
    var wall = ((Wall)Object.FindObjectOfType(typeof(Wall))).transform.parent.gameObject;
    Assert.Contains("resultUseContinueCount: x1\n", Do("touch Wall", "screen"));
    float difficulty = gc.mc.difficult;
    Do("click GameController UseContinue");
    Assert.Equal(0, PlayerPrefs.GetInt("continueCount"));
    Assert.False(wall.activeSelf);
    // Using the continue halves the difficulty and hides the wall's parent object.
    Assert.Equal(difficulty * 0.5f, gc.mc.difficult);
    Assert.Equal("[gameMenu]", Menus());
    Do("wait 0.03");
    // One short frame later the player's speed is expected to sit between 4 and 4.1.
    Assert.InRange(gc.pc.speed, 4f, 4.1f);
  }

  [Fact]
  public void WithNoContinueLeftUseContinueDoesNothing() {
    StartRun("wait 5", "touch Wall", "click GameController UseContinue");
    Assert.Equal("[resultMenu]", Menus());
    Assert.False(gc.pc.inGame);
  }

  [Fact]
  public void PausingStopsTimeAndEveryThirdPauseShowsAnAd() {
    StartRun("wait 1");
    // The first pause shows no ad.
    Assert.DoesNotContain("Ad shown", Do("click GameController PauseGame true"));
    float z = gc.playerContainer.transform.position.z;
    Assert.Contains("[pauseMenu]\ntimeScale: 0\n", Do("wait 1", "screen"));
    // With timeScale 0 the host's deltaTime is 0, so a one-second wait must not move the player.
    Assert.Equal(z, gc.playerContainer.transform.position.z);
    Do("click GameController PauseGame false");
    Assert.Equal("[gameMenu]", Menus());
    Assert.DoesNotContain("Ad shown", Do("click GameController PauseGame true", "click GameController ContinueGame"));
    Assert.Equal(1f, Time.timeScale);
    // The third pause shows an ad, and the fourth shows none.
    Assert.Contains("Ad shown", Do("click GameController PauseGame true"));
    Assert.DoesNotContain("Ad shown", Do("click GameController ContinueGame", "click GameController PauseGame true"));
  }

  [Fact]
  public void LeavingARunGoesToTheMarketAndClearsTheMap() {
    // Leaving a run from the pause menu restores timeScale 1, switches to the menu sound and
    // removes every map part and coin.
    var screen = StartRun("wait 3", "click GameController PauseGame true", "click GameController GoToMarket", "screen");
    Assert.Contains("timeScale: 1\nplaying: menuSound\n", screen);
    Assert.Equal("[marketMenu]", Menus());
    Assert.Empty(Object.FindObjectsOfType(typeof(MapPart), false));
    Assert.Empty(Object.FindObjectsOfType(typeof(Coin), false));
    Do("click GameController RestartGame");
    // A restart resets the distance to -72 and rebuilds the map.
    Assert.Equal(-72f, StatsCollector.Instance.GetStat("temp_getDistance"));
    Assert.NotEmpty(Object.FindObjectsOfType(typeof(MapPart), false));
  }
}
