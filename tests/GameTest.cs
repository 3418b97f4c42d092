using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Every test starts the game for the first time, with the same random map, in the example's scene, and drives it with the example's commands.
public abstract class GameTest {
  protected readonly GameController gc;
  readonly Commands commands;

  protected GameTest() {
    // Clearing the stored prefs makes every test a first launch.
    PlayerPrefs.DeleteAll();
    // A fixed seed gives every test the same random map.
    Random.InitState(1);
    gc = Scene.Load();
    commands = new Commands(gc);
  }

  // From the start menu through the market into a run, past the tutorial.
  protected string StartRun(params string[] then) {
    return Do(new[] { "click GameController OpenMarketMenu", "click GameController StartGame", "click Tutorial Close" }.Concat(then).ToArray());
  }

  /// <summary>
  /// Menu headers are the lines starting with "[", joined by spaces when more than one menu is
  /// open.
  /// </summary>
  protected string Menus() => string.Join(" ", Do("screen").Split('\n').Where(line => line.StartsWith("[")));

  // What the commands print: the screen, the ads and the analytics events.
  protected string Do(params string[] lines) {
    var output = new StringWriter();
    var console = System.Console.Out;
    // Standard output is shared by the whole process, which is why tests run one at a time. It is
    // put back even when a command throws.
    System.Console.SetOut(output);
    try {
      foreach (var line in lines) commands.Run(line);
    } finally {
      System.Console.SetOut(console);
    }
    return output.ToString();
  }
}
