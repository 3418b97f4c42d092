// A plain stand-in for Unity's own side, the host program: what Unity does when it loads a scene and runs its frames.
// The example and the tests drive the game through it; the game's scripts never call it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public static class UnityHost {
    internal static bool loading;
    internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
    static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

    // Clears the scene and time; what is built until Loaded() waits for Awake and OnEnable as a scene file would.
    public static void Load() {
      foreach (var go in GameObject.all.ToArray()) if (go.transform.parent is null) go.Remove();
      routines.Clear();
      keys.Clear();
      Time.timeScale = 1f;
      Time.time = Time.unscaledTime = 0f;
      loading = true;
    }

    public static void Loaded() {
      loading = false;
      foreach (var go in GameObject.all.ToArray()) if (go.transform.parent is null) go.Sync();
    }

    // An object outside the scene that only Instantiate copies.
    public static GameObject Prefab(string name, params System.Type[] types) => new GameObject(name, types) { prefab = true };

    public static void Press(KeyCode key) => keys.Add(key);

    // One frame: Start for new behaviours, Update for every active one, then the coroutines whose wait is over.
    public static void Frame(float seconds) {
      Time.deltaTime = seconds * Time.timeScale;
      Time.time += Time.deltaTime;
      Time.unscaledTime += seconds;
      var behaviours = Object.FindObjectsOfType(typeof(MonoBehaviour), false);
      foreach (MonoBehaviour b in behaviours) {
        if (!b.started && b.live) {
          b.started = true;
          b.Call("Start");
        }
      }
      foreach (MonoBehaviour b in behaviours) if (b.live) b.Call("Update");
      foreach (var r in routines.ToArray()) {
        if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
        else if (Time.time >= r.at) {
          routines.Remove(r);
          Resume(r.owner, r.routine);
        }
      }
      keys.Clear();
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
      if (routine.MoveNext()) routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
    }
  }
}
