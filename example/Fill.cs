// Gives the unset GameObject and engine-component fields of a tree's game scripts plain child objects, as a scene's links would.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class Fill {

    public static void all(GameObject root) {
        foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
            if (b.GetType().Assembly != typeof(GameObject).Assembly) fields(b, b.gameObject, "");
    }

    // Null fields get a child named after the field ("container": "<Type>Panel", inactive); [Serializable] values are filled too.
    static void fields(object o, GameObject owner, string suffix) {
        foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            Type t = f.FieldType;
            object v = f.GetValue(o);
            bool engine = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly && !t.IsAbstract;
            if (v == null && engine) {
                bool panel = f.Name == "container" && o is Component;
                GameObject g = new GameObject(panel ? o.GetType().Name + "Panel" : f.Name + suffix);
                g.transform.SetParent(owner.transform, false);
                if (panel) g.SetActive(false);
                f.SetValue(o, t == typeof(GameObject) ? (object)g : g.AddComponent(t));
            } else if (v is IList) {
                IList l = (IList)v;
                for (int i = 0; i < l.Count; i++) if (plain(l[i])) fields(l[i], owner, suffix + i);
            } else if (plain(v)) fields(v, owner, suffix);
        }
    }

    static bool plain(object v) {
        return v != null && v.GetType().IsClass && !(v is UnityEngine.Object) && !(v is string) && v.GetType().IsDefined(typeof(SerializableAttribute), false);
    }
}
