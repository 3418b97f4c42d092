// A plain stand-in for Unity (UnityEngine), the host program, which no registry serves:
// only the members that the game's scripts call, written from those calls.
// Objects, components, the hierarchy and the Awake/OnEnable/OnDisable life cycle.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    public string name;
    internal bool destroyed;

    public static bool operator ==(Object a, Object b) {
      bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
      return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => base.Equals(other);
    public override int GetHashCode() => base.GetHashCode();

    // Copies a prefab or object with its children and components; fields pointing inside it point at the copies.
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      var map = new Dictionary<Object, Object>();
      // Only a GameObject can be copied: a component given as original throws
      // InvalidCastException, whereas Unity copies its whole object and returns the copied
      // component.
      var copy = Copy((GameObject)original, null, map);
      foreach (var pair in map) {
        if (pair.Value is Component) {
          for (var type = pair.Value.GetType(); type != typeof(Component); type = type.BaseType) {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
              if (field.GetValue(pair.Value) is Object o && map.TryGetValue(o, out var to)) field.SetValue(pair.Value, to);
            }
          }
        }
      }
      copy.name += "(Clone)";
      copy.transform.localPosition = position;
      copy.transform.localRotation = rotation;
      GameObject.Change(copy, () => copy.prefab = false);
      return copy;
    }

    static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map) {
      var copy = new GameObject(source.name) { tag = source.tag, self = source.self, prefab = parent is null };
      copy.components.Clear();
      map[source] = copy;
      foreach (var component in source.components) {
        // A shallow copy: a serialized array or list in a field stays shared with the original,
        // whereas Unity gives the copy its own.
        var c = (Component)component.MemberwiseClone();
        c.gameObject = copy;
        if (c is Transform t) {
          t.children = new List<Transform>();
          t.parentTransform = parent;
          parent?.children.Add(t);
        }
        if (c is MonoBehaviour b) b.awoken = b.live = b.started = false;
        copy.components.Add(c);
        map[component] = c;
      }
      foreach (var child in source.transform.children) Copy(child.gameObject, copy.transform, map);
      return copy;
    }

    /// <summary>
    /// Removes the object at once and calls OnDisable but no OnDestroy, whereas Unity waits until
    /// the end of the frame, calls OnDestroy and also accepts a component.
    /// </summary>
    public static void Destroy(Object obj) {
      var go = (GameObject)obj;
      go.transform.parentTransform?.children.Remove(go.transform);
      go.transform.parentTransform = null;
      go.Remove();
    }

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

    public static Object FindObjectOfType(System.Type type) {
      var found = FindObjectsOfType(type, false);
      return found.Length > 0 ? found[0] : null;
    }

    public static Object[] FindObjectsOfType(System.Type type, bool includeInactive) {
      var found = new List<Object>();
      foreach (var go in GameObject.all) {
        if (go.InScene && (includeInactive || go.activeInHierarchy)) found.AddRange(go.components.FindAll(type.IsInstanceOfType));
      }
      return found.ToArray();
    }
  }

  public class GameObject : Object {
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal bool self = true, prefab;
    public string tag = "Untagged";

    public GameObject(string name, params System.Type[] types) {
      this.name = name;
      components.Add(new Transform { gameObject = this });
      all.Add(this);
      foreach (var type in types) {
        if (type == typeof(RectTransform)) components[0] = new RectTransform { gameObject = this };
        else AddComponent(type);
      }
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => self;
    public bool activeInHierarchy => self && (transform.parent is null ? !prefab : transform.parent.gameObject.activeInHierarchy);
    internal bool InScene => !destroyed && (transform.parent is null ? !prefab : transform.parent.gameObject.InScene);

    public void SetActive(bool value) => Change(this, () => self = value);

    public T GetComponent<T>() => (T)(object)components.Find(c => c is T);

    public T[] GetComponentsInChildren<T>() {
      var found = new List<T>();
      if (activeInHierarchy) {
        foreach (var c in components) if (c is T t) found.Add(t);
        foreach (var child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
      }
      return found.ToArray();
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    Component AddComponent(System.Type type) {
      var c = (Component)System.Activator.CreateInstance(type);
      c.gameObject = this;
      components.Add(c);
      if (!UnityHost.loading) Sync();
      return c;
    }

    public static GameObject Find(string name) => all.Find(go => go.name == name && go.activeInHierarchy);

    /// <summary>
    /// A method that no component has is skipped without a word, whereas Unity by default logs an
    /// error for a message with no receiver.
    /// </summary>
    public void SendMessage(string methodName, object value) {
      foreach (var c in components.ToArray()) (c as MonoBehaviour)?.Call(methodName, value);
    }

    // Runs a change of the hierarchy, then Awake, OnEnable and OnDisable where it changed what is active.
    internal static void Change(GameObject go, System.Action change) {
      change();
      if (!UnityHost.loading) go.Sync();
    }

    internal void Sync() {
      bool active = activeInHierarchy;
      foreach (var c in components.ToArray()) {
        if (c is MonoBehaviour b && b.live != active) {
          b.live = active;
          if (active && !b.awoken) {
            b.awoken = true;
            b.Call("Awake");
          }
          b.Call(active ? "OnEnable" : "OnDisable");
        }
      }
      foreach (var child in transform.children.ToArray()) child.gameObject.Sync();
    }

    internal void Remove() {
      self = false;
      Sync();
      foreach (var child in transform.children) child.gameObject.Remove();
      destroyed = true;
      components.ForEach(c => c.destroyed = true);
      all.Remove(this);
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
  }

  public class Transform : Component {
    internal Transform parentTransform;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent => parentTransform;

    public Vector3 position {
      // Only positions add up: unlike Unity, a parent's rotation and scale do not turn or stretch
      // the child's offset.
      get => parent is null ? localPosition : parent.position + localPosition;
      set => localPosition = parent is null ? value : value - parent.position;
    }

    // Keeps the local position; a transform given as its own parent is left as it was.
    public void SetParent(Transform newParent) {
      if (newParent == this) return;
      // Unity's one-argument SetParent keeps the world position instead.
      GameObject.Change(gameObject, () => {
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
      });
    }
  }

  public class RectTransform : Transform {
    public Vector2 sizeDelta;
  }

  public class MonoBehaviour : Component {
    static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
    internal bool awoken, live, started;

    public static void print(object message) => Debug.Log(message);

    public void StartCoroutine(System.Collections.IEnumerator routine) => UnityHost.Resume(this, routine);

    internal void Call(string method, object argument = null) {
      var key = (GetType(), method);
      if (!methods.TryGetValue(key, out var info)) {
        methods[key] = info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      }
      info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] { argument }, null);
    }
  }
}
