// Stand-in for the Unity engine (UnityEngine): Transform, Camera, ParticleSystem, AudioSource, Animation, renderers and assets; state only, no output.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public enum Space { World, Self }

public class Transform : Component, IEnumerable {
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    [NonSerialized] internal Transform p;
    [NonSerialized] internal List<Transform> ch = new List<Transform>();
    public Vector3 localPosition { get => lp; set => lp = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
    public Vector3 position { get => p == null ? lp : p.TransformPoint(lp); set => lp = p == null ? value : p.InverseTransformPoint(value); }
    public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
    public Transform parent { get => p; set => SetParent(value, true); }
    public Transform root => p == null ? this : p.root;
    public int childCount => ch.Count;
    public Transform GetChild(int index) => ch[index];
    public void SetParent(Transform parent, bool worldPositionStays) {
        Vector3 pos = position, sc = lossyScale; Quaternion rot = rotation; bool was = go.activeInHierarchy;
        p?.ch.Remove(this);
        p = parent;
        p?.ch.Add(this);
        if (worldPositionStays) { position = pos; rotation = rot; Vector3 q = p == null ? Vector3.one : p.lossyScale; ls = new Vector3(sc.x / q.x, sc.y / q.y, sc.z / q.z); }
        Host.changed(go, was);
    }
    public Vector3 TransformPoint(Vector3 v) { Vector3 l = lp + lr * Vector3.Scale(ls, v); return p == null ? l : p.TransformPoint(l); }
    public Vector3 InverseTransformPoint(Vector3 v) {
        v = Quaternion.Inverse(lr) * ((p == null ? v : p.InverseTransformPoint(v)) - lp);
        return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
    }
    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) { if (relativeTo == Space.Self) lr = lr * Quaternion.Euler(eulers); else rotation = Quaternion.Euler(eulers) * rotation; }
    public IEnumerator GetEnumerator() => new List<Transform>(ch).GetEnumerator();
}

public class RectTransform : Transform {
}

public class Camera : Behaviour {
    /// <summary>
    /// Returns the first enabled Camera on an active object with no tag check, while Unity's
    /// Camera.main also requires the MainCamera tag.
    /// </summary>
    public static Camera main { get { foreach (Camera c in Host.found(typeof(Camera))) if (c.enabled) return c; return null; } }
}

public class ParticleSystem : Component {
    bool playing; float since;
    public bool playOnAwake { get; set; } = true;
    public bool loop { get; set; } = true;
    public float duration { get; set; } = 5;
    public int particleCount { get; private set; }
    internal override void awake() { if (playOnAwake) Play(false); }
    ParticleSystem[] all(bool children) => children ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    public void Play(bool withChildren = true) { foreach (ParticleSystem s in all(withChildren)) { s.playing = true; s.since = Time.time; } }
    public void Stop(bool withChildren = true) { foreach (ParticleSystem s in all(withChildren)) s.playing = false; }
    public bool IsAlive(bool withChildren = true) => Array.Exists(all(withChildren), s => s.isPlaying);
    public bool isPlaying => playing && (loop || Time.time - since < duration);
    /// <summary>
    /// Emit only adds to the count and particles never expire here, unlike Unity, where
    /// particleCount falls as particles die.
    /// </summary>
    public void Emit(int count) => particleCount += count;
}

public class AudioClip : Object {
    AudioClip() { }
    public float length { get; private set; } = 1;
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
}

public class AudioSource : Behaviour {
    bool playing; float since;
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1;
    public float pitch { get; set; } = 1;
    public bool loop { get; set; }
    public bool playOnAwake { get; set; } = true;
    internal override void awake() { if (playOnAwake && enabled) Play(); }
    public void Play() { playing = clip != null; since = Time.unscaledTime; }
    public void Stop() => playing = false;
    /// <summary>
    /// Playback length ignores pitch here, while in Unity a higher pitch ends a clip sooner.
    /// </summary>
    public bool isPlaying => playing && (loop || Time.unscaledTime - since < clip.length);
}

public class Animation : Behaviour {
    bool playing;
    /// <summary>
    /// Always returns true and plays nothing, while Unity's Animation.Play returns false when there
    /// is no default clip.
    /// </summary>
    public bool Play() => playing = true;
    public void Stop() => playing = false;
    public bool isPlaying => playing;
}

public class CanvasGroup : Behaviour {
}

public class Renderer : Component {
    [NonSerialized] bool own;
    public bool enabled { get; set; } = true;
    public Material sharedMaterial { get; set; }
    public Material material { // an own copy on first use, as Unity's
        get { if (!own && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); own = true; } return sharedMaterial; }
        set { sharedMaterial = value; own = true; }
    }
}
public class MeshRenderer : Renderer { }

/// <summary>
/// Find gives a new Shader for any name, while Unity returns null when no shader has that name.
/// </summary>
public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
public class Material : Object {
    Material() { }
    public Material(Shader shader) { name = shader?.name ?? ""; }
    public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    public Color color { get; set; } = Color.white;
    public Texture mainTexture { get; set; }
}
public class Texture : Object {
}
public class Texture2D : Texture { Texture2D() { } public Texture2D(int width, int height) { } }
public class Sprite : Object { }
}
