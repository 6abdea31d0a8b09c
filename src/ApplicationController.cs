/*
 * Keeps one persistent controller that holds the car list, runs one-time startup settings, handles
 * sign-in results and brokers rewarded video ads. Awake keeps the first copy alive across scene
 * loads and destroys later copies, and Start runs init only once per process through the static
 * didInitExecute flag. WatchVideo attaches a reward handler that matches the video type to
 * rewardCallbacks and subscribes to the ad SDK event. OnRewardAdEvent then runs those handlers or
 * discards them. When no ad is ready, a networking indicator is shown, and Update hides it after
 * two unscaled seconds. Static fields hold the selected car, level, game type and lane type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationController : MonoBehaviour {

    /// <summary>
    /// The order of this list sets each car's index in init, and getCarWithModel searches it.
    /// </summary>
    public List<CarData> cars;

    public GameObject menuSoundControllerPrefab;
    public GameObject analyticsPrefab;

    public List<UnityEngine.iOS.DeviceGeneration> lowEndiPhones;

    /// <summary>
    /// Static, so it outlives a destroyed duplicate controller and keeps init from running a second
    /// time.
    /// </summary>
    public static bool didInitExecute;
    /// <summary>
    /// Set by the first copy to reach Awake; static helpers such as getCarWithModel need it to be
    /// set.
    /// </summary>
    public static ApplicationController instance;
    /// <summary>
    /// Compared with Time.time in authenticationFailed to decide whether a failure follows a recent
    /// sign-in attempt.
    /// </summary>
    public static float lastAuthenticationAttempt;

    public static event pricesChangedDelegate pricesChanged;

    public delegate void pricesChangedDelegate();

    /// <summary>
    /// Raised after a successful sign-in and after sign-out; callers check it for null because it
    /// may have no subscribers.
    /// </summary>
    public static event googleProfileChangedDelegate googleProfileChanged;

    public delegate void googleProfileChangedDelegate();


    private static bool InitTaltetixSDK = false;
    /// <summary>
    /// Hides the loader and marks sign-in as rejected. The error popup shows only if the app has
    /// run more than 10 real seconds and the last attempt was under 8 game seconds ago. For
    /// example, an attempt at 20 s that fails at 25 s shows the popup, but a failure at 30 s does
    /// not.
    /// </summary>
    void authenticationFailed(string error) {
        LoadingController.hide();
        DataController.instance.rejectedSignIn = true;
        //Display the error message
        if (Time.realtimeSinceStartup > 10f && Time.time - lastAuthenticationAttempt < 8f) {
            PopupController.display(ScriptLocalization.error, ScriptLocalization.googleplaysigninerror);          
            PopupController.addButton("OK", null, PopupButtonColor.YELLOW);
        }
    }
        
    void authenticationSucceeded(string userId) {
        LoadingController.hide();
        DataController.instance.rejectedSignIn = false;
        // The flag is set before the coins are added, so the sign-in coin offer is paid only once,
        // however many times sign-in succeeds.
        if (!DataController.instance.offerGooglePlusCompleted) {
            DataController.instance.offerGooglePlusCompleted = true;
            DataController.instance.addCoins(OnlineSettings.instance.settings.offerGooglePlusCoins);
        }
        
        if (googleProfileChanged != null) googleProfileChanged();
    }

    void Awake() {
        // A copy that loads after the first is destroyed, so scene reloads never produce a second
        // live controller.
        if (instance != null) {
            DestroyObject(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
            instance = this;
            Instantiate(menuSoundControllerPrefab);
        }

        RiseSdk.Instance.Init();
        RiseSdk.Instance.enableBackHomeAd(true, "custom", 30*1000);
    }

   

    void billingSupported() {

    }

    /// <summary>
    /// Linear search on an exact model string that returns the first match, or null if no car
    /// matches.
    /// </summary>
    public static CarData getCarWithModel(string model) {
		foreach (CarData carData in ApplicationController.instance.cars) {
			if (carData.model == model) {
				return carData;
			}
		}
		return null;
    
    }

    void init() {

        QualitySettings.SetQualityLevel(DataController.instance.qualityLevel);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        DataController.instance.launchCount++;
        // Any quality level above 0 asks for 60 fps, and level 0 sets targetFrameRate to 0.
        if (DataController.instance.qualityLevel > 0) {
            Application.targetFrameRate = 60;
        } else {
            Application.targetFrameRate = 0;
        }

        for (int i = 0; i < cars.Count; i++) {
            CarData data = cars[i];
           
            // Indices always equal list and array positions, so reordering cars or their tire,
            // color or decal arrays changes the stored indices on the next launch.
            data.index = i;
            //assign each car's tires, colors and decals their index
            for (int j = 0; j < data.availableTires.Length; j++) {
                data.availableTires[j].index = j;
               
            }

            for (int j = 0; j < data.availableColors.Length; j++) {
                data.availableColors[j].index = j;
            
            }

            for (int j = 0; j < data.availableDecals.Length; j++) {
                data.availableDecals[j].index = j;
          
            }
        }

    }

    /// <summary>
    /// Determines whether this is a good candidate for enabling low-end optimizations.
    /// </summary>
    /// <returns><c>true</c> if is low end device; otherwise, <c>false</c>.</returns>
    public static bool isLowEndDevice() {
        return false;

    }

    void OnApplicationPause(bool isClosed) {

    }

    void OnDisable() {
        // Paired with OnEnable so a disabled controller leaves no handlers on the static
        // OnlineSettings events.
        OnlineSettings.settingsReady -= settingsReady;
        OnlineSettings.settingsChanged -= settingsChanged;
    }

    void OnEnable() {
        OnlineSettings.settingsReady += settingsReady;
        OnlineSettings.settingsChanged += settingsChanged;
    }

 
    void openedFromNotification(string extraData) {
    }

    public void pushNotificationReceived(string jsonData) {
    }

    void registerForPushNotifications() {
    }

    void settingsChanged() {
    }

    void settingsReady() {
    }

    void setupLocalNotifications() {
    }

   

    public void userSignedOut() {
        DataController.instance.rejectedSignIn = true;
        if (googleProfileChanged != null) googleProfileChanged();
    }

    /// <summary>
    /// Static selection state with defaults that apply until another screen assigns new values.
    /// </summary>
    public static string selectedCar = "__car_AudiA6m";
    public static string selectedLevel = "desert";    //关卡文件名
    public static string selectedLevelName = "desert";  //选择的关卡名字
    public static string selectedLevelDefaultName = "cityday"; //测试时的关卡名字
    public static bool IsABLevel = true;//是否是AB形式关卡
    public const string SD_card_ABPath = "/storage/emulated/0/.android/.xxracefever/";
    public static GameType gameType;
    public static string SelectNativeAD_Tag = "loading";
    
    public static LaneType laneType;
    public AssetBundle Sceneab;

    public static int curentcarindex;

    /// <summary>
    /// A multicast delegate filled by WatchVideo. Each handler removes itself when it runs, so a
    /// reward is granted once per finished ad.
    /// </summary>
    private Action rewardCallbacks;

    /// <summary>
    /// The timer uses unscaled time, so it still advances while timeScale is 0.
    /// </summary>
    void Update()
    {
        if(StartNet)
        {
            NetWorkingTime += Time.unscaledDeltaTime;
            if(NetWorkingTime >= 2f)
            {
                StartNet = false;
                NetWorkingTime = 0;
                // When there is no garage, the settings controller instance must exist, because
                // its indicator is hidden without a null check.
                if(GarageController.instance != null)
                {
                    GarageController.instance.NetWorking.SetActive(false);
                }
                else
                {
                    SettingsController.instance.NetWorking.SetActive(false);
                }
                // Restarts the revive countdown only if the revival panel is still open after the
                // indicator hides.
                if(curVideoType == VideoTypeReward.Revive && GameController.instance != null && GameController.instance.revivalGo.activeSelf)
                {
                    GameController.instance.StartCountDown = true;
                }
            }
        }
    }
    private float NetWorkingTime = 0;

    private bool StartNet = false;

    public VideoTypeReward curVideoType;
    /// <summary>
    /// Returns false without showing an ad when none is loaded, and returns true once an ad has
    /// been requested.
    /// </summary>
    public bool  WatchVideo(VideoTypeReward videoType)
    {
        curVideoType = videoType;
        if (!RiseSdk.Instance.HasRewardAd())
        {
            if (GarageController.instance != null)
            {
                GarageController.instance.NetWorking.SetActive(true);
            }
            else
            {
                SettingsController.instance.NetWorking.SetActive(true);
            }
            StartNet = true;
            // Pauses the revive countdown while the indicator is visible; Update restarts it after
            // two seconds.
            if (curVideoType == VideoTypeReward.Revive && GameController.instance != null)
            {
                if (GameController.instance.StartCountDown)
                {
                    GameController.instance.StartCountDown = false;
                }
            }
            return false;
        }
        // A video type with no branch here adds no handler, so finishing that ad grants nothing.
        if (videoType == VideoTypeReward.FreeCoin)
        {
            rewardCallbacks += GetFreeCoinSuccess;
        }
        else if (videoType == VideoTypeReward.GetCarItem)
        {
            rewardCallbacks += GetFreeCarItem;
        }
        else if (videoType == VideoTypeReward.Revive)
        {
            rewardCallbacks += GetVideoRivie;
        }
        else if (videoType == VideoTypeReward.DoubleGameOver)
        {
            rewardCallbacks += GetOverDoubleCoin;
        }else if(videoType == VideoTypeReward.DoubleBonus)
        {
            rewardCallbacks += GetDailyBonusDouble;
        }else if(videoType == VideoTypeReward.GetLevelByVIDEO)
        {
            rewardCallbacks += GetLevelByVideo;
        }
        // Each call adds one subscription, and OnRewardAdEvent removes one on finish, close or
        // load failure.
        RiseSdkListener.OnAdEvent += OnRewardAdEvent;
        RiseSdk.Instance.ShowRewardAd((int)videoType);
        return true;
        
    }

    /// <summary>
    /// REWARD_FINISH runs the pending handlers. REWARD_CLOSE or REWARD_LOADFAILED discards them,
    /// and for a revive it resets the countdown to 10 and cancels the revive.
    /// </summary>
    public void OnRewardAdEvent(RiseSdk.AdEventType result, int videoType, string tag, int AD_Type)
    {
        if (result == RiseSdk.AdEventType.REWARD_FINISH)
        {
            if (rewardCallbacks != null)
                rewardCallbacks();

            RiseSdkListener.OnAdEvent -= OnRewardAdEvent;
            Debug.LogError("success: free coin: " + 350);
        }
        if (result == RiseSdk.AdEventType.REWARD_CLOSE || result == RiseSdk.AdEventType.REWARD_LOADFAILED)
        {
            RiseSdk.Instance.Toast("Fails" + curVideoType);
            Debug.LogError("fails");
            RiseSdkListener.OnAdEvent -= OnRewardAdEvent;
            // Clearing the delegate drops the handlers of an ad that was not finished, so they
            // cannot fire on a later ad.
            rewardCallbacks = null;
            if (curVideoType == VideoTypeReward.Revive && GameController.instance != null)
            {
                GameController.instance.CountDownTime = 10;
                GameController.instance.CancelVideoToRive();
            }
        }
    }

    void GetFreeCoinSuccess()
    {
        rewardCallbacks -= GetFreeCoinSuccess;
        // The free-coin video adds 500 coins.
        DataController.instance.addCoins(500);
    }

    void GetFreeCarItem()
    {
        rewardCallbacks -= GetFreeCarItem;
        GarageController.instance.buttonBuyClicked_purByVideo();
    }

    void GetDailyBonusDouble()
    {
        rewardCallbacks -= GetDailyBonusDouble;
        DailyBonusController.instance.succeed(true);
    }

    void GetVideoRivie()
    {
        rewardCallbacks -= GetVideoRivie;
        GameController.instance.ClickVideoRivieCallBack();
        
    }

    void GetOverDoubleCoin()
    {
        rewardCallbacks -= GetOverDoubleCoin;
        GameOverController.instance.DoubleCoin();
    }

    void GetLevelByVideo()
    {
        rewardCallbacks -= GetLevelByVideo;
        UnLockLevelByVideo();
    }

    /// <summary>
    /// Chooses the ad layout whose aspect ratio is closest to the screen's. For example, 1920x1080
    /// gives 1.778, which matches Config16_9 at 810x110, and 2340x1080 gives 2.167, nearest 2.1,
    /// which gives 760x110. The three arrays must stay the same length and in matching order.
    /// </summary>
    public void ShowNativeLevel()  //获得Loading的native ad
    {
        ScreenRatio[] configRatio = { ScreenRatio.Config2_1, ScreenRatio.Config16_9, ScreenRatio.Config8_5, ScreenRatio.Config3_2, ScreenRatio.Config4_3 };
        float[] allRatio = { 2.1f, 1.77777778f, 1.6f, 1.5f, 4.0f / 3 };
        Vector2[] configSize = {
                new Vector2(760, 110), new Vector2(810, 110), new Vector2(790, 145), new Vector2(800, 190), new Vector2(800, 240)};
        float ratio = 1.0f * Screen.width / Screen.height;
        int configNum = 0;
        float min = 999;
        for (int i = 0, imax = allRatio.Length; i < imax; i++)
        {
            // The strict comparison keeps the earlier entry on a tie, and min starts at 999 so the
            // first entry is always taken first.
            if (min > Mathf.Abs(ratio - allRatio[i]))
            {
                configNum = i;
                min = Mathf.Abs(ratio - allRatio[i]);
            }
        }
        RiseSdk.Instance.ShowNativeAd(SelectNativeAD_Tag, (int)configSize[configNum].x, 
        (int)configSize[configNum].y, configRatio[configNum].ToString());
    }

    public void UnLockLevel()
    {
        // Costs 10000 coins to unlock level "2". With fewer coins, only a toast is shown and
        // nothing is deducted.
        if (DataController.instance.coins >= 10000)
        {
            DataController.instance.removeCoins(10000);  //购买

            DataController.instance.unlockLevel("2");
            MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
            // Calls OnEnable on the l2 panel so it shows the new unlock state while the menu is
            // open.
            if (MenuController.instance != null)
                MenuController.instance.l2.OnEnable();
        }
        else
        {
            RiseSdk.Instance.Toast("No Enough Money To Unlock Level");
        }
    }

    public void watchVideoUnLockLevel()
    {
        WatchVideo(VideoTypeReward.GetLevelByVIDEO);
    }

    /// <summary>
    /// Runs only as a reward handler after a finished video, and unlocks level "1".
    /// </summary>
    void UnLockLevelByVideo()
    {
        
        DataController.instance.unlockLevel("1");

        MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
        if (MenuController.instance != null)
            MenuController.instance.l1.OnEnable();
    }

    void Start() {
       
        // Runs on every Start, so level "0" is always unlocked.
        DataController.instance.unlockLevel("0");
        if (!didInitExecute) {
            didInitExecute = true;
            init();
        }
    }
}
