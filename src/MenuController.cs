/*
 * Drives the main menu: it switches between the play-now screen, the garage, and the level and
 * mode screens, with the static menuState recording which one is showing. Startup offers go into a
 * queue of actions. Start queues the daily bonus and the rating prompt, then runs the first one.
 * Later actions run only when something calls executeNextStartupAction, as the rating prompt's
 * buttons do. Update closes the topmost open overlay when Escape is pressed, and otherwise steps
 * back according to menuState. Play Now and garage Back share one coroutine slot, so neither can
 * start while a transition is running.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using GameLists;

public class MenuController : MonoBehaviour {
    public GarageCameraController garageCameraController;
    // Main
    public GameObject containerGO;
    public Camera menuCamera;
    public GameObject freerewardGo;   // 免费奖励
    public GameObject freeticketGo;   // 免费门票奖
    public GameObject LoginContainer;
    public GameObject GameCenter;
    public GameObject logoGO;
    public CanvasGroup logoGroup;
    public RectTransform logoRect;
    public GameObject playnowGO;
    public ParticleSystem ticketParticles;
    public GarageController garageController;
    public Image dailyBonusIcon;
    public Image starterPackIcon;
    public Image questsIcon;
    public Image freeCarIcon;
    private TaskAfterSignIn taskAfterSignIn = TaskAfterSignIn.NONE;
    /// <summary>
    /// Cache for the instance property, filled lazily on first access.
    /// </summary>
    private static MenuController _instance;
    /// <summary>
    /// Static, so it is shared by every MenuController; displayActiveScreen, hideActiveScreen and
    /// the Escape handler all branch on it.
    /// </summary>
    public static MenuState menuState;
    /// <summary>
    /// Static, so once set it stays set for the rest of the app run, even if the menu scene
    /// reloads.
    /// </summary>
    private static bool didAskForReview = false;
    public delegate void StartupActions();
    /// <summary>
    /// Consumed front-first by executeNextStartupActionIEnumerator, one entry per call.
    /// </summary>
    private List<StartupActions> startupActions = new List<StartupActions>(); //To add functions that needs to be executed at startup
    /// <summary>
    /// Both buttons advance the startup queue. Only Yes sets offerRateCompleted, which from then on
    /// stops checkIfReviewShouldBeAsked and displayRateIcon from offering again.
    /// </summary>
    private void askForReview() {
        didAskForReview = true;

        PopupController.display("ScriptLocalization.askforreviewtitle", "ScriptLocalization.askforreview");
        PopupController.addButton("ScriptLocalization.no", delegate {
            executeNextStartupAction();
        }, PopupButtonColor.GRAY);
        PopupController.addButton("ScriptLocalization.yes", delegate {
            DataController.instance.offerRateCompleted = true;
            executeNextStartupAction();
            Application.OpenURL(OnlineSettings.instance.settings.offerRateURL);
        }, PopupButtonColor.YELLOW);
    }
    public void GameCenterClick() {
    }
    public void ShareButtonClick() {
    }
    // 播放动画
    public void PlayAnimation(bool isOn) {
        if (isOn) {
            // GetComponent returns null if the object has no Animation component, and the call
            // then throws.
            freerewardGo.GetComponent<Animation>().Play();
        } else {
            freerewardGo.GetComponent<Animation>().Stop();
        }
    }
    #region google play
    /// <summary>
    ///    Authentication Handler 
    /// </summary>
    /// <param name="userId">User identifier.</param>
    void authenticationSucceeded(string userId) {
        switch (taskAfterSignIn) {
            case TaskAfterSignIn.DISPLAYQUEST:
                break;
            case TaskAfterSignIn.DISPLAYLEADERBOARDS:
                break;
            case TaskAfterSignIn.DISPLAYACHIEVEMENTS:
                break;
        }
        taskAfterSignIn = TaskAfterSignIn.NONE;
    }
    #endregion
    #region UI Button Callbacks
    public void buttonAchievementsClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
    }
    public void buttonBonusGameClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Hides whichever screen menuState names but leaves menuState unchanged.
        hideActiveScreen();
        MiniGameController.instance.display();
    }
    void buttonQuitClicked() {
        PopupController.display("ScriptLocalization.pleaseconfirm", "ScriptLocalization.areyousuretoquit");
        PopupController.addButton("ScriptLocalization.ok", null, PopupButtonColor.YELLOW);
    }
    public void buttonDailyBonusClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        DailyBonusController.display();
    }
    public void buttonFreeCarClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        PassCodeController.display();
    }
    public void buttonGarageBackClicked() {
        // Ignored while the garage keyboard is up or a transition coroutine is running, so
        // repeated taps or Escape presses cannot start overlapping transitions.
        if (GarageController.keyboard == null && playNowAnimationEnumerator == null) {
            garageController.buttonCancelClicked();
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            menuState = MenuState.PLAYNOWSCREEN;
            garageController.hide();
            showMainMenuUI();
            playnowGO.SetActive(true);
            displayStarterPackIcon();
            // At quality level 0 no coroutine starts, so playNowAnimationEnumerator stays null and
            // the next transition is not blocked.
            if (DataController.instance.qualityLevel > 0) {
                playNowAnimationEnumerator = garageBackAnimation();
                StartCoroutine(playNowAnimationEnumerator);
            }
        }
    }
    public void buttonHighScoresClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
    }
    public void buttonLikeUsClicked() {
        Application.OpenURL(OnlineSettings.instance.settings.facebookPageURL);
    }
    public void ButtonLoginGuest() {
        // 1 marks a guest login; LoginSuccess hides the login container only for this value.
        loginType = 1;
    }
    public void ButtonLoginFacebook() {
        loginType = 2;
    }
    /// <summary>
    /// 0 means neither login button has been pressed yet; 2 is the Facebook button.
    /// </summary>
    private int loginType = 0;
    public void buttonPlaynowClicked() {
        // The ad call runs on every click, even when the guard below then ignores the click.
        RiseSdk.Instance.ShowAd("custom");
        if (playNowAnimationEnumerator == null) {
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            showGarageUI();
            if (DataController.instance.qualityLevel > 0) {
                playNowAnimationEnumerator = playNowAnimation();
                StartCoroutine(playNowAnimationEnumerator);
            }
            playnowGO.SetActive(false);
        }
    }
    public void buttonPlusOneClicked() {
        // The coins come from hideLoadingController after a fixed three seconds, not from any
        // reply of the Java call.
        LoadingController.display();
        StartCoroutine(hideLoadingController());
        AndroidJavaClass bridge = new AndroidJavaClass("mobi.garnodor.plusone.PlusHelper");
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        // The Java call is wrapped in a runnable and posted through runOnUiThread, so it runs on
        // Android's UI thread instead of Unity's thread.
        object[] args = { new AndroidJavaRunnable(() => {
            bridge.CallStatic("plusOne", new object[]{ "https://market.android.com/details?id=mobi.garnodor.racingfever" });
        })
        };
        UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", args);
    }
    public void buttonQuestsClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        DataController.instance.featureUsageQuests = Utilities.currentTimestamp;
    }
    public void buttonRateUsClicked() {
        StoreController.instance.buttonOfferRateClicked();
    }
    public void buttonSettingsClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        SettingsController.display();
    }
    public void buttonStarterPackClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        StarterPackController.display();
    }
    #endregion
    void checkHighlights() {

        if (DataController.instance.tickets <= 0 || DataController.instance.featureUsageDailyBonus >= Utilities.currentTimestamp - 1209600) {
            if (DataController.instance.featureUsageQuests >= Utilities.currentTimestamp - 864000) {
                if (DataController.instance.codes < 3 && DataController.instance.featureUsagePasscode < Utilities.currentTimestamp - 2592000) {
                }
            }
        }
    }
    /// <summary>
    /// Checks if Daily Bonus should be displayed.
    /// </summary>
    /// <returns><c>true</c>, if daily bonus should be displayed, <c>false</c> otherwise.</returns>
    public bool checkIfDailyBonusShouldBeDisplayed() {

        // Only queues the display; nothing runs until executeNextStartupAction is called.
        if (DailyBonusController.canClaimBonus) {

            startupActions.Add(DailyBonusController.display);
            return true;
        } else {
            return false;
        }

    }
    /// <summary>
    /// Checks if Review should be asked.
    /// </summary>
    /// <returns><c>true</c>, if review should be asked, <c>false</c> otherwise.</returns>
    public bool checkIfReviewShouldBeAsked() {
        int launchCount = DataController.instance.launchCount;
        // Launch counts that trigger the prompt. For example, launchCount 7 gives IndexOf 1 and
        // the prompt is queued, while 8 gives -1 and nothing is queued.
        List<int> reviewLaunchCounts = new List<int>() { 3, 7, 10, 15, 20, 30, 40, 50 };

        if (!didAskForReview && reviewLaunchCounts.IndexOf(launchCount) >= 0 && !DataController.instance.offerRateCompleted) {
            startupActions.Add(askForReview);
            return true;
        }
        return false;
    }
    public void displayActiveScreen() {
        // Mirrors hideActiveScreen; a state with no case here shows nothing.
        switch (menuState) {
            case MenuState.PLAYNOWSCREEN:
                containerGO.SetActive(true);
                playnowGO.SetActive(true);
                break;
            case MenuState.CARSELECT:
                garageController.display();
                break;
            case MenuState.LEVELSELECT:
                LevelMenuController.instance.display();
                break;
            case MenuState.MODESELECT:
                ModeSelectController.instance.display();
                break;
        }
    }
    void displayFreeTicketBadge() {
    }
    public bool displayPlusOneIcon() {
        // Returns true only when the remote settings award more than zero coins and the offer is
        // not yet completed. For example, offerPlusOneCoins 0 gives false.
        if (OnlineSettings.instance.settings.offerPlusOneCoins <= 0 || DataController.instance.offerPlusOneCompleted) {

            return false;
        } else {
            return true;
        }
    }
    public bool displayRateIcon() {
        if (OnlineSettings.instance.settings.offerRateCoins <= 0 || DataController.instance.offerRateCompleted) {

            return false;
        } else {

            return true;
        }
    }
    //===========选择小车================
    public void displaySelectedCarModelInGarage(string model) {
        // Opening a model goes through the Play Now path, so it is subject to the same transition
        // guard and ad call before the model is shown.
        buttonPlaynowClicked();
        GarageController.instance.displayCarModel(model);
    }
    //显示开始游戏包的图标
    public void displayStarterPackIcon() {
        if (OnlineSettings.instance.settings.starterPack == null) {
        } else {
            int now = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
            if (DataController.instance.installTimeStamp + OnlineSettings.instance.settings.starterPack.duration - now > 0) {
            }
        }
    }
    //执行下一步动作
    public static void executeNextStartupAction() {
        // Goes through the instance property, so a MenuController must exist in the scene.
        instance.StartCoroutine(instance.executeNextStartupActionIEnumerator());
    }
    IEnumerator executeNextStartupActionIEnumerator() {
        // Three end-of-frame waits leave a gap of a few frames between the caller, such as a popup
        // button callback, and the next action.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (instance.startupActions.Count > 0) {
            // The action runs before it is removed. If it calls executeNextStartupAction itself,
            // that call only starts a new coroutine that first waits three frames, so the removal
            // still happens first and the same entry never runs twice. An empty queue does
            // nothing.
            instance.startupActions[0]();
            instance.startupActions.RemoveAt(0);
        }
    }
    #region Animator Function
    // 车库返回动画
    IEnumerator garageBackAnimation() {
        // A 0.25 s delay plus the 0.3 s loop keeps Back and Play Now blocked for about 0.55 s.
        yield return new WaitForSeconds(0.25f);
        float startTime = Time.time;
        float duration = 0.3f;
        float endTime = startTime + duration;
        while (Time.time < endTime) {
            yield return new WaitForEndOfFrame();
        }
        // Clearing the slot re-enables the Play Now and garage Back buttons.
        playNowAnimationEnumerator = null;
    }
    public void hideActiveScreen() {
        switch (menuState) {
            case MenuState.PLAYNOWSCREEN:
                containerGO.SetActive(false);
                playnowGO.SetActive(false);
                break;
            case MenuState.CARSELECT:
                garageController.hide();
                break;
            case MenuState.LEVELSELECT:
                LevelMenuController.instance.hide();
                break;
            case MenuState.MODESELECT:
                ModeSelectController.instance.hide();
                break;
        }
    }
    IEnumerator hideLoadingController() {
        yield return new WaitForSeconds(3);
        LoadingController.hide();
        // The flag is set before the coins are added, so displayPlusOneIcon returns false from now
        // on and the reward is granted once.
        DataController.instance.offerPlusOneCompleted = true;
        DataController.instance.addCoins(OnlineSettings.instance.settings.offerPlusOneCoins);
        PopupController.display("ScriptLocalization.thankyou", "ScriptLocalization.coinsadded");
        PopupController.addButton("ScriptLocalization.ok", null, PopupButtonColor.YELLOW);
        displayPlusOneIcon();
    }
    void OnDisable() {
        // Unsubscribing here pairs with OnEnable, so a disabled or destroyed menu leaves no
        // handlers on these static events.
        DataController.ticketsChanged -= displayFreeTicketBadge;
        OnlineSettings.settingsChanged -= settingsChanged;
    }
    void OnEnable() {
        DataController.ticketsChanged += displayFreeTicketBadge;
        OnlineSettings.settingsChanged += settingsChanged;
    }
    //Play Now 动画======================
    private IEnumerator playNowAnimationEnumerator = null;
    IEnumerator playNowAnimation() {
        float startTime = Time.time;
        float duration = 0.3f;
        float endTime = startTime + duration;
        while (Time.time < endTime) {
            yield return new WaitForEndOfFrame();
        }
        playNowAnimationEnumerator = null;
    }
    #endregion
    public static void playTicketParticles(int count) {
        // Static wrapper that runs the coroutine on the shared instance.
        instance.StartCoroutine(instance.playTicketParticlesCoroutine(count));
    }
    public IEnumerator playTicketParticlesCoroutine(int count) {
        // Emits one particle every 0.3 s. For example, count 4 emits at 0, 0.3, 0.6 and 0.9 s, and
        // the coroutine ends at about 1.2 s. A count of zero or less emits nothing.
        for (int i = 0; i < count; i++) {
            ticketParticles.Emit(1);
            yield return new WaitForSeconds(0.3f);
        }
    }
    //===============当配置文件改变时=================
    void settingsChanged() {
        // The plus-one icon is considered only when the rate icon would not show.
        if (!displayRateIcon()) {
            displayPlusOneIcon();
        }
    }
    void showGarageUI() {
        containerGO.SetActive(false);
        garageController.display();
    }
    void showMainMenuUI() {
        containerGO.SetActive(true);
        garageController.hide();
        SharedMenusController.instance.signInActive = true;
    }


    /// <summary>
    /// 登录成功
    /// </summary>
    /// <param name="_playerId"></param>
    void LoginSuccess(string _playerId) {
        if (loginType == 1) {
            LoginContainer.SetActive(false);
        }
        playnowGO.SetActive(true);
        // LogOut sets this key back to 0.
        PlayerPrefs.SetInt("_LoginSuccess", 1);
    }
    /// <summary>
    /// 登录失败
    /// </summary>
    private void LoginFailed(string _error) {

    }
    /// <summary>
    /// 退出登录
    /// </summary>
    public void LogOut() {
        PlayerPrefs.SetInt("_LoginSuccess", 0);
    }
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {
        // Polled every frame, so the object follows the ticket count without any event.
        if (DataController.instance._tickets > 0) {
            freeticketGo.SetActive(true);
        } else {
            freeticketGo.SetActive(false);
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape closes overlays in a fixed priority order, starting with popups. Only when
            // none is open does it act on menuState, and on the play-now screen it hands exit to
            // the SDK.
            if (PopupController.isOpen) {
                PopupController.hide();
            } else if (PassCodeController.isOpen) {
                PassCodeController.instance.hide();
            } else if (DailyBonusController.isOpen) {
                DailyBonusController.instance.hide();
            } else if (StoreController.isOpen) {
                StoreController.instance.hide();
            } else if (HighlightController.isOpen) {
                HighlightController.instance.hide();
            } else if (MiniGameController.isOpen) {
                MiniGameController.instance.buttonBackClicked();
            }
            else if (menuState == MenuState.CARSELECT)
            {
                // In the garage, an open share picture is closed before the garage itself is left.
                if(ShareController.isOpen)
                {
                    ShareController.instance.buttonPictureCloseClicked();
                }
                else
                {
                    buttonGarageBackClicked();
                }
                
            } else if (menuState == MenuState.PLAYNOWSCREEN) {
                RiseSdk.Instance.OnExit();
            } else if (menuState == MenuState.LEVELSELECT) {
                LevelMenuController.instance.buttonBackClicked();
            } else if (menuState == MenuState.MODESELECT) {
                ModeSelectController.instance.buttonBackClicked();
            }
        }
    }
    public static MenuController instance {
        get {
            // Unity's null check is also true for a destroyed object, so a stale cache triggers a
            // fresh lookup. If no MenuController exists, this returns null.
            if (_instance == null) {
                _instance = FindObjectOfType<MenuController>();
            }
            return _instance;
        }
    }
    public SettingsController settingsController;
    //=====================开始=========================
    /// <summary>
    /// Start this instance.
    /// </summary>

    void Start() {
        garageController.hide();
        // Reads the parent's name, so this object must have a parent or the line throws.
        Debug.Log("cur==" + this.gameObject.name + ",parent" + this.gameObject.transform.parent.name);
        MenuSoundController.startMenuMusic();
        // Every start resets to the play-now screen, whatever menuState held before.
        menuState = MenuState.PLAYNOWSCREEN;
        displayActiveScreen();

        settingsController.InitInstance();
        LoginContainer.SetActive(false);
        playnowGO.SetActive(true);
        #region 每日免费
        //免费奖励红点 
        if (DailyBonusController.instance.canClaim) {

            // On the first launch with a claimable bonus, the day is recorded and the bonus popup
            // is queued.
            if (!PlayerPrefs.HasKey("FirstDay")) {
                // The day is stored as a count of days, so 5 March and 5 April count as different days.
                PlayerPrefs.SetInt("FirstDay", (UnbiasedTime.Instance.Now() - DateTime.MinValue).Days);
                startupActions.Add(DailyBonusController.display);

            } else {
                // Later launches queue it only when the stored day differs from today, so it
                // appears once per day. For example, stored 100 and today 101 queues it and stores
                // 101.
                if (PlayerPrefs.GetInt("FirstDay") != (UnbiasedTime.Instance.Now() - DateTime.MinValue).Days) {
                    startupActions.Add(DailyBonusController.display);
                    PlayerPrefs.SetInt("FirstDay", (UnbiasedTime.Instance.Now() - DateTime.MinValue).Days);
                }
            }

            // The red dot follows canClaim even on days when the popup is not queued.
            freeRewardRedPoint.SetActive(true);
        } else {
            freeRewardRedPoint.SetActive(false);
        }
        #endregion
        // The return value is ignored. The prompt is queued after any daily bonus entry, so the
        // bonus shows first.
        checkIfReviewShouldBeAsked();
        // Starts the queue. Each later entry needs its own executeNextStartupAction call.
        executeNextStartupAction();
    }

    public GameObject freeRewardRedPoint;

    public LevelItem l1;
    public LevelItem l2;
    public void unLockLevel() {
        // Delegates the unlock to ApplicationController.
        ApplicationController.instance.UnLockLevel();
    }
    public void UnLockByVideo()
    {
        ApplicationController.instance.watchVideoUnLockLevel();
    }
}
