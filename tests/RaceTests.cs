// The race's jobs and the rules they rest on, played as a player does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RaceTests {

    /// <summary>
    /// Shorthands for the live singletons and car state, read fresh on every access, so values
    /// taken before and after Game.frames calls differ. km is pos.z / 3600 / speedFactor, the
    /// figure that the distance labels on the pause and game-over screens are checked against.
    /// </summary>
    static CarController car => CarController.instance;
    static GameController game => GameController.instance;
    static InGameController hud => InGameController.instance;
    static InputController input => InputController.instance;
    static Vector3 pos => car.transform.position;
    static float km => pos.z / 3600f / car.speedFactor;
    static GameStatus status => GameController.gameStatus;
    static bool revive => game.revivalGo.activeSelf;
    static int coins => DataController.instance.coins;

    // A race in the car the garage chose.
    static void race(int carIndex) {
        Game.start();
        // The car index is set before the scene loads, so the game scene spawns that car; the 200
        // frames that follow cover the start countdown.
        ApplicationController.curentcarindex = carIndex;
        Host.LoadScene("game");
        Game.frames(200);
    }

    /// <summary>
    /// The cap is set to zero before the reset, so the road stays empty and the only traffic a test
    /// meets is what trafficAt places.
    /// </summary>
    static void clearRoad() {
        TrafficController.instance.maxAICount = 0;
        TrafficController.instance.resetTraffic();
    }

    // One more traffic car, put at (dx, dz) from the player's car.
    static void trafficAt(float dx, float dz) {
        // Adds one traffic car and puts it at (dx, dz) from the player's car.
        Transform traffic = TrafficController.instance.transform;
        // Raising the cap by one and waiting a frame lets the traffic controller spawn the extra
        // car; the newest child is then taken as that car and moved.
        TrafficController.instance.maxAICount++;
        Game.frames(1);
        traffic.GetChild(traffic.childCount - 1).position = pos + new Vector3(dx, 0, dz);
    }

    static void crash() {
        // A traffic car 2 units straight ahead is hit within the next frame, which sets the car
        // status to CRASHED.
        trafficAt(0, 2);
        Game.frames(1);
    }

    static void until(Func<bool> done) {
        // Polls at most 3000 frames; the final assert makes a condition that never comes true fail
        // the test instead of letting it pass unnoticed.
        for (int i = 0; i < 3000 && !done(); i++) Game.frames(1);
        Assert.True(done());
    }

    [Fact] // 11
    public void raceStartsWithChosenCarAndCountdown() {
        // Car index, level and paint colour are all set before the scene loads, because the
        // spawned car and level are built from them.
        Game.start();
        ApplicationController.curentcarindex = 1;
        ApplicationController.selectedLevelName = "snow";
        CarData coupe = Common.cars[1];
        coupe.lastSelectedColor = coupe.availableColors[2];
        Host.LoadScene("game");
        // Two frames in, the start countdown holds time at zero and shows "3"; 180 frames later
        // the run is in game at full speed and the timer panel is hidden.
        Game.frames(2);
        Assert.Equal("coupe(Clone)", car.name);
        Assert.Equal(Color.black, car.body.material.color);
        Assert.Same(coupe.lastSelectedDecal.texture, car.body.material.mainTexture);
        Assert.All(car.wheels, w => Assert.Equal("tyreLowPoly(Clone)", w.GetChild(0).name));
        Assert.Same(PlateRenderer.instance.texture, car.plate.material.mainTexture);
        Assert.Equal("snow(Clone)", LevelController.instance.name);
        Assert.NotEmpty(LevelController.instance.activeTiles);
        Assert.Contains(Host.Objects(), g => g.name == "crashParticle(Clone)");
        Assert.Null(Game.find<ExtraTimeController>());
        Assert.Equal((true, GameStatus.STARTING, 0f, "3"), (TrafficController.instance.enabled, status, Time.timeScale, hud.timerLabel.text));
        Game.frames(180);
        Assert.Equal((GameStatus.INGAME, 1f, false), (status, Time.timeScale, hud.timerPanel.activeSelf));
        Assert.True(car.currentSpeed > 0);
    }

    [Fact]
    public void swipeTutorialHoldsTheStart() {
        Game.start();
        // In swipe mode the controls tutorial opens first and holds the start, with time stopped
        // and traffic off, until it is closed.
        SettingsController.instance.setControlMode(ControlMode.SWIPE);
        Host.LoadScene("game");
        Game.frames(60);
        Assert.True(TutorialController.instance.controlsPanel.activeSelf);
        Assert.Equal((0f, false), (Time.timeScale, TrafficController.instance.enabled));
        TutorialController.closeActiveTutorial();
        // 181 frames cover the countdown that follows the closed tutorial.
        Game.frames(181);
        Assert.Equal((GameStatus.INGAME, 1f, true), (status, Time.timeScale, TrafficController.instance.enabled));
        // On a second load in the same session the tutorial does not reopen.
        Host.LoadScene("game");
        Game.frames(60);
        Assert.False(TutorialController.isOpen);
    }

    [Fact] // 12
    public void carFollowsStickAndFlaresOnBrake() {
        Game.race();
        clearRoad();
        Game.frames(60);
        float x = pos.x, speed = car.currentSpeed;
        // Full right stick with full brake for 10 frames moves the car 1 unit right and takes 10
        // off its speed.
        Host.SetAxis("Horizontal", 1);
        Host.SetAxis("Vertical", -1);
        Game.frames(10);
        Assert.Equal(x + 1, pos.x, 0.01f);
        Assert.Equal(speed - 10, car.currentSpeed, 0.01f);
        GameStopFlare[] flares = car.GetComponent<GameFlareController>().flares;
        Assert.All(flares, f => Assert.True(f.flare.GetComponent<MeshRenderer>().enabled));
        // The brake flares light only while braking and go out one frame after the brake is
        // released.
        Host.SetAxis("Vertical", 0);
        Game.frames(1);
        Assert.All(flares, f => Assert.False(f.flare.GetComponent<MeshRenderer>().enabled));
    }

    static void steers(int sign) {
        // Gives the direction of 10 frames of steering. The x shift is rounded to 2 decimals, so
        // drift under 0.005 counts as no steering.
        float x = pos.x;
        Game.frames(10);
        Assert.Equal(sign, Math.Sign(Math.Round(pos.x - x, 2)));
    }

    [Fact]
    public void everyControlModeDrivesTheCar() {
        Game.race();
        clearRoad();
        SettingsController settings = SettingsController.instance;
        settings.setControlMode(ControlMode.BUTTONS);
        // Exactly one control mapping has its root active, and it is the one for the mode just
        // chosen.
        Assert.Equal(ControlMode.BUTTONS, Assert.Single(input.controlModeMappings, m => m.rootGO.activeSelf).controlMode);
        input.steerLeftPressed(true);
        steers(-1);
        input.steerLeftPressed(false);
        Game.frames(1);
        input.steerRightPressed(true);
        steers(1);
        input.steerRightPressed(false);
        settings.setControlMode(ControlMode.STEERING_WHEEL);
        Assert.True(input.steeringWheelCameraGO.activeSelf);
        input.steerPressed(true);
        // A 96-unit horizontal drag turns the wheel to 300° in local euler z, which is -60°
        // because Unity reports angles in [0, 360).
        input.steerDragged(new PointerEventData(null) { delta = new Vector2(96, 0) });
        steers(1);
        Assert.Equal(300f, input.steeringWheelTransform.localEulerAngles.z, 1);
        input.steerPressed(false);
        // Once the wheel is released, the steering angle returns to zero within 13 frames.
        Game.frames(13);
        Assert.Equal(0f, InputController.steeringAngle);
        settings.setControlMode(ControlMode.ACCELEROMETER);
        Host.Tilt(-1);
        steers(-1);
        Host.Tilt(0);
        // In manual acceleration the car slows without gas: 10 frames take 10/6 off its speed.
        settings.setAccelerationMode(AccelerationMode.MANUAL);
        float speed = car.currentSpeed;
        Game.frames(10);
        Assert.Equal(speed - 10 / 6f, car.currentSpeed, 1);
        // A pressed pedal's sprite drops to alpha 0.4 and returns to 1 on release.
        input.gasPressed();
        Assert.Equal(0.4f, input.currentMapping.gasSprite.color.a);
        Game.frames(60);
        // 60 frames of gas add 30 to the speed, and 30 frames of brake take the same 30 off again.
        Assert.Equal(speed - 10 / 6f + 30, car.currentSpeed, 1);
        input.gasReleased();
        input.brakePressed();
        Assert.Equal((1f, 0.4f), (input.currentMapping.gasSprite.color.a, input.currentMapping.brakeSprite.color.a));
        Game.frames(30);
        Assert.Equal(speed - 10 / 6f, car.currentSpeed, 0.01f);
        input.brakeReleased();
        Assert.Equal(1f, input.currentMapping.brakeSprite.color.a);
    }

    [Fact] // 13
    public void roadIsLaidAheadAndRecycled() {
        Game.race();
        clearRoad();
        LevelController level = LevelController.instance;
        // Every tile position seen is keyed by its z, so a position is counted once and the sorted
        // values give the road's tile types in driving order.
        SortedDictionary<float, int> laid = new SortedDictionary<float, int>();
        for (int i = 0; i < 120; i++) {
            Game.frames(30);
            List<LevelTile> active = level.activeTiles;
            // The road is always laid at least 249 units ahead of the car, and the nearest tile
            // still reaches the camera's near limit, within 1 unit.
            Assert.True(active[active.Count - 1].transform.position.z >= pos.z + 249);
            Assert.True(active[0].transform.position.z + active[0].tileLength + 1 >= CameraController.instance.cameraNearLimit);
            foreach (LevelTile t in active) laid[t.transform.position.z] = t.tileType;
        }
        LevelTile[] tiles = level.GetComponentsInChildren<LevelTile>();
        // Seeing more positions than three times the number of tile objects shows that tiles are
        // moved forward and reused, not built anew.
        Assert.True(laid.Count > 3 * tiles.Length);
        List<(int type, int n)> runs = new List<(int, int)>();
        foreach (int t in laid.Values) {
            // Collapses consecutive tiles of one type into runs, e.g. types 0,0,1,1,1 become
            // (0,2),(1,3).
            if (runs.Count > 0 && runs[runs.Count - 1].type == t) runs[runs.Count - 1] = (t, runs[runs.Count - 1].n + 1);
            else runs.Add((t, 1));
        }
        // The first and last runs are skipped because the sampling window may have cut them short.
        for (int i = 1; i < runs.Count - 1; i++) {
            LevelTile kind = tiles.First(t => t.tileType == runs[i].type);
            // A run's length must lie between minRepeat and maxRepeat - 1, and is exactly
            // minRepeat when the two are equal. With minRepeat 2 and maxRepeat 4, a run of 2 or 3
            // passes. The run after it must be one of the tile's allowed next types.
            Assert.InRange(runs[i].n, kind.minRepeat, Math.Max(kind.minRepeat, kind.maxRepeat - 1));
            Assert.Contains(runs[i + 1].type, kind.nextTileTypes);
        }
    }

    [Fact] // 14
    public void nearPassScoresByMultiplier() {
        Game.race();
        clearRoad();
        // The first 180 frames let the countdown end before any pass is scored.
        Game.frames(180);
        // A car passed 2.5 units to the right scores 100 and points the label ">>". The pass on
        // the left that follows scores 200, for 300 in all, and leaves the multiplier at x3.
        trafficAt(2.5f, 2);
        Game.frames(30);
        Assert.Equal((100f, "NEAR MISS +100 >>", true), (GameController.score, hud.nearMissLabel.text, hud.nearMissPanel.activeSelf));
        trafficAt(-2.5f, 2);
        Game.frames(30);
        Assert.Equal((300f, "<< NEAR MISS +200", "x3"), (GameController.score, hud.nearMissLabel.text, hud.multiplierLabel.text));
        Assert.Equal(CarStatus.NORMAL, GameController.carStatus);
        // The multiplier's time left: 4 s from the last pass.
        float fill = hud.multiplierTimeLeftImage.fillAmount;
        Assert.InRange(fill, 0.5f, 0.99f);
        // After 180 frames, which is 3 of the window's 4 seconds, the fill has dropped by 0.75 and
        // the near-miss panel has closed. At 4 seconds the multiplier falls back to x1 and the
        // fill returns to 1.
        Game.frames(180);
        Assert.Equal(("x3", false), (hud.multiplierLabel.text, hud.nearMissPanel.activeSelf));
        Assert.Equal(fill - 0.75f, hud.multiplierTimeLeftImage.fillAmount, 2);
        Game.frames(60);
        Assert.Equal(("x1", 1f), (hud.multiplierLabel.text, hud.multiplierTimeLeftImage.fillAmount));
    }

    [Fact] // 15
    public void slowMotionToggles() {
        Game.race();
        clearRoad();
        // Space turns slow motion on: time runs at 0.25 and sideways speed goes from 6 to 30.
        Game.key(KeyCode.Space);
        Assert.Equal((true, 0.25f, 30f), (GameController.isSlowMotionActive, Time.timeScale, car.currentStrafeSpeed));
        Game.frames(60);
        // The budget starts at 1.5 s, so 60 frames leave 1.25 of it. The bar's fill is 0.734 of
        // the image at a full budget and scales with what is left.
        Assert.Equal(1.25f, GameController.slowmotionTimeLeft, 2);
        Assert.Equal(0.734f * GameController.slowmotionTimeLeft / 1.5f, input.currentMapping.slowMotionFGImage.fillAmount, 4);
        // A second click ends slow motion and restores normal time and sideways speed.
        input.slowmotionClicked();
        Assert.Equal((false, 1f, 6f), (GameController.isSlowMotionActive, Time.timeScale, car.currentStrafeSpeed));
    }

    [Fact]
    public void slowMotionBudgetDrainsAndRefills() {
        Game.race();
        clearRoad();
        Game.frames(1);
        Image bar = input.currentMapping.slowMotionFGImage;
        // At a full budget the bar shows the full colour.
        Assert.Equal(input.slowMotionFullColor, bar.color);
        input.slowmotionClicked();
        Game.frames(300);
        float left = GameController.slowmotionTimeLeft;
        // Below half the budget the colour is lerped from empty to half colour by left / 1.5 * 2.
        // For example, 0.25 s left gives t = 0.33.
        Assert.Equal(Color.Lerp(input.slowMotionEmptyColor, input.slowMotionHalfColor, left / 1.5f * 2), bar.color);
        Assert.NotEqual(input.slowMotionFullColor, bar.color);
        // When the budget runs out, slow motion switches itself off.
        Game.frames(70);
        Assert.Equal((false, 1f), (GameController.isSlowMotionActive, Time.timeScale));
        left = GameController.slowmotionTimeLeft;
        Game.frames(60);
        // Once slow motion is off, the budget refills by 0.05 over 60 frames.
        Assert.Equal(left + 0.05f, GameController.slowmotionTimeLeft, 3);
    }

    [Fact] // 16
    public void crashOffersReviveThenEndsRun() {
        Game.race();
        clearRoad();
        crash();
        Assert.Equal(CarStatus.CRASHED, GameController.carStatus);
        Assert.True(car.GetComponentInChildren<ParticleSystem>().isPlaying);
        // 62 frames after the crash the revive offer opens with time stopped. Its countdown goes
        // on while time is stopped and reads "8" 121 frames later.
        Game.frames(62);
        Assert.Equal((true, 0f), (revive, Time.timeScale));
        Game.frames(121);
        Assert.Equal("8", game.countDown_text.text);
        // A finished rewarded ad clears the crash and restarts time at once.
        RiseSdk.rewardAd = RiseSdk.RewardAd.FINISH;
        game.ClickVideoToRive();
        Assert.Equal((false, 1f, CarStatus.NORMAL), (revive, Time.timeScale, GameController.carStatus));
        Game.frames(60);
        Assert.Equal(1, GameController.crashCount);
        // After one revive, a second crash in the same run skips the offer and opens game over.
        crash();
        Game.frames(62);
        Assert.Equal((false, true), (revive, GameOverController.isOpen));
    }

    [Fact]
    public void extraLifeAndFreeRideRealign() {
        // Car index 2 starts with an extra life, which absorbs the first crash without a revive
        // offer. A crash also ends any slow motion.
        race(2);
        clearRoad();
        input.slowmotionClicked();
        crash();
        Assert.Equal((false, 1f), (GameController.isSlowMotionActive, Time.timeScale));
        Game.frames(62);
        Assert.Equal((CarStatus.NORMAL, false, false), (GameController.carStatus, car.hasExtraLife, revive));
        // Once the extra life is spent, the next crash brings the revive offer.
        crash();
        Game.frames(62);
        Assert.True(revive);
        Game.race(GameType.FREE_RIDE);
        FreeModeSettingsController.instance.buttonStartClicked();
        Game.frames(181);
        clearRoad();
        // In free ride no crash ends the run or offers a revive, including the second one.
        for (int i = 0; i < 2; i++) {
            crash();
            Game.frames(62);
            Assert.Equal((CarStatus.NORMAL, false), (GameController.carStatus, revive));
        }
    }

    /// <summary>
    /// Starts a run, crashes and waits for the revive offer.
    /// </summary>
    static void reviveShown() {
        Game.race();
        clearRoad();
        crash();
        Game.frames(62);
        Assert.True(revive);
    }

    static void gameOverAfterHalfASecond() {
        // The revive offer is closed and time runs again; game over opens 31 frames later.
        Assert.Equal((false, 1f), (revive, Time.timeScale));
        Game.frames(31);
        Assert.True(GameOverController.isOpen);
    }

    [Fact]
    public void reviveEndsOnTimeoutCloseOrNoVideo() {
        reviveShown();
        // The offer is still up after 595 frames and gone after 605, so it times out at about ten
        // seconds.
        Game.frames(595);
        Assert.True(revive);
        Game.frames(10);
        gameOverAfterHalfASecond();
        reviveShown();
        // Closing the rewarded ad early counts as refusing the revive.
        RiseSdk.rewardAd = RiseSdk.RewardAd.CLOSE;
        game.ClickVideoToRive();
        gameOverAfterHalfASecond();
        reviveShown();
        // This click shows the network notice. While the notice is up the countdown waits, so it
        // still reads "10" once the notice hides, and it resumes from there.
        game.ClickVideoToRive();
        Assert.True(SettingsController.instance.NetWorking.activeSelf);
        Game.frames(121);
        Assert.Equal(("10", false), (game.countDown_text.text, SettingsController.instance.NetWorking.activeSelf));
        Game.frames(60);
        Assert.Equal("8", game.countDown_text.text);
        Game.frames(425);
        gameOverAfterHalfASecond();
        // "No thanks" while the no-video notice shows ends that run alone; a restart runs on.
        reviveShown();
        // Cancelling while the notice is up ends only that run. The restarted run lasts 900 frames
        // with no game over, so nothing left over from the old offer reaches it.
        game.ClickVideoToRive();
        game.CancelVideoToRive();
        gameOverAfterHalfASecond();
        input.restartClicked();
        clearRoad();
        Game.frames(900);
        Assert.Equal((GameStatus.INGAME, false), (status, GameOverController.isOpen));
    }

    [Fact] // 17
    public void gameOverPaysCoinsOnceAndDoublesOnce() {
        Game.race();
        clearRoad();
        Game.frames(600);
        // Console output is captured across the game over to check the native ad request, and it
        // is restored before any assert can fail.
        System.IO.TextWriter stdout = Console.Out;
        System.IO.StringWriter ads = new System.IO.StringWriter();
        Console.SetOut(ads);
        crash();
        Game.frames(62);
        game.CancelVideoToRive();
        Game.frames(31);
        Console.SetOut(stdout);
        Assert.Contains("ShowNativeAd loading 810x110 Config16_9", ads.ToString());
        GameOverController over = GameOverController.instance;
        Assert.Equal((true, false), (GameOverController.isOpen, hud.container.activeSelf));
        // Distance pays 100 coins per km, cut to a whole number; e.g. 0.57 km gives 57 coins.
        Assert.Equal("Distance " + km.ToString("0.00") + " km: " + (int)(km * 100) + " coins", over.distanceLabel.text);
        int total = GameController.getFinalTotalCoins();
        Assert.True(total > 0);
        // The total is already paid into the coin balance when the screen opens.
        Assert.Equal(("Total " + total + " coins", total), (over.totalLabel.text, coins));
        RiseSdk.rewardAd = RiseSdk.RewardAd.FINISH;
        // A second double does nothing: the total is paid twice, not three times, and the button
        // hides.
        game.OverDoubleCoin();
        game.OverDoubleCoin();
        Assert.Equal(("Total " + 2 * total + " coins", 2 * total, false), (over.totalLabel.text, coins, game.overDoubleBtn.activeSelf));
        input.restartClicked();
        // Restart returns the car to z 0 and shows the HUD again. After the 181-frame countdown
        // the score is back to 0, while the doubled coins stay.
        Assert.Equal((false, true, 0f), (GameOverController.isOpen, hud.container.activeSelf, pos.z));
        Game.frames(181);
        Assert.Equal((GameStatus.INGAME, CarStatus.NORMAL, 0f), (status, GameController.carStatus, GameController.score));
        Assert.Equal(2 * total, coins);
    }

    [Fact]
    public void finalCoinsFollowTheRun() {
        Game.race(GameType.ENDLESS, LaneType.TWO_WAY);
        clearRoad();
        // The car must reach speed 100 first, so high-speed time counts.
        until(() => car.currentSpeed >= 100);
        trafficAt(2.5f, 2);
        Game.frames(30);
        // A swerve left and back right that ends with x > 0 adds between 0.35 and 0.5 s of
        // wrong-lane time on this two-way road.
        Host.SetAxis("Horizontal", -1);
        Game.frames(30);
        Host.SetAxis("Horizontal", 1);
        Game.frames(20);
        Host.SetAxis("Horizontal", 0);
        Assert.True(pos.x > 0);
        crash();
        Game.frames(62);
        game.CancelVideoToRive();
        Game.frames(31);
        float high = GameController.finalHighspeedDuration, wrong = GameController.finalWrongLaneDuration;
        Assert.InRange(high, 1.4f, 1.8f);
        Assert.InRange(wrong, 0.35f, 0.5f);
        GameOverController over = GameOverController.instance;
        // Each line pays at a fixed rate and is truncated on its own: score 100 pays 1 coin, one
        // near pass pays 20, high speed pays 10 per second and wrong lane pays 4 per second. For
        // example, 1.6 s of high speed gives 16 coins and 0.4 s of wrong lane gives 1. The balance
        // is the sum of these and the distance coins.
        Assert.Equal("Score 100: 1 coins", over.scoreLabel.text);
        Assert.Equal("Near passes 1: 20 coins", over.nearPassLabel.text);
        Assert.Equal("High speed " + high.ToString("0.0") + " s: " + (int)(high * 10) + " coins", over.highSpeedLabel.text);
        Assert.Equal("Wrong lane " + wrong.ToString("0.0") + " s: " + (int)(wrong * 4) + " coins", over.wrongLaneLabel.text);
        Assert.Equal(1 + (int)(km * 100) + 20 + (int)(high * 10) + (int)(wrong * 4), coins);
    }

    [Fact] // 18
    public void timeAttackClockWarnsAndEnds() {
        Game.race(GameType.TIME_ATTACK);
        clearRoad();
        // Only time attack adds an ExtraTimeController, which the first race test shows is absent
        // in a default race.
        Assert.NotNull(Game.find<ExtraTimeController>());
        Assert.Equal("Time 60", hud.timeLeftLabel.text);
        // Holding the brake keeps the car off extra-time ground while the clock runs. After 48 s
        // the label reads "Time 12" in white.
        Host.SetAxis("Vertical", -1);
        Game.frames(60 * 48);
        Assert.Equal(("Time 12", Color.white), (hud.timeLeftLabel.text, hud.timeLeftLabel.color));
        Game.frames(60);
        // At 11 s a "!" is added and the colour starts to flash, so it differs half a second
        // later.
        Assert.Equal("Time 11 !", hud.timeLeftLabel.text);
        Color flash = hud.timeLeftLabel.color;
        Game.frames(30);
        Assert.NotEqual(flash, hud.timeLeftLabel.color);
        // After the remaining 11 s the run ends in game over, and the label colour is back to
        // white.
        Game.frames(660);
        Assert.Equal((GameStatus.GAMEOVER, true, Color.white), (status, GameOverController.isOpen, hud.timeLeftLabel.color));
        // A crash as the clock runs out, with or without a revive left: one game over, paid once.
        foreach (bool chance in new[] { true, false }) {
            Game.race(GameType.TIME_ATTACK);
            clearRoad();
            // With or without a spare countdown, a crash as the clock runs out gives a single game
            // over. The coin balance is unchanged 120 frames later and no revive opens.
            game.extraCountDownChance = chance;
            Game.frames(600);
            Host.SetAxis("Vertical", -1);
            Game.frames(2400);
            until(() => GameController.timeAttackLeftTime < 0.3f);
            crash();
            until(() => GameOverController.isOpen);
            int paid = coins;
            Game.frames(120);
            Assert.Equal((paid, false), (coins, revive));
            Assert.True(paid > 0);
        }
    }

    [Fact]
    public void extraTimeGainsOnlyOnTriggerTilesAndEndsWithRun() {
        Game.race(GameType.TIME_ATTACK);
        clearRoad();
        int stretches = 0;
        // Through one extra-time stretch and into the next.
        for (int i = 0; i < 3000 && stretches < 2; i++) {
            // The clock reads the last frame's stretch and speed; ExtraTimeController sees the car where the last frame left it.
            float z = pos.z, left = GameController.timeAttackLeftTime, speed = car.currentSpeed;
            // The expected clock is built from the values before the frame: inside a stretch it
            // gains speed / 25 per second, and outside it loses 1 per second. At speed 100 that is
            // 4/60 s gained per frame.
            bool was = GameController.isInExtraTime;
            Game.frames(1);
            // The car is on an extra-time tile when its pre-frame z lies in [tile z, tile z +
            // tileLength) of a tile with an extra-time trigger.
            bool onTrigger = LevelController.instance.activeTiles.Any(t => t.GetComponentInChildren<BaseTrigger>()?.triggerType == TriggerType.EXTRA_TIME
                && z >= t.transform.position.z && z < t.transform.position.z + t.tileLength);
            Assert.Equal(onTrigger, GameController.isInExtraTime);
            Assert.Equal(was ? left + speed / 25 / 60 : left - 1 / 60f, GameController.timeAttackLeftTime, 4);
            // Only entering a stretch is counted, so the loop stops just inside the second one.
            if (onTrigger && !was) stretches++;
        }
        Assert.Equal(2, stretches);
        Game.frames(1);
        // The extra-time panel shows while the car is in a stretch.
        Assert.True(hud.extraTimePanel.activeSelf);
        input.pauseClicked();
        input.homeClicked();
        Game.frames(1);
        // Going home and reloading clears that panel. A fresh clock reads about 59 once the
        // countdown and about a second of driving are over, not the value carried from before.
        Host.LoadScene("game");
        Game.frames(240);
        Assert.False(hud.extraTimePanel.activeSelf);
        Assert.InRange(GameController.timeAttackLeftTime, 58.9f, 59.1f);
    }

    [Fact] // 19
    public void freeRideSettingsSetTraffic() {
        Game.race(GameType.FREE_RIDE);
        FreeModeSettingsController settings = FreeModeSettingsController.instance;
        // The settings panel holds the race with time stopped until Start is pressed.
        Assert.Equal((true, 0f), (settings.container.activeSelf, Time.timeScale));
        settings.setSpeed(90);
        settings.setDensity(0.5f);
        Assert.Equal(("Traffic speed 90 km/h", "Traffic density 0.5"), (settings.trafficSpeedLabel.text, settings.trafficDensityLabel.text));
        settings.buttonStartClicked();
        Game.frames(181);
        Assert.Equal((false, GameStatus.INGAME), (settings.container.activeSelf, status));
        Transform ai = TrafficController.instance.transform.GetChild(0);
        // Density 0.5 fills the road with 7 traffic cars.
        Assert.Equal(7, TrafficController.instance.transform.childCount);
        float z = ai.position.z;
        Game.frames(60);
        // A traffic car moves 90 × speedFactor in 60 frames at the chosen 90 km/h.
        Assert.Equal(z + 90 * car.speedFactor, ai.position.z, 1);
        input.pauseClicked();
        // A restart from the pause menu closes pause and opens the settings panel again; the new
        // run starts near z 0.
        input.restartClicked();
        Assert.Equal((true, false), (settings.container.activeSelf, PauseController.isOpen));
        settings.buttonStartClicked();
        Game.frames(181);
        Assert.Equal((GameStatus.INGAME, true), (status, pos.z < 1));
    }

    [Fact] // 20
    public void pauseResumesRestartsOrGoesHome() {
        Game.race();
        clearRoad();
        Game.frames(600);
        input.pauseClicked();
        Assert.Equal((GameStatus.PAUSED, 0f, true), (status, Time.timeScale, PauseController.isOpen));
        // The pause screen shows the same km figure as the shorthand and the run's score.
        Assert.Equal("Distance " + km.ToString("0.00") + " km", PauseController.instance.pauseDistanceLabel.text);
        Assert.Equal("Score 0", PauseController.instance.pauseScoreLabel.text);
        float z = pos.z;
        input.resumeClicked();
        Assert.Equal((false, true), (PauseController.isOpen, hud.timerPanel.activeSelf));
        // Resuming starts a countdown: the car is held still for 179 frames and is moving again by
        // 182.
        Game.frames(179);
        Assert.Equal(z, pos.z);
        Game.frames(3);
        Assert.Equal((GameStatus.INGAME, 1f), (status, Time.timeScale));
        Assert.True(pos.z > z);
        crash();
        input.pauseClicked();
        // Restarting from pause asks for confirmation first, and button 1 confirms it. The car is
        // back at z 0 at once.
        input.restartClicked();
        Assert.True(PopupController.isOpen);
        PopupController.instance.buttonClicked(1);
        Assert.Equal((false, 0f), (PauseController.isOpen, pos.z));
        clearRoad();
        // The crash just before the restart stays in the old run; the new run keeps its revive.
        Game.frames(181 + 62);
        // A crash just before a restart stays in the old run, so the new run shows no revive offer
        // and keeps its own revive for a later crash.
        Assert.Equal((GameStatus.INGAME, false), (status, revive));
        crash();
        Game.frames(62);
        Assert.True(revive);
        input.pauseClicked();
        // Going home loads the main menu with time at full speed again.
        input.homeClicked();
        Game.frames(1);
        Assert.Equal(("mainmenu", 1f), (Application.loadedLevelName, Time.timeScale));
    }

    [Fact] // 21
    public void speedTutorialsShowOnce() {
        // With tutorials on, the high-speed tutorial opens once speed passes 100, stops time and
        // clears its flag, so it is not shown again.
        Game.race(GameType.TIME_ATTACK, tutorials: true);
        clearRoad();
        TutorialController tutorial = TutorialController.instance;
        until(() => TutorialController.isOpen);
        Assert.True(car.currentSpeed > 100);
        Assert.Equal((true, 0f, false), (tutorial.highSpeedPanel.activeSelf, Time.timeScale, DataController.instance.shouldDisplayTutorialForHighSpeed));
        TutorialController.closeActiveTutorial();
        float left = GameController.timeAttackLeftTime;
        Game.frames(181);
        // The countdown after a tutorial goes on with the run's clock.
        Assert.Equal(1f, Time.timeScale);
        // The clock after the post-tutorial countdown is within 0.2 s of its value when the
        // tutorial closed.
        Assert.InRange(GameController.timeAttackLeftTime, left - 0.2f, left + 0.2f);
        until(() => TutorialController.isOpen);
        // The slow-motion tutorial follows above 120. Escape closes it without opening pause.
        Assert.True(car.currentSpeed > 120 && tutorial.slowMotionPanel.activeSelf);
        Game.key(KeyCode.Escape);
        Assert.Equal((false, false), (TutorialController.isOpen, PauseController.isOpen));
        // In a reloaded race neither tutorial returns, even above 120.
        Host.LoadScene("game");
        Game.frames(200);
        clearRoad();
        Game.frames(300);
        Assert.True(car.currentSpeed > 120 && !TutorialController.isOpen);
    }

    [Fact]
    public void escapeActsOnTopScreen() {
        Game.race();
        clearRoad();
        // Escape acts on the top screen: it pauses a run and resumes a paused one, which then
        // needs the 181-frame countdown.
        Game.key(KeyCode.Escape);
        Assert.Equal((GameStatus.PAUSED, true), (status, PauseController.isOpen));
        Game.key(KeyCode.Escape);
        Assert.False(PauseController.isOpen);
        Game.frames(181);
        crash();
        Game.frames(62);
        // While the revive offer shows, Escape refuses the revive. On the game-over screen Escape
        // goes to the main menu.
        Game.key(KeyCode.Escape);
        gameOverAfterHalfASecond();
        Game.key(KeyCode.Escape);
        Assert.Equal("mainmenu", Application.loadedLevelName);
    }

    [Fact] // 22
    public void cameraFollowsCarInMode() {
        Game.race();
        CameraController camera = CameraController.instance;
        Assert.Same(camera.GetComponent<Camera>(), Camera.main);
        // The main camera sits at the car's position plus the offset of its mode. Pressing C
        // switches to hood and stores that mode. toggleCamera switches back, and the camera moves
        // one frame later.
        Assert.Equal(pos + camera.backOffset, camera.transform.position);
        Game.key(KeyCode.C);
        Assert.Equal(CameraMode.HOOD, DataController.instance.cameraMode);
        Assert.Equal(pos + camera.hoodOffset, camera.transform.position);
        input.toggleCamera();
        Game.frames(1);
        Assert.Equal(pos + camera.backOffset, camera.transform.position);
    }

    [Fact] // 23
    public void autoRotateTurnsWhileTimeStopped() {
        reviveShown();
        // The revive panel's spinner turns 50° in 30 frames while time is stopped, wrapped into
        // [0, 360). A new AutoRotate with default settings stays at 0.
        Transform spinner = game.revivalGo.GetComponentInChildren<AutoRotate>().transform;
        Transform still = new GameObject("still").AddComponent<AutoRotate>().transform;
        float y = spinner.localEulerAngles.y;
        Game.frames(30);
        Assert.Equal((y + 50) % 360, spinner.localEulerAngles.y, 1);
        Assert.Equal(0f, still.localEulerAngles.y);
    }

    static ParticleSystem effect(float duration, bool onlyDeactivate) {
        // The effect is built inactive and switched on last, so the particle system and the
        // auto-destruct component start with their duration and OnlyDeactivate already set.
        GameObject go = new GameObject("effect");
        go.SetActive(false);
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        particles.loop = false;
        particles.duration = duration;
        go.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        go.SetActive(true);
        return particles;
    }

    [Fact]
    public void autoDestructEndsFinishedEffects() {
        Game.start();
        ParticleSystem brief = effect(0.3f, false), longer = effect(0.8f, false), kept = effect(0.8f, true);
        Game.frames(35);
        // The == null checks use Unity's comparison, which is true once an object is destroyed.
        // After 35 frames only the 0.3 s effect is gone.
        Assert.True(brief == null);
        Assert.True(longer != null && kept.gameObject.activeSelf);
        Game.frames(60);
        // After 95 frames the 0.8 s effect is destroyed, while the one set to OnlyDeactivate still
        // exists but is inactive.
        Assert.True(longer == null && kept != null && !kept.gameObject.activeSelf);
    }

    [Fact]
    public void audioPoolPlaysInTurn() {
        Game.start();
        Game.frames(30);
        MenuSoundController sound = MenuSoundController.instance;
        AudioPool pool = sound.pools.First(p => p.type == AudioType.UI_CLICK);
        // With a 0.2 s minimum interval, a second click at the same moment is dropped and the
        // second source stays silent.
        pool.minInterval = 0.2f;
        sound.playFromPool(AudioType.UI_CLICK);
        sound.playFromPool(AudioType.UI_CLICK);
        Assert.Equal((true, false), (pool.sources[0].isPlaying, pool.sources[1].isPlaying));
        // 13 frames later the interval has passed, and the next click plays on the next source in
        // turn.
        Game.frames(13);
        sound.playFromPool(AudioType.UI_CLICK);
        Assert.True(pool.sources[1].isPlaying);
        Game.frames(40);
        // After 40 more frames a new click plays on the first source again while the second is
        // silent.
        sound.playFromPool(AudioType.UI_CLICK);
        Assert.Equal((true, false), (pool.sources[0].isPlaying, pool.sources[1].isPlaying));
        // setVolume applies the volume to every source in the pool.
        pool.setVolume(0.3f);
        Assert.All(pool.sources, s => Assert.Equal(0.3f, s.volume));
    }
}
