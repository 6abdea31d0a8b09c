using UnityEngine;

/// <summary>
/// Menu sounds and music; made once from ApplicationController's prefab and kept across scenes.
/// </summary>
public class MenuSoundController : MonoBehaviour {
    public AudioPool[] pools;
    public AudioSource music;

    static MenuSoundController _instance;
    public static MenuSoundController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<MenuSoundController>(); return _instance; } }

    void Awake() {
        DontDestroyOnLoad(gameObject);
        // One source per clip, so the pool can play its clips round-robin.
        foreach (AudioPool pool in pools) {
            pool.sources = new AudioSource[pool.clips.Length];
            for (int i = 0; i < pool.clips.Length; i++) {
                pool.sources[i] = gameObject.AddComponent<AudioSource>();
                pool.sources[i].clip = pool.clips[i];
            }
            pool.length = pool.sources.Length;
        }
    }

    public void playFromPool(AudioType type) {
        foreach (AudioPool pool in pools) {
            if (pool.type == type) pool.play();
        }
    }

    public static void startMenuMusic() {
        if (!instance.music.isPlaying) instance.music.Play();
    }
}
