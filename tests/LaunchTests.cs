/*
 * Checks the values saved on a first launch and the exact start screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest {
  [Fact]
  public void FirstLaunchStoresTheDefaultsAndShowsTheStartMenu() {
    // Stored counts of carts, characters and jump levels.
    Assert.Equal(new[] { 0, 6, 15, 6, 0 }, new[] { "money", "numberOfcart", "numberOfpers", "numberOfJump", "continueCount" }.Select(PlayerPrefs.GetInt));
    Assert.Equal("[startMenu]\n  bestRaceText: 0\n  totalTriesText: 0\n  gainedText: ?\ntimeScale: 1\nplaying: menuSound\n", Do("screen"));
  }
}
