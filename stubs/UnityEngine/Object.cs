// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines, attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class Object {
    internal bool destroyed;
    string _name = "";
    public virtual string name { get => _name; set => _name = value; }
    static bool dead(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => dead(a) || dead(b) ? dead(a) && dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !dead(o);
    public override bool Equals(object other) => this == (other as Object);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name + " (" + GetType() + ")";
    public static void Destroy(Object obj) => Host.destroy(obj);
    public static void DestroyObject(Object obj) => Host.destroy(obj);
    public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).go).transform.root.go.ddol = true;
    public static Object Instantiate(Object original) => Host.instantiate(original);
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type) { foreach (Object o in Host.found(type)) return o; return null; }
}

public sealed class GameObject : Object {
    internal List<Component> comps = new List<Component>();
    internal bool asset = Host.mode == 2, ddol, active = true;
    public Transform transform { get; private set; }
    public GameObject() : this("New Game Object") { }
    public GameObject(string name) { this.name = name; if (!asset) Host.objects.Add(this); transform = (Transform)raw(typeof(Transform)); }
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.p == null || transform.p.go.activeInHierarchy);
    public void SetActive(bool value) { if (active == value) return; bool was = activeInHierarchy; active = value; Host.changed(this, was); }
    internal Component raw(Type t) {
        Component c = (Component)Activator.CreateInstance(t, true); c.go = this; comps.Add(c);
        if (!asset && c is MonoBehaviour m) Host.behaviours.Add(m);
        return c;
    }
    internal void swap() { // the Transform becomes a RectTransform
        Transform o = transform; RectTransform r = new RectTransform { go = this, lp = o.lp, lr = o.lr, ls = o.ls, p = o.p, ch = o.ch };
        comps[comps.IndexOf(o)] = transform = r;
        r.ch.ForEach(c => c.p = r);
        if (r.p != null) r.p.ch[r.p.ch.IndexOf(o)] = r;
    }
    public Component AddComponent(Type componentType) {
        if (typeof(Transform).IsAssignableFrom(componentType)) { if (componentType == typeof(RectTransform) && !(transform is RectTransform)) swap(); return transform; }
        foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (Type q in new[] { r.m_Type0, r.m_Type1, r.m_Type2 }) if (q != null && GetComponent(q) == null) AddComponent(q);
        Component c = raw(componentType);
        if (Host.mode == 0 && !asset && activeInHierarchy) Host.wake(c);
        return c;
    }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public T[] GetComponents<T>() => comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { List<T> l = new List<T>(); collect(this, includeInactive, l); return l.ToArray(); }
    static void collect<T>(GameObject g, bool all, List<T> l) {
        if (!all && !g.activeInHierarchy) return;
        foreach (Component c in g.comps) if (c is T t) l.Add(t);
        foreach (Transform t in g.transform.ch) collect(t.go, all, l);
    }
}

public class Component : Object {
    internal GameObject go;
    internal bool awoken, started, on;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    internal virtual void awake() { }
}

public class Behaviour : Component {
    bool _enabled = true;
    public bool enabled { get => _enabled; set { if (_enabled != value) { _enabled = value; Host.toggled(this); } } }
    public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) => Host.start(this, routine, null);
    public Coroutine StartCoroutine(string methodName, object value = null) {
        System.Reflection.MethodInfo m = Host.method(GetType(), methodName);
        return Host.start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
    }
    void stop(Predicate<Coroutine> p) => Host.routines.FindAll(c => (object)c.owner == this && p(c)).ForEach(Host.stop);
    public void StopCoroutine(IEnumerator routine) => stop(c => c.root == routine);
    public void StopCoroutine(string methodName) => stop(c => c.name == methodName);
    public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Inv { b = this, m = methodName, at = Time.t + time });
    public void CancelInvoke() => Host.invokes.RemoveAll(i => (object)i.b == this);
}

public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    /// <summary>
    /// Only the constructor runs here; Unity also calls the new instance's Awake and OnEnable.
    /// </summary>
    public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
}

public class YieldInstruction { }
public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner; internal IEnumerator root; internal string name;
    internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait; internal double until; internal int frame; internal bool done;
}
public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public abstract class CustomYieldInstruction : IEnumerator { // run as a nested routine until keepWaiting is false
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public void Reset() { }
}
public class WaitForSecondsRealtime : CustomYieldInstruction {
    float until;
    public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
    public override bool keepWaiting => Time.realtimeSinceStartup < until;
}

public sealed class SerializeField : Attribute { }
public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
    public Type m_Type0, m_Type1, m_Type2;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    /// <summary>
    /// Only the one- and two-type forms exist here; Unity's attribute also has a three-type
    /// constructor, so m_Type2 stays null.
    /// </summary>
    public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
}
}
