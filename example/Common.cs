/*
 * Builds, once at start-up, the three cars' data and a factory for the menu sound object, then
 * registers both scenes. Each scene's builder calls build() to create the controllers both scenes
 * hold, and every builder uses make, child, panel and label to lay out its objects. register has
 * to fill cars before GameScene.register runs, because that method reads Common.cars.Count to make
 * one car prefab per entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What both scenes share: the cars, the menu sound prefab, the objects both scenes hold, and
/// small helpers for building scenes.
/// </summary>
public static class Common {
    /// <summary>
    /// Filled by register; every call of build hands this same list to ApplicationController.cars.
    /// </summary>
    public static List<CarData> cars;
    static GameObject menuSoundPrefab;

    public static void register() {
        // The arguments are model, max speed, acceleration, handling and extra life; only the
        // pickup gets the extra life.
        cars = new List<CarData> { car("sedan", 160, 30, 6, false), car("coupe", 200, 40, 8, false), car("pickup", 140, 20, 4, true) };
        menuSoundPrefab = Host.Prefab(() => {
            MenuSoundController sound = new GameObject("MenuSoundController").AddComponent<MenuSoundController>();
            sound.music = sound.gameObject.AddComponent<AudioSource>();
            // 441000 samples at 44100 Hz make a 10-second mono clip.
            sound.music.clip = AudioClip.Create("menuMusic", 441000, 1, 44100, false);
            sound.music.loop = true;
            sound.music.playOnAwake = false;
            sound.pools = new AudioPool[3];
            // One pool for each of the enum values 0, 1 and 2, named after the value; each pool
            // holds the same 0.5-second clip (22050 / 44100) twice.
            for (int i = 0; i < 3; i++) {
                AudioType type = (AudioType)i;
                AudioClip clip = AudioClip.Create(type.ToString(), 22050, 1, 44100, false);
                sound.pools[i] = new AudioPool { name = type.ToString(), type = type, clips = new[] { clip, clip } };
            }
            return sound.gameObject;
        });
        MenuScene.register();
        GameScene.register();
    }

    /// <summary>
    /// Makes the car's data asset at run time. The first colour, decal and tire are the preselected
    /// ones, and braking (60) and engine pitch (1) are the same for every car.
    /// </summary>
    static CarData car(string model, float maxSpeed, float acceleration, float handling, bool extraLife) {
        CarData data = ScriptableObject.CreateInstance<CarData>();
        data.name = data.model = model;
        data.availableColors = new[] { new CarColor { color = Color.red }, new CarColor { color = Color.white }, new CarColor { color = Color.black } };
        data.availableDecals = new[] { new CarDecal { texture = new Texture2D(2, 2) }, new CarDecal { texture = new Texture2D(2, 2) } };
        data.availableTires = new[] { tire("tyreStreet"), tire("tyreSport"), tire("tyreOffroad") };
        data.lowPolyTires = tire("tyreLowPoly");
        data.lastSelectedColor = data.availableColors[0];
        data.lastSelectedDecal = data.availableDecals[0];
        data.lastSelectedTire = data.availableTires[0];
        data.hasExtraLife = extraLife;
        data.upgradedMaxSpeed = maxSpeed;
        data.upgradedAcceleration = acceleration;
        data.upgradedBraking = 60;
        data.upgradedHandling = handling;
        data.enginePitchModifier = 1;
        return data;
    }

    static CarTire tire(string name) {
        return new CarTire { model = Host.Prefab(() => new GameObject(name)) };
    }

    /// <summary>
    /// Makes, in the scene being built, the objects both scenes hold.
    /// </summary>
    public static ApplicationController build() {
        // The six controllers are scene roots. The fields set explicitly here keep their values,
        // since Fill.all only creates children for fields that are still null.
        ApplicationController app = make<ApplicationController>("ApplicationController");
        app.cars = cars;
        app.menuSoundControllerPrefab = menuSoundPrefab;
        PopupController popup = make<PopupController>("PopupController");
        popup.container = panel(popup);
        popup.titleLabel = label(popup.container.transform, "PopupTitle", "");
        popup.textLabel = label(popup.container.transform, "PopupText", "");
        SettingsController settings = make<SettingsController>("SettingsController");
        settings.container = panel(settings);
        settings.settingsLabel = label(settings.container.transform, "Settings", "");
        // Sits beside the container, not in it, so it can show while the settings panel is hidden;
        // it starts inactive.
        settings.NetWorking = label(settings.transform, "NetWorkingPanel", "connecting...").gameObject;
        settings.NetWorking.SetActive(false);
        Component[] all = { app, popup, settings, make<DataController>("DataController"), make<OnlineSettings>("OnlineSettings"), make<LoadingController>("LoadingController") };
        foreach (Component c in all) Fill.all(c.gameObject);
        return app;
    }

    public static T make<T>(string name, Transform parent = null) where T : Component {
        return child(parent, name).AddComponent<T>();
    }

    public static GameObject child(Transform parent, string name) {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // An inactive child named "<Type>Panel", for a component's container.
    public static GameObject panel(Component owner) {
        // The "Panel" suffix also makes the container appear in Program.show's panel list once it
        // is active.
        GameObject go = child(owner.transform, owner.GetType().Name + "Panel");
        go.SetActive(false);
        return go;
    }

    public static Text label(Transform parent, string name, string text) {
        Text label = make<Text>(name, parent);
        label.text = text;
        return label;
    }
}
