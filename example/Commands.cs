// Plays Unity's part for the game outside Unity: loads the scene, runs the frames, and takes typed commands
// in place of the player's taps, the buttons and the physics.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Commands {
  const float FrameTime = 1f / 30f;
  readonly GameController gc;

  public Commands(GameController gc) {
    this.gc = gc;
  }

  /// <summary>
  /// Any exception from a command is printed as an Error line, and the loop reads the next line
  /// until standard input ends.
  /// </summary>
  public static void Main() {
    var commands = new Commands(Scene.Load());
    string line;
    while ((line = System.Console.ReadLine()) != null) {
      try {
        commands.Run(line);
      } catch (System.Exception e) {
        System.Console.WriteLine("Error: " + e.Message);
      }
    }
  }

  public void Run(string line) {
    // Runs of spaces count as one; words that fit none of the shapes below, such as key with a
    // name KeyCode lacks, give Unknown command.
    var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) return;
    if (words[0] == "click" && words.Length >= 3) {
      Click(words[1], words[2], words.Length > 3 ? words[3] : null);
    } else if (words[0] == "key" && words.Length == 2 && System.Enum.TryParse(words[1], out KeyCode key)) {
      // The press lasts only through the one frame run next, because the end of each frame clears
      // the pressed keys.
      UnityHost.Press(key);
      UnityHost.Frame(FrameTime);
    } else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) {
      // The frame count is seconds over FrameTime, rounded: wait 1 runs 30 frames, wait 0.1 runs
      // 3, and a zero or negative time runs none.
      for (int i = 0; i < System.Math.Round(seconds / FrameTime); i++) UnityHost.Frame(FrameTime);
    } else if (words[0] == "touch" && words.Length == 2) {
      var found = Find(words[1], false);
      if (found.Length == 0) System.Console.WriteLine("Nothing to touch: no active " + words[1]);
      // the player's collider enters it, as Unity's physics would tell it
      else ((Component)found[0]).gameObject.SendMessage("OnTriggerEnter", gc.playerContainer.GetComponent<Collider>());
    } else if (words[0] == "screen") {
      Screen();
    } else {
      System.Console.WriteLine("Unknown command: " + line);
    }
  }

  static Object[] Find(string typeName, bool includeInactive) {
    // The type is looked up by full name in the game's assembly, then in the one holding
    // GBNHZshow; an unknown name, or a type not derived from Component, gives an empty array.
    var type = typeof(GameController).Assembly.GetType(typeName) ?? typeof(GBNHZshow).Assembly.GetType(typeName);
    return type == null || !type.IsSubclassOf(typeof(Component)) ? new Object[0] : Object.FindObjectsOfType(type, includeInactive);
  }

  // As a button would: the n-th component of that type, active or not.
  void Click(string target, string method, string argument) {
    // Type#n picks index n, counting from zero, in the order Find returns, so ShopItem#2 is the
    // third; without # the first is used.
    var name = target.Split('#');
    var found = Find(name[0], true);
    int n = name.Length > 1 ? int.Parse(name[1]) : 0;
    if (n >= found.Length) {
      System.Console.WriteLine("Unknown component: " + target);
      return;
    }
    var info = found[n].GetType().GetMethod(method);
    if (info == null) {
      System.Console.WriteLine("Unknown method: " + target + " " + method);
      return;
    }
    var parameters = info.GetParameters();
    // The one argument word is converted to each parameter's type; a method without parameters
    // ignores it.
    var arguments = parameters.Select(p => System.Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
    // This lets the method's own exception, not a TargetInvocationException, reach Main's Error
    // line.
    info.Invoke(found[n], BindingFlags.DoNotWrapExceptions, null, arguments, null);
  }

  // What a player would see: the menus that show with their texts and bars, the time, the sounds and the cart.
  void Screen() {
    foreach (var menu in new[] { gc.startMenu, gc.marketMenu, gc.burstMenu, gc.gameMenu, gc.pauseMenu, gc.resultMenu, gc.tutorial }) {
      if (!menu.activeInHierarchy) continue;
      System.Console.WriteLine("[" + menu.name + "]");
      foreach (var c in menu.GetComponentsInChildren<Component>()) {
        // Only active objects appear; an image is listed only when partly filled, floored to a
        // percentage, so 0.456 shows as 45%.
        if (c is Text text) System.Console.WriteLine("  " + c.gameObject.name + ": " + text.text);
        if (c is Image image && image.fillAmount < 1f) System.Console.WriteLine("  " + c.gameObject.name + ": " + Mathf.FloorToInt(image.fillAmount * 100) + "%");
      }
    }
    System.Console.WriteLine("timeScale: " + Time.timeScale);
    var sounds = new[] { gc.menuSound, gc.gameSound, gc.coinSound, gc.crashSound, gc.jumpSound, gc.landingSound };
    System.Console.WriteLine("playing: " + string.Join(", ", sounds.Where(s => s.isPlaying).Select(s => s.gameObject.name)));
    if (gc.playerContainer.activeInHierarchy) {
      // The value is read by reflection from a private field, so renaming that field in
      // PlayerController makes this line throw.
      var lane = typeof(PlayerController).GetField("position", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gc.pc);
      // Skip(1) drops the cart holder's own transform, so this names its first child, or nothing
      // when it has none.
      var cart = gc.playerInContainer.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.gameObject.name).FirstOrDefault();
      System.Console.WriteLine("player: lane " + lane + ", z " + gc.playerContainer.transform.position.z.ToString("0.00") + ", "
        + gc.playerSkin.GetComponent<SkinnedMeshRenderer>().material?.name + " in " + cart);
    }
  }
}
