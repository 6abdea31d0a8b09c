/*
 * Registers the prefabs a race loads: a crash particle, three road themes, a low-quality traffic
 * controller and one car per entry of Common.cars. It also registers the "game" scene. That
 * scene's builder first makes the shared objects through Common.build, then the game controller,
 * the HUD and other panels, the input controls for every control and acceleration mode pair, the
 * camera and the sound. Panel components come from ui<T>, which lets Fill.all create their fields
 * and then moves them into the container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race scene and the prefabs it loads (crash particle, themes, traffic, cars).
/// </summary>
public static class GameScene {

    public static void register() {
        Host.AddResource("Particles/crashParticle", Host.Prefab(() => {
            ParticleSystem particle = Common.make<ParticleSystem>("crashParticle");
            particle.playOnAwake = particle.loop = false;
            particle.duration = 1;
            return particle.gameObject;
        }));
        // Each tuple sets a tile's name, tileType, nextTileTypes, minRepeat and maxRepeat;
        // "desertRoad", for example, gets type 0, next types 1 and 2, and repeats 2 to 4. The
        // second argument names the tile that carries the extra-time trigger.
        Host.AddResource("Theme/desert", Host.Prefab(() => theme("desert", "oasis", ("desertRoad", 0, new[] { 1, 2 }, 2, 4), ("canyon", 1, new[] { 0 }, 1, 3), ("oasis", 2, new[] { 0 }, 1, 2))));
        Host.AddResource("Theme/cityday", Host.Prefab(() => theme("cityday", "tunnel", ("street", 0, new[] { 1, 2 }, 1, 3), ("bridge", 1, new[] { 0 }, 1, 2), ("tunnel", 2, new[] { 0, 1 }, 2, 3))));
        // Snow has only two tiles, types 0 and 1, and each lists only the other as next.
        Host.AddResource("Theme/snow", Host.Prefab(() => theme("snow", "pineForest", ("snowRoad", 0, new[] { 1 }, 2, 4), ("pineForest", 1, new[] { 0 }, 1, 3))));
        GameObject[] models = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            // model is declared inside the loop, so each factory captures its own name; capturing
            // i instead would share the one loop variable.
            string model = new[] { "aiHatchback", "aiVan", "aiTruck" }[i];
            models[i] = Host.Prefab(() => Common.make<MeshRenderer>(model).gameObject);
        }
        Host.AddResource("General/TrafficControllerLow", Host.Prefab(() => {
            TrafficController traffic = Common.make<TrafficController>("TrafficControllerLow");
            traffic.aiCarModels = models;
            traffic.enabled = false;
            return traffic.gameObject;
        }));
        GameObject flare = Host.Prefab(() => Common.make<MeshRenderer>("flare").gameObject);
        // One prefab per car, in the order of Common.cars, so an index into CarSelect.CarPrefab
        // picks the prefab of the same car. data is a fresh variable on each pass, for the same
        // closure reason as model above, and all cars share one flare prefab.
        GameObject[] cars = new GameObject[Common.cars.Count];
        for (int i = 0; i < cars.Length; i++) {
            CarData data = Common.cars[i];
            cars[i] = Host.Prefab(() => car(data, flare));
        }
        Host.RegisterScene("game", () => build(cars));
    }

    // One tile type of each theme is an extra-time road: it holds an EXTRA_TIME trigger.
    static GameObject theme(string name, string extraTimeTile, params (string name, int type, int[] next, int min, int max)[] tiles) {
        // Every tile is 50 long and a child of the level; if no tile name equals extraTimeTile,
        // the theme gets no trigger at all.
        LevelController level = Common.make<LevelController>(name);
        level.activeTiles = new List<LevelTile>();
        level.usableTiles = new List<LevelTile>();
        foreach (var t in tiles) {
            LevelTile tile = Common.make<LevelTile>(t.name, level.transform);
            tile.tileType = t.type;
            tile.nextTileTypes = t.next;
            tile.minRepeat = t.min;
            tile.maxRepeat = t.max;
            tile.tileLength = 50;
            if (t.name == extraTimeTile) Common.make<BaseTrigger>("extraTimeTrigger", tile.transform).triggerType = TriggerType.EXTRA_TIME;
        }
        level.enabled = false;
        return level.gameObject;
    }

    /// <summary>
    /// The materials come from shaders looked up by name, and CarController's setColor and setDecal
    /// later change the body's material. The four wheel children receive tire models from setTires.
    /// </summary>
    static GameObject car(CarData data, GameObject flare) {
        CarController car = Common.make<CarController>(data.model);
        car.carData = data;
        car.body = Common.make<MeshRenderer>("body", car.transform);
        car.body.sharedMaterial = new Material(Shader.Find("Car"));
        car.plate = Common.make<MeshRenderer>("plate", car.transform);
        car.plate.sharedMaterial = new Material(Shader.Find("Plate"));
        car.wheels = new Transform[4];
        for (int i = 0; i < 4; i++) car.wheels[i] = Common.child(car.transform, "wheel" + i).transform;
        GameFlareController flares = car.gameObject.AddComponent<GameFlareController>();
        flares.flarePrefab = flare;
        flares.flares = new GameStopFlare[2];
        for (int i = 0; i < 2; i++) flares.flares[i] = new GameStopFlare { container = Common.child(car.transform, "brakeLight" + i).transform };
        return car.gameObject;
    }

    static void build(GameObject[] cars) {
        Common.build();
        GameController game = Common.make<GameController>("GameController");
        // The revive panel is a plain child rather than a Fill-made container, and it holds the
        // countdown label and the spinner.
        game.revivalGo = Common.child(game.transform, "RevivePanel");
        game.countDown_text = Common.label(game.revivalGo.transform, "ReviveCountdown", "10");
        Common.make<AutoRotate>("ReviveSpinner", game.revivalGo.transform).ignoreTimeScale = true;
        game.revivalGo.SetActive(false);

        // Fill.all has made timerLabel, timerPanel and the other fields as children, and ui has
        // moved them into the container. The two labels are then moved once more into their own
        // panels, which start hidden while the container itself is shown.
        InGameController hud = ui<InGameController>();
        hud.container.SetActive(true);
        hud.timerLabel.transform.SetParent(hud.timerPanel.transform, false);
        hud.nearMissLabel.transform.SetParent(hud.nearMissPanel.transform, false);
        hud.timerPanel.SetActive(false);
        hud.nearMissPanel.SetActive(false);
        hud.extraTimePanel.SetActive(false);
        // The Filled type is what Program.show looks for when it prints a bar's fill.
        hud.multiplierTimeLeftImage.type = Image.Type.Filled;

        InputController input = Common.make<InputController>("InputController");
        // The on-screen controls are part of the HUD.
        input.pauseButtonGO = Common.label(hud.container.transform, "PauseButton", "II").gameObject;
        input.pauseButtonGO.SetActive(false);
        input.steeringWheelCameraGO = Common.child(input.transform, "SteeringWheelCamera");
        input.steeringWheelTransform = Common.child(input.steeringWheelCameraGO.transform, "SteeringWheel").transform;
        List<ControlModeMapping> mappings = new List<ControlModeMapping>();
        // One mapping per pair of enum values, so the count is the product of the two enums'
        // sizes. Each root label is named after its pair, for example "JOYSTICK_AUTO", and every
        // root starts hidden.
        foreach (ControlMode control in Enum.GetValues(typeof(ControlMode)))
            foreach (AccelerationMode acceleration in Enum.GetValues(typeof(AccelerationMode))) {
                ControlModeMapping m = new ControlModeMapping { controlMode = control, accelerationMode = acceleration };
                m.rootGO = Common.label(hud.container.transform, control + "_" + acceleration, "controls").gameObject;
                m.slowMotionBGGO = Common.child(m.rootGO.transform, "slowMotionBar");
                m.slowMotionFGGO = Common.child(m.rootGO.transform, "slowMotionFill");
                // Filled, so Program.show prints this bar's fill and colour.
                m.slowMotionFGGO.AddComponent<Image>().type = Image.Type.Filled;
                m.slowMotionClickArea = Common.child(m.rootGO.transform, "slowMotionButton");
                m.gasSprite = Common.make<Image>("gasButton", m.rootGO.transform);
                m.brakeSprite = Common.make<Image>("brakeButton", m.rootGO.transform);
                m.rootGO.SetActive(false);
                mappings.Add(m);
            }
        input.controlModeMappings = mappings.ToArray();
        // The slow-motion bar's colours, from a full budget to a spent one.
        input.slowMotionFullColor = Color.green;
        input.slowMotionHalfColor = Color.yellow;
        input.slowMotionEmptyColor = Color.red;

        GameOverController over = ui<GameOverController>();
        // Placed inside the game-over container, so it shows and hides with that panel.
        game.overDoubleBtn = Common.label(over.container.transform, "DoubleCoinsButton", "x2 coins (video)").gameObject;
        ui<PauseController>();
        ui<TutorialController>();
        ui<FreeModeSettingsController>();

        CameraController camera = Common.make<CameraController>("MainCamera");
        camera.gameObject.AddComponent<Camera>();
        SoundController sound = Common.make<SoundController>("SoundController");
        sound.engine = sound.gameObject.AddComponent<AudioSource>();
        // 44100 samples at 44100 Hz give a one-second clip, which is looped.
        sound.engine.clip = AudioClip.Create("engine", 44100, 1, 44100, false);
        sound.engine.loop = true;
        ExtraTimeController extraTime = Common.make<ExtraTimeController>("ExtraTimeController");
        Common.make<CarSelect>("CarSelect").CarPrefab = cars;
        // CarController.setPlate reads this texture through PlateRenderer.instance.
        Common.make<PlateRenderer>("PlateRenderer").texture = new Texture2D(256, 128);
        // carReady enables these.
        foreach (Behaviour b in new Behaviour[] { hud, over, camera, sound, extraTime }) b.enabled = false;
    }

    // A panel's component: Fill.all gives it its container and labels, which go inside the container.
    static T ui<T>() where T : MonoBehaviour {
        // T must have a public field named container: otherwise GetField returns null and GetValue
        // throws. Every child Fill.all made, other than the container itself, is then moved into
        // the container.
        T c = Common.make<T>(typeof(T).Name);
        Fill.all(c.gameObject);
        GameObject panel = (GameObject)typeof(T).GetField("container").GetValue(c);
        foreach (Transform t in c.transform) if (t.gameObject != panel) t.SetParent(panel.transform, false);
        return c;
    }
}
