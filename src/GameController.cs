/*
 * Runs one driving session: it builds the level, traffic and chosen car, moves the game through
 * starting, in-game, paused and game-over states, and keeps the run's score, timers and slow
 * motion in static fields that other controllers read. Start builds the scene, and carReady then
 * enables the helper controllers and either starts the timer or waits on free-ride settings or a
 * tutorial. Update ticks the time-attack clock, the near-pass multiplier, the slow-motion budget
 * and the high-speed and wrong-lane totals. A crash either realigns the car, opens a single
 * revival countdown, or goes to the game-over screen, and playAgain resets everything for a new
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    public CarController carController;
    public InGameController inGameController;
    public GameOverController gameOverController;
    public LevelController levelController;
    public TrafficController trafficController;
    public CameraController cameraController;
    public SoundController soundController;
    public ExtraTimeController extraTimeController;
    /// <summary>
    /// Incremented on each crash in playerMadeCrash; resetProperties does not clear it.
    /// </summary>
    public static int crashCount = 0;
    private ParticleSystem crashParticle;
    private GameObject crashParticleGO;
    public static float currentHighSpeedDuration = 0;
    public static float currentOppositeLaneDuration = 0;
    private static float finalDistance;
    public static bool isInExtraTime = false;
    private static int finalNearPassCount = 0;
    public static float finalScore = 0;
    public static float finalWrongLaneDuration = 0;
    public static CarStatus carStatus = CarStatus.NORMAL;
    public static int maxScoreMultiplier = 1;
    public static bool isSlowMotionActive = false;
    public static float finalHighspeedDuration;
    /// <summary>
    /// Seconds a raised score multiplier survives after the last near pass before Update drops it
    /// back to 1.
    /// </summary>
    private const float nearPassMaximumDuration = 4;
    public static float score = 0;
    private TaskAfterSignIn taskAfterSignIn = TaskAfterSignIn.NONE;
    public static float timeAttackStartTime;
    public static float lastNearPassTime = 0;
    public static float timeAttackTotalDuration;
    public static bool willDisplayTutorialForSlowMotion;
    public static GameStatus _gameStatus = GameStatus.INGAME;
    public static GameStatus gameStatus
    {
        get
        {
            return _gameStatus;
        }
        set
        {
            _gameStatus = value;
        }
    }
    /// <summary>
    /// Lazily found with FindObjectOfType on first access and cached in _instance, so static
    /// methods such as playAgain can reach the scene's controllers.
    /// </summary>
    public static GameController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }
    private static GameController _instance;
    private const float nearPassScore = 100;
    /// <summary>
    /// Slow-motion budget in seconds: Update drains it while slow motion is on and refills it
    /// slowly while it is off.
    /// </summary>
    public static float slowmotionTimeLeft = 1.5f;
    public static float slowmotionTotalTime = 1.5f;
    public static float timeAttackDuration = 60;
    public static int scoreMultiplier = 1;
    public static float timeAttackLeftTime = 60;
    public static bool willDisplayTutorialForHighSpeed;
    public const string SD_card_ABPath = "/storage/emulated/0/.android/.xxracefever/";
    /// <summary>
    /// Both stay -1 until freeModeSettingsCompleted stores the player's choices.
    /// </summary>
    public float freeModeDensity = -1f;
    public float freeModeSpeed = -1f;



    private void loadLevelFromAssetBundle(string sceneName)
    {

        levelController = (Instantiate(ApplicationController.instance.Sceneab.LoadAsset(ApplicationController.selectedLevelName)) as GameObject).GetComponent<LevelController>();

        ApplicationController.instance.Sceneab.Unload(false);
    }
    void Start()
    {
        // Pieces are built in order: crash particle, theme level prefab named after the selected
        // level, traffic controller, then the car. The levelController and trafficController set
        // here replace the singletons Awake cached, because Awake runs before Start.
        RiseSdk.Instance.ShowBanner(3);
        crashParticleGO = Instantiate(Resources.Load("Particles/crashParticle")) as GameObject;
        crashParticle = crashParticleGO.GetComponent<ParticleSystem>();
        GameController.gameStatus = GameStatus.STARTING;
        string themePath = "Theme/" + ApplicationController.selectedLevelName;
        levelController = (GameObject.Instantiate(Resources.Load(themePath)) as GameObject).GetComponent<LevelController>();
        string trafficControllerPath;
        if (DataController.instance.qualityLevel > 0)
        {
            trafficControllerPath = "General/TrafficControllerLow";
        }
        else
        {
            trafficControllerPath = "General/TrafficControllerLow";
        }
        trafficController = (GameObject.Instantiate(Resources.Load(trafficControllerPath)) as GameObject).GetComponent<TrafficController>();

        // The car is created from the CarSelect prefab list by index.
        GameObject car = GameObject.Instantiate(CarSelect.Instance.CarPrefab[ApplicationController.curentcarindex]) as GameObject;



        carController = car.GetComponent<CarController>();
        car.transform.position = Vector3.zero;

        if (DataController.instance.qualityLevel == 0)
        {
            GameObject.Destroy(PlateRenderer.instance.gameObject);
        }

        // Only cars that are not whole models get the saved color, decal, tires and plate applied.
        if (!carController.carData.iswholemodel)
        {
            carController.setColor(carController.carData.lastSelectedColor);
            carController.setDecal(carController.carData.lastSelectedDecal);
            carController.setTires(carController.carData.lowPolyTires);


            carController.setPlate(carController.plate);
        }



        // The extra-time object is used only in time attack and is switched off in every other
        // mode.
        if (ApplicationController.gameType != GameType.TIME_ATTACK)
        {
            ExtraTimeController.instance.gameObject.SetActive(false);
        }
    }
    public static event gameStartedHandler gameStarted;
    public static event gameRestartedHandler gameRestarted;
    public static event extraTimeEndedHandler extraTimeEnded;
    public static event extraTimeStartedHandler extraTimeStarted;
    public static event gamePausedHandler gamePaused;
    public static event gameResumedHandler gameResumed;

    private void authenticationSucceeded(string userId)
    {
        if (taskAfterSignIn == TaskAfterSignIn.DISPLAYLEADERBOARDS)
        {
        }
        taskAfterSignIn = TaskAfterSignIn.NONE;
    }
    private void Awake()
    {
        // Caches the singleton controllers before Start, so carReady can enable them.
        inGameController = InGameController.instance;
        gameOverController = GameOverController.instance;
        trafficController = TrafficController.instance;
        cameraController = CameraController.instance;
        soundController = SoundController.instance;
        extraTimeController = ExtraTimeController.instance;
        MenuController.menuState = MenuState.INGAME;

    }
    /// <summary>
    /// Enables the helper controllers, then picks how play begins: free ride freezes time and shows
    /// the settings panel, a first swipe game freezes time for the controls tutorial, and otherwise
    /// traffic starts and the on-screen timer runs. The tutorial flags set at the end are acted on
    /// later in Update once the car is fast enough.
    /// </summary>
    public void carReady()
    {
        inGameController.enabled = true;
        levelController.enabled = true;
        cameraController.enabled = true;
        gameOverController.enabled = true;
        soundController.enabled = true;

        extraTimeController.enabled = true;
        LoadingController.hide();
        if (ApplicationController.gameType == GameType.FREE_RIDE)
        {
            Time.timeScale = 0;
            FreeModeSettingsController.display();
        }
        else if (InputController.instance.controlMode == ControlMode.SWIPE && DataController.instance.shouldDisplayTutorialForControls)
        {
            Time.timeScale = 0;
            TutorialController.displayControls();
        }
        else
        {
            trafficController.enabled = true;
            InGameController.instance.startTimer();
        }
        if (DataController.instance.shouldDisplayTutorialForHighSpeed)
        {
            willDisplayTutorialForHighSpeed = true;
        }
        if (DataController.instance.shouldDisplayTutorialForSlowMotion)
        {
            willDisplayTutorialForSlowMotion = true;
        }
    }

    private void displayGameOver()
    {
        // Guards against a second call, since both the time-attack timeout and the delayed Invoke
        // from GameOverShow can reach this.
        if (gameStatus == GameStatus.GAMEOVER) return;
        RiseSdk.Instance.CloseBanner();
        RiseSdk.Instance.ShowAd("passlevel");

        ApplicationController.instance.ShowNativeLevel();

        gameStatus = GameStatus.GAMEOVER;
        InGameController.stopTimeAttackTimerAnimation();
        inGameController.hideUI();
        gameOverController.displayGameOverScreen();
    }
    public static void extraTimeRoadEnded()
    {
        isInExtraTime = false;
        if (extraTimeEnded != null)
        {
            extraTimeEnded();
        }
    }
    public static void extraTimeRoadStarted()
    {
        isInExtraTime = true;
        if (extraTimeStarted != null)
        {
            extraTimeStarted();
        }
    }
    public void freeModeSettingsCompleted(float speed, float density)
    {
        Time.timeScale = 1;
        freeModeSpeed = speed;
        freeModeDensity = density;
        // Density scales the traffic cap: a density of 0.5 gives RoundToInt(7) = 7 AI cars, 1.0
        // gives 14.
        trafficController.maxAICount = Mathf.RoundToInt(instance.freeModeDensity * 14);
        trafficController.enabled = true;
        // Still PAUSED here means the settings were reopened from the pause restart button, so the
        // run restarts instead of just starting the timer.
        if (gameStatus == GameStatus.PAUSED)
        {
            gameStatus = GameStatus.STARTING;
            playAgain();
        }
        else
        {
            InGameController.instance.startTimer();
        }
    }
    public static float getFinalDistance()
    {
        return finalDistance;
    }
    public static int getFinalDistanceCoins()
    {
        // Coin rewards scale each stat by a fixed factor and truncate: distance ×100, high speed
        // ×10, near passes ×20, score ×0.01, wrong lane ×4. For example a score of 2550, distance
        // 1.5, 3 near passes, 12.3 s high speed and 5.6 s wrong lane give 25 + 150 + 60 + 123 + 22
        // = 380 coins.
        return (int)(finalDistance * 100);
    }
    public static string getFinalHighSpeed()
    {
        return finalHighspeedDuration.ToString("0.0");
    }
    public static int getFinalHighSpeedCoins()
    {
        return (int)(finalHighspeedDuration * 10);
    }
    public static int getFinalNearPass()
    {
        return finalNearPassCount;
    }
    public static int getFinalNearPassCoins()
    {
        return finalNearPassCount * 20;
    }
    public static float getFinalScore()
    {
        return finalScore;
    }
    public static int getFinalScoreCoins()
    {
        return (int)(finalScore * 0.01f);
    }
    public static int getFinalTotalCoins()
    {
        return getFinalScoreCoins() + getFinalDistanceCoins() + getFinalNearPassCoins() + getFinalHighSpeedCoins() + getFinalWrongLaneCoins();
    }
    public static string getFinalWrongLane()
    {
        return finalWrongLaneDuration.ToString("0.0");
    }
    public static int getFinalWrongLaneCoins()
    {
        return (int)(finalWrongLaneDuration * 4);
    }

    public static float getScoreMultiplierTimeLeftPercent()
    {
        // At multiplier 1 the bar reads full; otherwise it is the share of the 4-second window
        // left. Last pass at t=10 and now t=11 gives (4 + 10 − 11) / 4 = 0.75.
        if (scoreMultiplier == 1)
        {
            return 1f;
        }
        else
        {
            return (nearPassMaximumDuration + lastNearPassTime - Time.time) / nearPassMaximumDuration;
        }
    }
    public static string getTimeLeft()
    {
        return Mathf.RoundToInt(timeAttackLeftTime).ToString();
    }
    private void highScoresClicked()
    {
    }
    public void highSpeedTutorialEnded()
    {
        InGameController.instance.startTimer();
    }
    private void homeButtonClicked()
    {
        // Time scale is restored before the scene load, since the pause menu leaves it at 0, and
        // the statics are reset because static fields outlive the scene change.
        Time.timeScale = 1;
        LoadingController.display();
        resetProperties();
        Application.LoadLevel("mainmenu");
    }
    /// <summary>
    /// Undoes OnEnable: the physics step goes back to 0.02 s and every static event handler is
    /// removed, since static events would otherwise keep calling this instance after it is gone.
    /// </summary>
    private void OnDisable()
    {
        Time.fixedDeltaTime = 0.02f;

        InputController.slowmotionPressed -= slowmotionPressed;
        InputController.pausePressed -= pauseButtonClicked;
        InputController.resumePressed -= resumeButtonClicked;
        InputController.settingsPressed -= settingsButtonClicked;
        InputController.restartPressed -= restartButtonClicked;
        InputController.homePressed -= homeButtonClicked;
        InputController.highScoresPressed -= highScoresClicked;
        InGameController.screenTimerEnded -= screenTimerEnded;
        TutorialController.tutorialEnded -= tutorialEnded;
        TutorialController.slowMotionTutorialEnded -= slowMotionTutorialEnded;
        TutorialController.highSpeedTutorialEnded -= highSpeedTutorialEnded;
    }
    private void OnEnable()
    {
        // not a typo
        Time.fixedDeltaTime = 10f;

        // Each handler added here has a matching removal in OnDisable; add new subscriptions to
        // both.
        InputController.slowmotionPressed += slowmotionPressed;
        InputController.pausePressed += pauseButtonClicked;
        InputController.resumePressed += resumeButtonClicked;
        InputController.settingsPressed += settingsButtonClicked;
        InputController.restartPressed += restartButtonClicked;
        InputController.homePressed += homeButtonClicked;
        InputController.highScoresPressed += highScoresClicked;
        InGameController.screenTimerEnded += screenTimerEnded;

        TutorialController.tutorialEnded += tutorialEnded;
        TutorialController.slowMotionTutorialEnded += slowMotionTutorialEnded;
        TutorialController.highSpeedTutorialEnded += highSpeedTutorialEnded;
    }
    public void pauseButtonClicked()
    {
        // Distance and score are snapshotted before time freezes so current values are available
        // while paused.
        prepareFinalValues();
        Time.timeScale = 0;
        gameStatus = GameStatus.PAUSED;
        PauseController.instance.display();

        if (gamePaused != null)
        {
            gamePaused();
        }
    }
    public static void playAgain()
    {
        // CancelInvoke drops any pending realignCar, SetCountDownTime or displayGameOver calls
        // from the run being replaced, and the revival chance is restored for the new run.
        instance.CancelInvoke();
        instance.extraCountDownChance = true;
        resetProperties();
        instance.carController.resetCar();
        instance.inGameController.displayUI();
        instance.levelController.resetLevel();
        instance.cameraController.resetCamera();
        instance.extraTimeController.resetExtraTimes();
        instance.trafficController.resetTraffic();
        // Time attack gets a full clock restarted from now.
        if (ApplicationController.gameType == GameType.TIME_ATTACK)
        {
            timeAttackLeftTime = timeAttackDuration;
            timeAttackStartTime = Time.time;
        }
        if (gameRestarted != null)
        {
            gameRestarted();
        }

        InGameController.instance.startTimer();

        // Time scale goes back to 1 last, after every controller has been reset, since restarts
        // come from frozen pause or popup states.
        Time.timeScale = 1;

        RiseSdk.Instance.ShowBanner(3);
    }

    public void playCrashParticleAtPos(Vector3 position)
    {
        // The particle is moved to the crash point, then parented to the car keeping its world
        // position so it follows the car; Stop before Play restarts it even if it is still
        // playing.
        crashParticleGO.transform.position = position;
        crashParticle.transform.SetParent(carController.transform, true);
        crashParticle.Stop(true);
        crashParticle.Play(true);
    }
    public static void playerMadeNearPass(int laneIndex)
    {
        // Awards 100 times the current multiplier, then raises the multiplier: a first pass gives
        // 100 and sets it to 2, a second pass within 4 s gives 200 and sets it to 3. The time
        // stamp keeps Update from resetting the streak.
        lastNearPassTime = Time.time;
        InGameController.instance.playNearMissAnimation(laneIndex, (int)(nearPassScore * scoreMultiplier));
        score += nearPassScore * scoreMultiplier;
        scoreMultiplier++;
        maxScoreMultiplier = Mathf.Max(maxScoreMultiplier, scoreMultiplier);
        finalNearPassCount++;
    }
    /// <summary>
    /// Same scoring as the lane-index overload; only the animation call is given a direction
    /// instead of a lane.
    /// </summary>
    public static void playerMadeNearPass(float direction)
    {
        lastNearPassTime = Time.time;
        InGameController.instance.playNearMissAnimation(direction, (int)(nearPassScore * scoreMultiplier));
        score += nearPassScore * scoreMultiplier;
        scoreMultiplier++;
        maxScoreMultiplier = Mathf.Max(maxScoreMultiplier, scoreMultiplier);
        finalNearPassCount++;
    }
    private void prepareFinalValues()
    {
        // Distance is the car's forward z divided by 3600 and by the car's speed factor: z = 7200
        // with a speed factor of 1 gives 2.0.
        finalDistance = (carController.transform.position.z / 3600f / carController.speedFactor);
        finalScore = score;
    }
    public static void resetProperties()
    {

        // Returns the per-run statics to their start values; playAgain and homeButtonClicked both
        // call it because statics persist between runs and scene loads.
        gameStatus = GameStatus.STARTING;
        InputController.isGasPressed = false;
        InputController.isBrakePressed = false;
        carStatus = CarStatus.NORMAL;
        score = 0;
        finalNearPassCount = 0;
        finalHighspeedDuration = 0;
        currentOppositeLaneDuration = 0;
        finalWrongLaneDuration = 0;
        slowmotionTimeLeft =  1.5f;
        slowmotionTotalTime = 1.5f;
        isSlowMotionActive = false;
        scoreMultiplier = 1;
        maxScoreMultiplier = 1;
        lastNearPassTime = 0;
        InGameController.stopTimeAttackTimerAnimation();
    }
    private void restartButtonClicked()
    {
        // When paused, free ride reopens the settings panel (freeModeSettingsCompleted then
        // restarts), and other modes ask for confirmation first; from the game-over screen the
        // restart is immediate.
        if (gameStatus == GameStatus.PAUSED)
        {
            if (ApplicationController.gameType == GameType.FREE_RIDE)
            {
                PauseController.instance.hide();
                FreeModeSettingsController.display();
            }
            else
            {
                PopupController.display(ScriptLocalization.pleaseconfirm, ScriptLocalization.areyousuretorestart);
                PopupController.addButton(ScriptLocalization.cancel, null, PopupButtonColor.GRAY);
                RiseSdk.Instance.CloseBanner();
                PopupController.addButton(ScriptLocalization.yes, delegate
                {
                    PauseController.instance.hide();
                    gameStatus = GameStatus.STARTING;
                    GameController.playAgain();

                    RiseSdk.Instance.ShowBanner(3);
                }, PopupButtonColor.YELLOW);
            }
        }
        else
        {
            gameOverController.hideGameOverScreen();
            gameStatus = GameStatus.STARTING;
            playAgain();
        }
    }
    public void resumeButtonClicked()
    {
        InGameController.instance.startTimer();
        PauseController.instance.hide();
    }
    /// <summary>
    /// Handler for InGameController.screenTimerEnded. It restores the time scale (0.25 if slow
    /// motion is still on), fires gameResumed when coming back from pause, and on the first start
    /// of a time-attack run resets the clock and fires gameStarted. Both paths end in INGAME.
    /// </summary>
    public void screenTimerEnded()
    {
        Time.timeScale = isSlowMotionActive ? 0.25f : 1;
        if (gameStatus == GameStatus.PAUSED)
        {
            if (gameResumed != null)
            {
                gameResumed();
            }
        }
        else
        {
            if (ApplicationController.gameType == GameType.TIME_ATTACK && gameStatus == GameStatus.STARTING)
            {
                timeAttackStartTime = Time.time;
                timeAttackLeftTime = timeAttackDuration;
                if (gameStarted != null)
                {
                    gameStarted();
                }
            }
        }
        gameStatus = GameStatus.INGAME;
    }
    private void settingsButtonClicked()
    {
        SettingsController.display();
    }
    private void slowmotionPressed()
    {
        // Toggles slow motion: on, time runs at a quarter speed and strafing gets 5 times the
        // upgraded handling so steering keeps pace; off, both go back to normal.
        isSlowMotionActive = !isSlowMotionActive;
        if (isSlowMotionActive)
        {
            Time.timeScale = 0.25f;
            carController.currentStrafeSpeed = carController.cachedCarData.upgradedHandling * 5;
            soundController.slowDownAudio();
        }
        else
        {
            Time.timeScale = 1;
            carController.currentStrafeSpeed = carController.cachedCarData.upgradedHandling;
            soundController.endSlowDownAudio();
        }

    }
    public void slowMotionTutorialEnded()
    {
        InGameController.instance.startTimer();
    }
    public void tutorialEnded()
    {
        Time.timeScale = 1;
        trafficController.enabled = true;
        InGameController.instance.startTimer();
    }

    /// <summary>
    /// Revival countdown state: CountDownTime is total elapsed seconds, CountDownTimeNow is time
    /// since the last label update.
    /// </summary>
    public float CountDownTime;
    public float CountDownTimeNow;
    public bool StartCountDown;
    public GameObject overDoubleBtn;
    public GameObject revivalGo;
    public Text countDown_text;
    void Update()
    {
        if (StartCountDown)
        {
            // Unscaled time is used because SetCountDownTime freezes Time.timeScale at 0 during
            // the countdown. The label shows 10 minus whole seconds elapsed, e.g. 10 − 3 = 7 after
            // 3.4 s, and after 10 s the run ends.
            CountDownTime += Time.unscaledDeltaTime;
            CountDownTimeNow += Time.unscaledDeltaTime;
            if (CountDownTimeNow >= 1)
            {
                CountDownTimeNow = 0;
                countDown_text.text = (10 - (int)CountDownTime).ToString();
            }
            if (CountDownTime >= 10)
            {
                CountDownTime = 0;
                StartCountDown = false;
                GameOverShow();
            }
        }
        // The time-attack clock ticks only while the run is live, not before it starts or after it
        // ends.
        if (ApplicationController.gameType == GameType.TIME_ATTACK && GameController.gameStatus != GameStatus.GAMEOVER && GameController.gameStatus != GameStatus.STARTING)
        {
            // Running out of time is handled like a crash: the engine fades, the run length and
            // final values are recorded, and the game-over screen is shown.
            if (timeAttackLeftTime <= 0)
            {

                soundController.fadeOutCarEngineVolume();
                timeAttackTotalDuration = Time.time - timeAttackStartTime;
                prepareFinalValues();
                GameController.carStatus = CarStatus.CRASHED;
                displayGameOver();
            }
            else
            {
                if (isInExtraTime)
                {
                    // On extra-time roads the clock gains time in proportion to speed: at a
                    // currentSpeed of 100 it gains 4 seconds per second.
                    timeAttackLeftTime += Time.deltaTime * CarController.instance.currentSpeed / 25f;
                }
                else
                {
                    timeAttackLeftTime -= Time.deltaTime;
                }
                // The warning animation runs only while under 11 seconds; checking the enumerator
                // keeps it from being started or stopped twice.
                if (timeAttackLeftTime < 11f && InGameController.timeAttackTimerAnimationEnumerator == null)
                {
                    InGameController.startTimeAttackTimerAnimation();
                }
                else if (timeAttackLeftTime > 11f && InGameController.timeAttackTimerAnimationEnumerator != null)
                {
                    InGameController.stopTimeAttackTimerAnimation();
                }
            }
        }
        // The near-pass streak breaks once 4 seconds pass without a new near pass.
        if (scoreMultiplier > 1 && nearPassMaximumDuration + lastNearPassTime < Time.time)
        {
            scoreMultiplier = 1;
        }
        if (isSlowMotionActive)
        {
            // Slow motion turns itself off through slowmotionPressed when its budget runs out.
            slowmotionTimeLeft -= Time.deltaTime;
            if (slowmotionTimeLeft <= 0)
            {
                slowmotionPressed();
            }
        }
        else
        {
            if (slowmotionTimeLeft < slowmotionTotalTime)
            {
                // Refills at 0.05 seconds per second of game time, so an empty 1.5-second budget
                // takes 30 seconds to refill.
                slowmotionTimeLeft += Mathf.Min(slowmotionTotalTime, Time.deltaTime * 0.05f);
            }
        }
        // Each tutorial fires once per flagged run, the first time speed passes 100 (high speed)
        // or 120 (slow motion), freezing time until its end handler starts the timer.
        if (willDisplayTutorialForHighSpeed)
        {
            if (CarController.instance.currentSpeed > 100)
            {
                willDisplayTutorialForHighSpeed = false;
                Time.timeScale = 0;
                TutorialController.displayHighSpeed();
            }
        }

        if (willDisplayTutorialForSlowMotion)
        {
            if (CarController.instance.currentSpeed > 120)
            {
                willDisplayTutorialForSlowMotion = false;
                Time.timeScale = 0;
                TutorialController.displaySlowMotion();
            }
        }
        // Stat totals count only during live play outside free ride: time at speed 100 or more
        // adds to both the current streak and the run total, and the streak resets below 100.
        if (ApplicationController.gameType != GameType.FREE_RIDE && gameStatus == GameStatus.INGAME)
        {
            if (carController.currentSpeed >= 100)
            {
                currentHighSpeedDuration += Time.deltaTime;
                finalHighspeedDuration += Time.deltaTime;
            }
            else
            {
                currentHighSpeedDuration = 0;
            }
            // In a two-way run the lanes left of x = 0 are the oncoming ones; a crashed car adds no time.
            currentOppositeLaneDuration = (ApplicationController.laneType == LaneType.TWO_WAY && carStatus == CarStatus.NORMAL && carController.transform.position.x < 0) ? currentOppositeLaneDuration + Time.deltaTime : 0;
            // Every frame spent in the oncoming lanes also adds to the run's total wrong-lane
            // time.
            if (currentOppositeLaneDuration > 0) finalWrongLaneDuration += Time.deltaTime;
        }
    }
    public delegate void extraTimeEndedHandler();
    public delegate void extraTimeStartedHandler();
    public delegate void gamePausedHandler();
    public delegate void gameRestartedHandler();
    public delegate void gameResumedHandler();
    public delegate void gameStartedHandler();

    /// <summary>
    /// Slow motion is switched off first so the crash handling runs at normal speed. An extra life
    /// (or any crash in free ride) uses up the life and realigns the car after 1 second; otherwise
    /// the first crash of a run opens the revival countdown and later ones go straight to game
    /// over.
    /// </summary>
    public void playerMadeCrash()
    {
        if (isSlowMotionActive)
        {
            slowmotionPressed();
        }
        carStatus = CarStatus.CRASHED;
        crashCount++;
        if (carController.hasExtraLife || ApplicationController.gameType == GameType.FREE_RIDE)
        {
            carController.hasExtraLife = false;
            carController.Invoke("realignCar", 1);
        }
        else
        {
            if (extraCountDownChance)
            {

                CountDownTimeNowInGame();
            }
            else
            {
                GameOverShow();
            }
        }
    }


    /// <summary>
    /// Spends the run's single revival chance and opens the countdown after a 1-second delay.
    /// </summary>
    private void CountDownTimeNowInGame()
    {
        extraCountDownChance = false;

        Invoke("SetCountDownTime", 1);
    }

    private void SetCountDownTime()
    {
        // Does nothing if the run already ended while the delay was pending.
        if (gameStatus == GameStatus.GAMEOVER) return;
        revivalGo.SetActive(true);
        StartCountDown = true;
        Time.timeScale = 0;
    }

    /// <summary>
    /// True until the run's revival countdown has been used; reset by playAgain and GameOverShow.
    /// </summary>
    public bool extraCountDownChance = true;
    /// <summary>
    /// Resumes the run after a revival: clears the countdown UI, restores normal time and puts the
    /// car back on the road.
    /// </summary>
    private void ContinueRun()
    {
        StartCountDown = false;
        countDown_text.text = "10";
        CountDownTime = 0;
        revivalGo.SetActive(false);
        Time.timeScale = 1;
        carController.realignCar();
    }


    /// <summary>
    /// Clears the countdown state, restores time so the delayed Invoke can fire, stops the car,
    /// records final values and shows the game-over screen after 0.5 s.
    /// </summary>
    private void GameOverShow()
    {
        extraCountDownChance = true;
        revivalGo.SetActive(false);
        countDown_text.text = "10";
        CountDownTime = 0;
        StartCountDown = false;
        Time.timeScale = 1;
        carController.stopCar();
        prepareFinalValues();
        Invoke("displayGameOver", 0.5f);
    }
    /// <summary>
    /// Called back once the revive video has been watched, to continue the run.
    /// </summary>
    public void ClickVideoRivieCallBack()
    {
        ContinueRun();
    }
    /// <summary>
    /// If the video starts, the countdown stops and the panel hides until ClickVideoRivieCallBack
    /// continues the run. Either way the elapsed countdown is raised to at least 2 seconds.
    /// </summary>
    public void ClickVideoToRive()
    {
        if (ApplicationController.instance.WatchVideo(VideoTypeReward.Revive))
        {

            StartCountDown = false;
            countDown_text.text = "10";
            CountDownTime = 0;
            revivalGo.SetActive(false);

        }
        if (CountDownTime <= 2)
        {
            CountDownTime = 2;
        }

    }
    /// <summary>
    /// Declining the revive ends the run.
    /// </summary>
    public void CancelVideoToRive()
    {
        GameOverShow();
        revivalGo.SetActive(false);
    }

    public void OverDoubleCoin()
    {
        ApplicationController.instance.WatchVideo(VideoTypeReward.DoubleGameOver);
    }

};
