// Stand-in for the Unity engine (UnityEngine): Host runs scenes and frames, the lifecycle calls, coroutines, invokes and Instantiate's copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class Host {
    internal class Inv { public MonoBehaviour b; public string m; public double at; }
    internal static int mode; // 0 live, 1 lifecycle deferred, 2 making assets
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static List<Coroutine> routines = new List<Coroutine>();
    internal static List<Inv> invokes = new List<Inv>();
    static List<Object> doomed = new List<Object>();
    static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
    internal static string scene = "", pendingLevel;
    internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
    internal static Dictionary<string, float> axes = new Dictionary<string, float>();
    internal static Vector3 tilt;
    public static string PrefsFile;

    public static void RegisterScene(string name, Action build) => scenes[name] = build;
    public static GameObject Prefab(Func<GameObject> make) { int m = mode; mode = 2; try { return make(); } finally { mode = m; } }
    public static void AddResource(string path, Object asset) => resources[path] = asset;
    public static void PressKey(KeyCode key) => keys.Add(key);
    public static void SetAxis(string name, float value) => axes[name] = value;
    public static void Tilt(float x) => tilt = new Vector3(x, 0, 0);
    public static List<GameObject> Objects() => new List<GameObject>(objects);

    public static void LoadScene(string name) {
        pendingLevel = null;
        if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
        foreach (GameObject g in objects.ToList()) if (g.transform.p == null && !g.ddol) kill(g);
        scene = name; mode = 1;
        try { scenes[name](); } finally { mode = 0; }
        foreach (GameObject g in objects.ToList()) if (g.transform.p == null) activate(g);
        flush();
    }

    public static void Step(int frames) {
        for (int f = 0; f < frames; f++) {
            Time.tick();
            for (bool any = true; any; ) {
                any = false;
                foreach (MonoBehaviour b in behaviours.ToList())
                    if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled) {
                        any = b.started = true;
                        if (call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                    }
            }
            run("Update");
            foreach (Coroutine c in routines.ToList()) if (!c.done && c.frame < Time.frameCount && ready(c)) step(c);
            foreach (Inv i in invokes.ToList())
                if (Time.t >= i.at && invokes.Remove(i)) call(i.b, i.m);
            run("LateUpdate");
            foreach (Coroutine c in routines.ToList()) if (!c.done && c.wait is WaitForEndOfFrame) step(c);
            flush();
            if (pendingLevel != null) LoadScene(pendingLevel);
            keys.Clear();
        }
    }

    public static void Reset() {
        foreach (GameObject g in objects.ToList()) if (g.transform.p == null) kill(g);
        objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
        scenes.Clear(); resources.Clear(); keys.Clear(); axes.Clear(); tilt = Vector3.zero;
        scene = ""; pendingLevel = PrefsFile = null; mode = 0;
        Time.reset(); PlayerPrefs.reset(); Random.reset(); RiseSdk.rewardAd = RiseSdk.RewardAd.NONE;
    }

    static void run(string n) { foreach (MonoBehaviour b in behaviours.ToList()) if (b.started && !b.destroyed && b.isActiveAndEnabled) call(b, n); }

    static Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
    internal static MethodInfo method(Type t, string n) { // any visibility, most derived, fewest parameters
        if (!cache.TryGetValue((t, n), out MethodInfo m))
            for (Type x = t; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                cache[(t, n)] = m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(i => i.Name == n).OrderBy(i => i.GetParameters().Length).FirstOrDefault();
        return m;
    }
    internal static object call(Component b, string n) {
        MethodInfo m = method(b.GetType(), n);
        try { return m?.Invoke(b, new object[m.GetParameters().Length]); }
        catch (TargetInvocationException x) { report(x.InnerException); return null; }
    }
    static void report(Exception x) { // as Unity: the error is logged and the game goes on
        Console.WriteLine("[exception] " + x.GetType().Name + ": " + x.Message + " " + (x.StackTrace ?? "").Split('\n')[0].Trim());
        Console.Error.WriteLine(x);
    }

    internal static void wake(Component c) {
        if (!c.awoken) { c.awoken = true; c.awake(); if (c is MonoBehaviour) call(c, "Awake"); }
        if (c is Behaviour b && b.enabled && !b.on && !b.destroyed && b.go.activeInHierarchy) { b.on = true; if (b is MonoBehaviour) call(b, "OnEnable"); }
    }
    static void activate(GameObject g) {
        if (g.destroyed || g.asset || !g.activeInHierarchy) return;
        foreach (Component c in g.comps.ToList()) if (!c.destroyed && g.activeInHierarchy) wake(c);
        foreach (Transform t in g.transform.ch.ToList()) activate(t.go);
    }
    static void deactivate(GameObject g, bool top) {
        if (!top && !g.active) return;
        foreach (Component c in g.comps.ToList()) { off(c); routines.FindAll(r => (object)r.owner == c).ForEach(stop); }
        foreach (Transform t in g.transform.ch.ToList()) deactivate(t.go, false);
    }
    static void off(Component c) { if (c.on) { c.on = false; if (c is MonoBehaviour) call(c, "OnDisable"); } }
    internal static void changed(GameObject g, bool was) {
        if (mode != 0 || g.asset || g.destroyed || was == g.activeInHierarchy) return;
        if (was) deactivate(g, true); else activate(g);
    }
    internal static void toggled(Behaviour b) {
        if (mode != 0 || b.go.asset || !b.awoken || b.destroyed || !b.go.activeInHierarchy) return;
        if (b.enabled) wake(b); else off(b);
    }
    internal static IEnumerable<Object> found(Type type) =>
        objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToList();

    internal static void destroy(Object o) {
        if (o != null && !doomed.Exists(x => (object)x == o)) doomed.Add(o);
    }
    static void flush() { // Destroy acts at the end of the frame
        while (doomed.Count > 0) {
            Object o = doomed[0]; doomed.RemoveAt(0);
            if (o is GameObject g) kill(g);
            else if (o is Component c) { if (!c.destroyed) { c.go.comps.Remove(c); unhook(c); } }
            else o.destroyed = true;
        }
    }
    static void kill(GameObject g) {
        if (g.destroyed) return;
        if (!g.asset && g.activeInHierarchy) deactivate(g, true);
        g.transform.p?.ch.Remove(g.transform);
        bury(g);
    }
    static void bury(GameObject g) {
        g.transform.ch.ToList().ForEach(t => bury(t.go));
        g.comps.ToList().ForEach(unhook);
        objects.Remove(g); g.destroyed = true;
    }
    static void unhook(Component c) {
        off(c);
        if (c is MonoBehaviour m) {
            if (m.awoken) call(m, "OnDestroy");
            routines.FindAll(r => (object)r.owner == m).ForEach(stop);
            invokes.RemoveAll(i => (object)i.b == m); behaviours.Remove(m);
        }
        c.destroyed = true;
    }

    internal static Coroutine start(MonoBehaviour b, IEnumerator e, string name) {
        if (!b.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!"); return null; }
        Coroutine c = new Coroutine { owner = b, root = e, name = name };
        c.stack.Push(e); routines.Add(c); step(c);
        return c;
    }
    internal static void stop(Coroutine c) { c.done = true; routines.Remove(c); }
    static bool ready(Coroutine c) => c.wait == null || (c.wait is WaitForSeconds ? Time.t >= c.until : c.wait is Coroutine w ? w.done : !(c.wait is WaitForEndOfFrame));
    static void step(Coroutine c) { // runs to the next yield; a yielded IEnumerator runs nested
        while (!c.done) {
            IEnumerator e = c.stack.Peek();
            bool more;
            try { more = e.MoveNext(); } catch (Exception x) { report(x); stop(c); return; }
            if (!more) { c.stack.Pop(); if (c.stack.Count == 0) stop(c); continue; }
            if (e.Current is IEnumerator n) { c.stack.Push(n); continue; }
            c.wait = e.Current; c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds s) c.until = Time.t + s.s;
            return;
        }
    }

    // Instantiate copies a tree as Unity's serialization does
    internal static Object instantiate(Object src) {
        if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
        Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        int m = mode; if (m == 0) mode = 1;
        GameObject root;
        try {
            GameObject sg = src as GameObject ?? (src as Component)?.go;
            if (sg == null) { Object o = (Object)Activator.CreateInstance(src.GetType(), true); o.name = src.name + "(Clone)"; map[src] = o; fill(src, o, map); return o; }
            root = clone(sg, map);
            foreach (var kv in map.ToList()) if (kv.Key is Component) fill(kv.Key, kv.Value, map);
            root.name = sg.name + "(Clone)";
            root.transform.lp = sg.transform.position; root.transform.lr = sg.transform.rotation;
        } finally { mode = m; }
        if (mode == 0) activate(root);
        return (Object)map[src];
    }
    static GameObject clone(GameObject s, Dictionary<object, object> map) {
        GameObject g = new GameObject(s.name) { active = s.active };
        map[s] = g;
        if (s.transform is RectTransform) g.swap();
        map[s.transform] = g.transform;
        foreach (Component c in s.comps) if (!(c is Transform)) map[c] = g.raw(c.GetType());
        foreach (Transform t in s.transform.ch) { GameObject k = clone(t.go, map); k.transform.p = g.transform; g.transform.ch.Add(k.transform); }
        return g;
    }
    static void fill(object s, object d, Dictionary<object, object> map) { // engine types: all their state; scripts: serialized fields
        for (Type t = s.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
            bool engine = t.Assembly == typeof(Host).Assembly;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && ser(f.FieldType)))
                    f.SetValue(d, copy(f.GetValue(s), map));
        }
    }
    /// <summary>
    /// Accepts any struct and nested collections such as List&lt;List&lt;int&gt;&gt;, while Unity's
    /// serializer skips custom structs without [Serializable] and does not serialize nested arrays
    /// or lists.
    /// </summary>
    static bool ser(Type t) =>
        t.IsArray ? t.GetArrayRank() == 1 && ser(t.GetElementType())
        : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && ser(t.GetGenericArguments()[0])
        : t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t);
    static object copy(object v, Dictionary<object, object> map) {
        if (v == null || v is string || v.GetType().IsValueType) return v;
        if (map.TryGetValue(v, out object c)) return c;
        if (v is Object) return v; // assets and outside objects are kept
        if (v is Array a) {
            Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length); map[v] = n;
            for (int i = 0; i < a.Length; i++) n.SetValue(copy(a.GetValue(i), map), i);
            return n;
        }
        if (v is IList l) { IList n = (IList)Activator.CreateInstance(v.GetType()); map[v] = n; foreach (object o in l) n.Add(copy(o, map)); return n; }
        // The map keeps shared references among plain serializable objects, so two fields pointing
        // at one object still share one copy, while Unity's serializer, without
        // SerializeReference, gives each field its own copy.
        map[v] = c = Activator.CreateInstance(v.GetType(), true); fill(v, c, map);
        return c;
    }
}
}
