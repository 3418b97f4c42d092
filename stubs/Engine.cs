// A plain stand-in for Unity (UnityEngine), the host program, which no registry serves:
// only the members that the game's scripts call, written from those calls. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {
  [System.AttributeUsage(System.AttributeTargets.Field)]
  public class HeaderAttribute : System.Attribute {
    public HeaderAttribute(string header) { }
  }

  [System.AttributeUsage(System.AttributeTargets.Field)]
  public class SerializeField : System.Attribute { }

  /// <summary>
  /// Only four keys, unlike Unity's KeyCode, which has every key.
  /// </summary>
  public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }

  public static class Input {
    public static bool GetKeyDown(KeyCode key) => UnityHost.keys.Contains(key);
  }

  public static class Time {
    public static float timeScale = 1f;
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float unscaledTime { get; internal set; }
  }

  public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  // Kept in memory for as long as the program runs.
  public static class PlayerPrefs {
    static Dictionary<string, object> values = new Dictionary<string, object>();
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static void DeleteAll() => values.Clear();
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetFloat(string key, float value) => values[key] = value;
    public static void SetString(string key, string value) => values[key] = value;
  }

  public static class RenderSettings {
    public static float fogDensity;
  }

  public static class Debug {
    public static void Log(object message) => System.Console.Error.WriteLine(message);
  }

  public class Material : Object { }

  public class Sprite : Object { }

  public class Collider : Component { }

  public class SkinnedMeshRenderer : Component {
    /// <summary>
    /// A plain field: reading it gives the assigned material itself, whereas Unity's material
    /// property makes and returns a per-renderer copy named with (Instance) added.
    /// </summary>
    public Material material;
  }

  public class Animator : Component {
    /// <summary>
    /// Both calls are ignored, so nothing animates, whereas Unity sets the animator's parameters.
    /// </summary>
    public void SetFloat(string name, float value) { }
    public void SetTrigger(string name) { }
  }

  // Its clip is blank: one second long, or endless when it loops.
  public class AudioSource : Component {
    public bool loop;
    float startedAt = float.NaN;
    public bool isPlaying => loop ? !float.IsNaN(startedAt) : Time.unscaledTime - startedAt < 1f;
    public void Play() => startedAt = Time.unscaledTime;
    public void Stop() => startedAt = float.NaN;
  }
}

namespace UnityEngine.UI {
  public class Text : Component {
    public string text = "";
  }

  public class Image : Component {
    public Sprite sprite;
    public Color color = new Color(1f, 1f, 1f);
    public float fillAmount = 1f;
  }

  public class Button : Component { }
}
