using System;
using UnityEngine;

/// <summary>
/// The game's settings. No server is asked: the shipped values below are served, and the events
/// say when they are loaded.
/// </summary>
public class OnlineSettings : MonoBehaviour {

    [Serializable]
    public class StarterPack {
        public int duration = 259200;
    }

    [Serializable]
    public class Settings {
        public int offerGooglePlusCoins = 1000;
        public int offerPlusOneCoins = 1000;
        public int offerRateCoins = 1000;
        public string offerRateURL = "https://example.com/rate";
        public string facebookPageURL = "https://example.com/page";
        public StarterPack starterPack = new StarterPack();
    }

    public Settings settings = new Settings();

    public delegate void settingsDelegate();
    public static event settingsDelegate settingsReady;
    public static event settingsDelegate settingsChanged;

    static OnlineSettings _instance;
    public static OnlineSettings instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<OnlineSettings>(); return _instance; } }

    void Start() {
        if (settingsReady != null) settingsReady();
        if (settingsChanged != null) settingsChanged();
    }
}
