/*
 * Update sets the engine's pitch each frame from the car's speed and data, multiplied by a
 * slow-motion factor, and lowers the volume while a fade is on. While enabled, it subscribes to
 * GameController.gameRestarted, so a restart ends the fade and restores full volume.
 */
using UnityEngine;

/// <summary>
/// The engine sound: its pitch follows the car's speed.
/// </summary>
public class SoundController : MonoBehaviour {
    public AudioSource engine;

    float pitchScale = 1f;
    bool isFading;

    static SoundController _instance;
    public static SoundController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<SoundController>(); return _instance; } }

    void OnEnable() {
        GameController.gameRestarted += gameRestarted;
        engine.Play();
    }

    void OnDisable() {
        GameController.gameRestarted -= gameRestarted;
    }

    /// <summary>
    /// This undoes fadeOutCarEngineVolume, because the fade otherwise leaves the volume at 0.
    /// </summary>
    void gameRestarted() {
        isFading = false;
        engine.volume = 1f;
    }

    public void fadeOutCarEngineVolume() {
        isFading = true;
    }

    public void slowDownAudio() {
        pitchScale = 0.5f;
    }

    public void endSlowDownAudio() {
        pitchScale = 1f;
    }

    void Update() {
        CarController car = CarController.instance;
        // For example, speed 150 with modifier 0 gives a pitch of 1.6, and slowDownAudio halves it
        // to 0.8.
        engine.pitch = (0.6f + car.currentSpeed / 150f + car.cachedCarData.enginePitchModifier) * pitchScale;
        // Unscaled time keeps the fade going when timeScale is 0, so from full volume it reaches
        // silence after about one real second.
        if (isFading) engine.volume = Mathf.MoveTowards(engine.volume, 0f, Time.unscaledDeltaTime);
    }
}
