/*
 * Each value lives under a PlayerPrefs key and is read or written on every access, with no copy
 * kept in the component. Ints are stored as ints, bools as 1 or 0, sensitivity as a float and the
 * bonus date as a tick count in a string. The settings other code reacts to raise static events
 * from their setters, after the value is saved.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's data. Every value is read from and written straight to PlayerPrefs, so each scene's
/// copy sees the same data, also in the next run.
/// </summary>
public class DataController : MonoBehaviour {
    static DataController _instance;
    public static DataController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<DataController>(); return _instance; } }

    public delegate void valueChangedDelegate();
    public delegate void sensitivityChangedDelegate(float newSensitivity);
    /// <summary>
    /// Static, so listeners can subscribe without an instance; handlers that read the property
    /// already see the new value.
    /// </summary>
    public static event valueChangedDelegate controlChanged;
    public static event valueChangedDelegate accelerationChanged;
    public static event valueChangedDelegate ticketsChanged;
    public static event sensitivityChangedDelegate sensitivityChanged;

    static int get(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
    static void set(string key, int value) { PlayerPrefs.SetInt(key, value); }
    /// <summary>
    /// Only a stored 1 reads as true; any other stored int reads as false.
    /// </summary>
    static bool getBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
    static void setBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

    public int coins { get { return get("coins"); } set { set("coins", value); } }
    /// <summary>
    /// Of coins and tickets, only tickets raises an event; coins changes silently.
    /// </summary>
    public int tickets { get { return get("tickets"); } set { set("tickets", value); if (ticketsChanged != null) ticketsChanged(); } }
    public int _tickets { get { return tickets; } }
    public void addCoins(int amount) { coins += amount; }
    /// <summary>
    /// Neither method checks the balance: 50 coins minus 80 leaves -30.
    /// </summary>
    public void removeCoins(int amount) { coins -= amount; }
    public void unlockLevel(string id) { setBool("levelUnlocked" + id, true); }
    /// <summary>
    /// A level that was never unlocked has no key and reads as locked.
    /// </summary>
    public bool isLevelUnlocked(string id) { return getBool("levelUnlocked" + id); }

    /// <summary>
    /// Quality defaults to 1; the other ints here default to 0.
    /// </summary>
    public int qualityLevel { get { return get("qualityLevel", 1); } set { set("qualityLevel", value); } }
    public int launchCount { get { return get("launchCount"); } set { set("launchCount", value); } }
    public int lastClaimedDailyBonusDayNumber { get { return get("lastClaimedDailyBonusDayNumber"); } set { set("lastClaimedDailyBonusDayNumber", value); } }
    public DateTime nextBonusDate {
        // A missing key reads as "0", which gives DateTime.MinValue, so every real time is past
        // it; only the ticks are stored.
        get { return new DateTime(long.Parse(PlayerPrefs.GetString("nextBonusDate", "0"))); }
        set { PlayerPrefs.SetString("nextBonusDate", value.Ticks.ToString()); }
    }
    public bool rejectedSignIn { get { return getBool("rejectedSignIn"); } set { setBool("rejectedSignIn", value); } }
    public bool offerGooglePlusCompleted { get { return getBool("offerGooglePlusCompleted"); } set { setBool("offerGooglePlusCompleted", value); } }
    public bool offerRateCompleted { get { return getBool("offerRateCompleted"); } set { setBool("offerRateCompleted", value); } }
    public bool offerPlusOneCompleted { get { return getBool("offerPlusOneCompleted"); } set { setBool("offerPlusOneCompleted", value); } }
    public int featureUsageQuests { get { return get("featureUsageQuests"); } set { set("featureUsageQuests", value); } }
    public int featureUsageDailyBonus { get { return get("featureUsageDailyBonus"); } set { set("featureUsageDailyBonus", value); } }
    public int featureUsagePasscode { get { return get("featureUsagePasscode"); } set { set("featureUsagePasscode", value); } }
    public int codes { get { return get("codes"); } set { set("codes", value); } }
    public int installTimeStamp {
        // The first read stores the current timestamp, and every later read returns that same
        // stored value.
        get { if (!PlayerPrefs.HasKey("installTimeStamp")) set("installTimeStamp", Utilities.currentTimestamp); return get("installTimeStamp"); }
    }

    public ControlMode controlMode {
        // The defaults are JOYSTICK here, AUTO for acceleration and 0.5 for sensitivity.
        get { return (ControlMode)get("controlMode", (int)ControlMode.JOYSTICK); }
        set { set("controlMode", (int)value); if (controlChanged != null) controlChanged(); }
    }
    public AccelerationMode accelerationMode {
        get { return (AccelerationMode)get("accelerationMode", (int)AccelerationMode.AUTO); }
        set { set("accelerationMode", (int)value); if (accelerationChanged != null) accelerationChanged(); }
    }
    public float sensitivity {
        get { return PlayerPrefs.GetFloat("sensitivity", 0.5f); }
        set { PlayerPrefs.SetFloat("sensitivity", value); if (sensitivityChanged != null) sensitivityChanged(value); }
    }
    /// <summary>
    /// Raises no event; CameraController reads it on every LateUpdate.
    /// </summary>
    public CameraMode cameraMode { get { return (CameraMode)get("cameraMode", (int)CameraMode.BACK); } set { set("cameraMode", (int)value); } }
    /// <summary>
    /// The three tutorial flags default to true until they are set.
    /// </summary>
    public bool shouldDisplayTutorialForControls { get { return getBool("tutorialControls", true); } set { setBool("tutorialControls", value); } }
    public bool shouldDisplayTutorialForHighSpeed { get { return getBool("tutorialHighSpeed", true); } set { setBool("tutorialHighSpeed", value); } }
    public bool shouldDisplayTutorialForSlowMotion { get { return getBool("tutorialSlowMotion", true); } set { setBool("tutorialSlowMotion", value); } }
}
