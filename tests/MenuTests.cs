// Menu-side tests: one per menu job (MenuJobs), then the rules and branches those jobs rest on (MenuRules).
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Menu;

/// <summary>
/// Shortcuts to the menu singletons and small helpers, pulled into both test classes by `using
/// static Menu`, so a test can write menu, data, bonus or garage directly.
/// </summary>
static class Menu {
    public static MenuController menu { get { return MenuController.instance; } }
    public static DataController data { get { return DataController.instance; } }
    public static DailyBonusController bonus { get { return DailyBonusController.instance; } }
    public static GarageController garage { get { return GarageController.instance; } }

    // What the code prints (ad calls, toasts, opened URLs) while a runs.
    public static string said(Action a) {
        // Console.Out is swapped for a StringWriter so that anything the stubs print (OpenURL,
        // [android], [ad], toasts) can be read back; the finally puts the old writer back even if
        // the action throws, so a failing test leaves nothing captured for the next one.
        TextWriter was = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(was); }
        return w.ToString();
    }

    /// <summary>
    /// All relaunches share this one temp path; this works only because the assembly turns off
    /// parallel tests.
    /// </summary>
    static string prefs = Path.Combine(Path.GetTempPath(), "menutests-prefs.json");

    // Marks the daily-bonus popup as shown today; FirstDay holds a count of days.
    public static void bonusShownToday() {
        // The stored value is the number of whole days from DateTime.MinValue to now, so it is the
        // same number for any moment of today and one more tomorrow.
        PlayerPrefs.SetInt("FirstDay", (DateTime.Now - DateTime.MinValue).Days);
    }

    // A new run of the game on the PlayerPrefs file that `before` wrote in the run before it.
    public static void relaunch(Action before) {
        // Game.start resets everything, then the old file is deleted so `before` starts from an
        // empty store; naming the file makes PlayerPrefs switch to it, and since it is missing, to
        // an empty dictionary that every Set then writes to disk.
        Game.start();
        File.Delete(prefs);
        Host.PrefsFile = prefs;
        before();
        // After the reset the path is named again, and PlayerPrefs reloads whenever the path
        // differs from the one it last read, so the second run sees exactly what `before` wrote.
        Host.Reset();
        Host.PrefsFile = prefs;
        // Clearing the flag makes the start-up init run again as on a real launch, which is what
        // bumps launchCount in the review tests.
        ApplicationController.didInitExecute = false;
        Common.register();
        Host.LoadScene("mainmenu");
        Game.frames(5);
    }

    // A slot's countdown "hh:mm:ss" in seconds.
    public static int waitSeconds(int slot) {
        // The label must have three colon-separated parts or the indexing throws; e.g. "05:30:10"
        // gives 5*3600 + 30*60 + 10 = 19810.
        string[] p = bonus.dailyBonuses[slot].waitTimeLeftLabel.text.Split(':');
        return int.Parse(p[0]) * 3600 + int.Parse(p[1]) * 60 + int.Parse(p[2]);
    }

    public static int count<T>() where T : Component {
        // This counts game objects carrying a T, not components, so an object with two of them
        // counts once.
        return Host.Objects().FindAll(g => g.GetComponent<T>() != null).Count;
    }
}

public class MenuJobs {

    [Fact]
    public void appStartRunsInitOnceAndKeepsOneApplicationController() {
        Game.start();
        Host.LoadScene("mainmenu");
        Game.frames(2);
        Host.LoadScene("game");
        Game.frames(2);
        Host.LoadScene("mainmenu");
        Game.frames(2);
        // Three scene loads must still leave one ApplicationController and one menu sound object;
        // the "(Clone)" name shows the sound object was instantiated, and launchCount 1 shows init
        // ran only on the first load.
        Assert.Equal(1, count<ApplicationController>());
        Assert.Equal(1, count<MenuSoundController>());
        Assert.Equal("MenuSoundController(Clone)", MenuSoundController.instance.name);
        Assert.Equal(1, data.launchCount);
        Assert.True(data.isLevelUnlocked("0"));
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(MenuSoundController.instance.music.isPlaying);
        // Each item's index must match its slot in the car's lists, checked here on car 2.
        CarData pickup = Common.cars[2];
        Assert.Equal(2, pickup.index);
        Assert.Equal(2, pickup.availableTires[2].index);
        Assert.Equal(2, pickup.availableColors[2].index);
        Assert.Equal(1, pickup.availableDecals[1].index);
    }

    [Fact]
    public void rewardVideosGrantTheirRewards() {
        Game.start();
        // FINISH makes the SDK report a watched video, which pays the 500-coin reward straight
        // away.
        RiseSdk.rewardAd = RiseSdk.RewardAd.FINISH;
        ApplicationController.instance.WatchVideo(VideoTypeReward.FreeCoin);
        Assert.Equal(500, data.coins);

        // The last claimed day is 2 and the next bonus date is today, so the claim is for the
        // third day: 5000 coins and 1 ticket doubled give 10000 and 2, matching the table in
        // dailyBonusDaysRunOneToFourThenStayAndPayOncePerDay.
        data.lastClaimedDailyBonusDayNumber = 2;
        data.nextBonusDate = DateTime.Today;
        bonus.buttonClaimDoubleVideo();
        Assert.Equal(500 + 10000, data.coins);
        Assert.Equal(2, data.tickets);

        menu.UnLockByVideo();
        Assert.True(data.isLevelUnlocked("1"));
        Assert.False(menu.l1.level.lockIcon.activeSelf);

        // The garage has to be open so that colour 2 of car 0 can be picked and then bought with a
        // video.
        menu.buttonPlaynowClicked();
        garage.buttonColorClicked(2);
        garage.buttonBuyByVideoClicked();
        Assert.Equal(2, Common.cars[0].lastSelectedColor.index);
    }

    [Fact]
    public void unLockLevelBuysLevelTwoForTenThousand() {
        Game.start();
        data.coins = 10000;
        // 10000 is exactly the price, so the balance ends at 0; 9999 is refused in MenuRules.
        menu.unLockLevel();
        Assert.Equal(0, data.coins);
        Assert.True(data.isLevelUnlocked("2"));
        Assert.False(menu.l2.level.lockIcon.activeSelf);
        // The purchase sound is checked on the first source of its pool.
        Assert.True(MenuSoundController.instance.pools[(int)AudioType.UI_PURCHASE].sources[0].isPlaying);
    }

    [Fact]
    public void menuStartShowsPlayNowAndDailyBonus() {
        Game.start();
        // Five frames let the start-up sequence open the daily bonus; claiming it swaps the red
        // dot on the free reward for the free-ticket marker one frame later.
        Game.frames(5);
        Assert.True(MenuSoundController.instance.music.isPlaying);
        Assert.Equal(MenuState.PLAYNOWSCREEN, MenuController.menuState);
        Assert.True(menu.playnowGO.activeSelf && menu.containerGO.activeSelf);
        Assert.True(DailyBonusController.isOpen);
        Assert.True(menu.freeRewardRedPoint.activeSelf);
        Assert.False(menu.freeticketGo.activeSelf);
        bonus.buttonClaimNowClicked();
        Game.frames(1);
        Assert.False(menu.freeRewardRedPoint.activeSelf);
        Assert.True(menu.freeticketGo.activeSelf);
    }

    [Fact]
    public void dailyBonusClaimPaysDayOneAndShowsSlots() {
        Game.start();
        Game.frames(5);
        Assert.True(bonus.dailyBonuses[0].claimButtonGO.activeSelf);
        bonus.buttonClaimNowClicked();
        Assert.Equal(1, data.tickets);
        Assert.Equal(0, data.coins);
        Assert.False(DailyBonusController.isOpen);
        Assert.Equal("DAY 1", bonus.dailyBonuses[0].dayLabel.text);
        Assert.Equal("1 TICKET", bonus.dailyBonuses[0].giftLabel.text);
        Assert.StartsWith("2 TICKETS", bonus.dailyBonuses[3].giftLabel.text);
        Assert.True(bonus.dailyBonuses[0].claimedGO.activeSelf);
        Assert.False(bonus.dailyBonuses[0].claimButtonGO.activeSelf);
        for (int i = 1; i < 4; i++) Assert.True(bonus.dailyBonuses[i].waitGO.activeSelf);
        // The countdown to slot 1 must end at the next midnight, allowing 2 seconds for time spent
        // in the test; e.g. at 18:00:00 it is 21600 s, and slot 2 is one day (86400 s ± 1) later.
        int toMidnight = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
        Assert.InRange(waitSeconds(1), toMidnight - 2, toMidnight + 2);
        Assert.InRange(waitSeconds(2) - waitSeconds(1), 86399, 86401);
    }

    [Fact]
    public void garageOpensFromPlayNowAndBackReturnsAfterAnimation() {
        Game.start();
        menu.buttonPlaynowClicked();
        Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
        Assert.True(garage.container.activeSelf);
        Assert.False(menu.playnowGO.activeSelf || menu.containerGO.activeSelf);
        // The garage opening animation is still running, so this first Back is ignored and the
        // state stays CARSELECT; 30 frames (half a second on the stub clock) later Back works.
        menu.buttonGarageBackClicked();
        Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
        Game.frames(30);
        menu.buttonGarageBackClicked();
        Assert.Equal(MenuState.PLAYNOWSCREEN, MenuController.menuState);
        Assert.False(garage.container.activeSelf);
        Assert.True(menu.playnowGO.activeSelf && menu.containerGO.activeSelf);

        Game.frames(60);
        // Opening the garage on a named car and then Cancel must undo the unsaved colour and tyre
        // choices back to 0.
        menu.displaySelectedCarModelInGarage("pickup");
        Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
        Assert.Equal("pickup", garage.carLabel.text);
        garage.buttonColorClicked(2);
        garage.buttonTireClicked(1);
        Assert.Equal("colour 2, decal 0, tyre 1", garage.itemsLabel.text);
        garage.buttonCancelClicked();
        Assert.Equal("colour 0, decal 0, tyre 0", garage.itemsLabel.text);
    }

    [Fact]
    public void garageLevelAndModeButtonsSetTheRaceAndLoadGame() {
        Game.start();
        // The lane is set to TWO_WAY first so the test can see that mode 2 sets ONE_WAY itself
        // along with TIME_ATTACK.
        ApplicationController.laneType = LaneType.TWO_WAY;
        menu.buttonPlaynowClicked();
        // From car 0, Next selects car 1, the coupe, which Race stores as the current car.
        garage.buttonNextCarClicked();
        garage.buttonRaceClicked();
        Assert.Equal(1, ApplicationController.curentcarindex);
        Assert.Equal("coupe", ApplicationController.selectedCar);
        Assert.Equal(MenuState.LEVELSELECT, MenuController.menuState);
        Assert.True(LevelMenuController.instance.container.activeSelf);
        Assert.False(garage.container.activeSelf);

        LevelMenuController.instance.buttonLevelClicked(0);
        Assert.Equal("0", ApplicationController.selectedLevel);
        Assert.Equal("desert", ApplicationController.selectedLevelName);
        Assert.Equal(MenuState.MODESELECT, MenuController.menuState);
        Assert.True(ModeSelectController.instance.container.activeSelf);
        Assert.False(LevelMenuController.instance.container.activeSelf);

        ModeSelectController.instance.buttonModeClicked(2);
        Assert.Equal(GameType.TIME_ATTACK, ApplicationController.gameType);
        Assert.Equal(LaneType.ONE_WAY, ApplicationController.laneType);
        Assert.True(LoadingController.instance.container.activeSelf);
        // The level load is only queued by Application.LoadLevel and takes effect on the next
        // frame, so the scene name changes only after one step.
        Game.frames(1);
        Assert.Equal("game", Application.loadedLevelName);
    }

    [Fact]
    public void menuButtonsOpenTheirPanels() {
        Game.start();
        Game.frames(5);
        // The daily bonus opened at start-up is closed first so it does not cover the panels
        // opened next.
        bonus.buttonCloseClicked();
        menu.buttonSettingsClicked();
        Assert.True(SettingsController.instance.container.activeSelf);
        SettingsController.instance.buttonCloseClicked();
        Assert.False(SettingsController.instance.container.activeSelf);
        menu.buttonDailyBonusClicked();
        Game.frames(1);
        Assert.True(DailyBonusController.isOpen);
        menu.buttonFreeCarClicked();
        Assert.True(PassCodeController.isOpen);
        menu.buttonBonusGameClicked();
        Assert.True(MiniGameController.isOpen);
        Assert.False(menu.containerGO.activeSelf);
        MiniGameController.instance.buttonBackClicked();
        Assert.False(MiniGameController.isOpen);
        Assert.True(menu.containerGO.activeSelf);
        menu.buttonStarterPackClicked();
        Assert.True(StarterPackController.instance.container.activeSelf);
        Assert.Contains("OpenURL " + OnlineSettings.instance.settings.facebookPageURL, said(menu.buttonLikeUsClicked));
        menu.buttonQuestsClicked();
        // The quest visit is stamped with the current timestamp; 5 seconds of slack cover the time
        // the test takes.
        Assert.InRange(data.featureUsageQuests, Utilities.currentTimestamp - 5, Utilities.currentTimestamp);
    }

    [Fact]
    public void reviewAskedOnThirdLaunchAndYesOpensStore() {
        // The previous run stored launchCount 2, so start-up makes it 3, and the third launch asks
        // for a review.
        relaunch(() => { data.launchCount = 2; bonusShownToday(); });
        Assert.Equal(3, data.launchCount);
        Assert.True(PopupController.isOpen);
        // The daily-bonus check is queued behind the review popup; it opens within 5 frames after
        // Yes (button 1) opens the store URL and marks the offer done.
        menu.checkIfDailyBonusShouldBeDisplayed();
        string log = said(() => PopupController.instance.buttonClicked(1));
        Assert.Contains("OpenURL " + OnlineSettings.instance.settings.offerRateURL, log);
        Assert.True(data.offerRateCompleted);
        Assert.False(PopupController.isOpen);
        Game.frames(5);
        Assert.True(DailyBonusController.isOpen);
    }

    [Fact]
    public void escapeClosesOverlaysInMenuOrder() {
        Game.start();
        Game.frames(5);
        menu.buttonBonusGameClicked();
        // Six overlays are opened from bottom to top, with the mini game at the bottom and the
        // popup on top.
        HighlightController.instance.display();
        StoreController.instance.display();
        PassCodeController.display();
        PopupController.display("title", "text");
        Func<bool>[] open = { () => PopupController.isOpen, () => PassCodeController.isOpen, () => DailyBonusController.isOpen,
            () => StoreController.isOpen, () => HighlightController.isOpen, () => MiniGameController.isOpen };
        // Each Escape must close only the topmost open overlay: before press i, overlays i to 5
        // are all still open, and after it overlay i is closed; the menu container returns once
        // the mini game is gone.
        for (int i = 0; i < open.Length; i++) {
            for (int j = i; j < open.Length; j++) Assert.True(open[j]());
            Game.key(KeyCode.Escape);
            Assert.False(open[i]());
        }
        Assert.True(menu.containerGO.activeSelf);
    }
}

public class MenuRules {

    [Fact]
    public void appStartAtQualityZeroAsksNoFrameRate() {
        // After a relaunch at quality 0, the engine quality is 0 and the frame rate is set to 0,
        // not 60.
        relaunch(() => data.qualityLevel = 0);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, Application.targetFrameRate);
    }

    [Fact]
    public void rewardVideoMissingOrClosedGrantsNothingThenOneFinishPaysOnce() {
        Game.start();
        // No ad result is chosen yet, so the networking indicator is shown; it is still up after
        // 110 frames and gone after 125, i.e. it hides between about 1.83 and 2.08 seconds on the
        // stub's 60 frames per second.
        ApplicationController.instance.WatchVideo(VideoTypeReward.FreeCoin);
        Assert.True(garage.NetWorking.activeSelf);
        Game.frames(110);
        Assert.True(garage.NetWorking.activeSelf);
        Game.frames(15);
        Assert.False(garage.NetWorking.activeSelf);
        // A closed video only shows a toast and pays nothing; the following FINISH must pay 500
        // exactly once, not also for the earlier tries.
        RiseSdk.rewardAd = RiseSdk.RewardAd.CLOSE;
        Assert.Contains("Toast", said(() => ApplicationController.instance.WatchVideo(VideoTypeReward.FreeCoin)));
        Assert.Equal(0, data.coins);
        RiseSdk.rewardAd = RiseSdk.RewardAd.FINISH;
        ApplicationController.instance.WatchVideo(VideoTypeReward.FreeCoin);
        Assert.Equal(500, data.coins);
    }

    [Fact]
    public void unLockLevelRefusesNineThousandNineHundredNinetyNine() {
        Game.start();
        data.coins = 9999;
        // One coin short of 10000: a toast, no charge and level 2 stays locked.
        Assert.Contains("Toast", said(menu.unLockLevel));
        Assert.Equal(9999, data.coins);
        Assert.False(data.isLevelUnlocked("2"));
    }

    [Fact]
    public void dailyBonusShownOnlyOnFirstStartOfDay() {
        Game.start();
        Game.frames(5);
        bonus.buttonCloseClicked();
        // A second menu load on the same day must not reopen the bonus, yet the red dot stays
        // because nothing was claimed.
        Host.LoadScene("mainmenu");
        Game.frames(5);
        Assert.False(DailyBonusController.isOpen);
        Assert.True(menu.freeRewardRedPoint.activeSelf);
    }

    [Fact]
    public void dailyBonusDaysRunOneToFourThenStayAndPayOncePerDay() {
        Game.start();
        // Per day the pay is coins/tickets 0/1, 2000/1, 5000/1, 7000/2, then day 5 repeats day 4;
        // e.g. after day 4 the totals are 14000 coins and 5 tickets, after day 5 21000 and 7.
        int[] coins = { 0, 2000, 5000, 7000, 7000 }, tickets = { 1, 1, 1, 2, 2 };
        for (int day = 0; day < 5; day++) {
            int c = data.coins + coins[day], t = data.tickets + tickets[day];
            bonus.buttonClaimNowClicked();
            // A second claim on the same day must pay nothing, so the totals expected before both
            // clicks still hold.
            bonus.buttonClaimNowClicked();
            Assert.Equal(c, data.coins);
            Assert.Equal(t, data.tickets);
            Assert.Equal(day + 1, data.lastClaimedDailyBonusDayNumber);
            // Setting the next bonus date to today makes the following pass count as the next day.
            data.nextBonusDate = DateTime.Today;
        }
    }

    [Fact]
    public void dailyBonusMissedDayRestartsAtDayOne() {
        Game.start();
        data.lastClaimedDailyBonusDayNumber = 3;
        // A next bonus date of yesterday means a day was missed, so the claim pays day 1 (0 coins,
        // 1 ticket) and the streak restarts at 1.
        data.nextBonusDate = DateTime.Today.AddDays(-1);
        bonus.buttonClaimNowClicked();
        Assert.Equal(0, data.coins);
        Assert.Equal(1, data.tickets);
        Assert.Equal(1, data.lastClaimedDailyBonusDayNumber);
    }

    [Fact]
    public void claimedBonusCoinsAndTicketsAreKeptForNextRun() {
        // Day 1 pays no coins, so all 700 coins seen after the relaunch come from addCoins, and
        // the ticket comes from the claim.
        relaunch(() => { bonus.buttonClaimNowClicked(); data.addCoins(700); });
        Assert.Equal(700, data.coins);
        Assert.Equal(1, data.tickets);
        Assert.False(DailyBonusController.isOpen);
        Assert.False(menu.freeRewardRedPoint.activeSelf);
    }

    [Fact]
    public void garageBackAtQualityZeroIsImmediateAndCarButtonsWrap() {
        Game.start();
        data.qualityLevel = 0;
        menu.buttonPlaynowClicked();
        // At quality 0 there is no opening animation to wait for, so Back acts at once without any
        // frames.
        menu.buttonGarageBackClicked();
        Assert.Equal(MenuState.PLAYNOWSCREEN, MenuController.menuState);
        menu.buttonPlaynowClicked();
        Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
        // The car buttons wrap: Previous from the first car gives pickup, and Next from pickup
        // wraps back to sedan.
        garage.buttonPreviousCarClicked();
        Assert.Equal("pickup", garage.carLabel.text);
        garage.buttonNextCarClicked();
        Assert.Equal("sedan", garage.carLabel.text);
    }

    [Fact]
    public void lockedLevelShowsItsLockUntilUnlockedAndBackButtonsStepBack() {
        Game.start();
        menu.buttonPlaynowClicked();
        garage.buttonRaceClicked();
        LevelData snow = LevelMenuController.instance.levels[2].level;
        // Clicking locked level 2 only shows its lock info and stays on LEVELSELECT; after
        // unLockLevel buys level "2", the same click selects snow and moves on.
        LevelMenuController.instance.buttonLevelClicked(2);
        Assert.True(snow.lockInfo.activeSelf && snow.lockIcon.activeSelf);
        Assert.Equal(MenuState.LEVELSELECT, MenuController.menuState);
        data.coins = 10000;
        menu.unLockLevel();
        Assert.False(snow.lockInfo.activeSelf || snow.lockIcon.activeSelf);
        LevelMenuController.instance.buttonLevelClicked(2);
        Assert.Equal("snow", ApplicationController.selectedLevelName);
        // Each Back button steps exactly one screen back and swaps which container is shown.
        ModeSelectController.instance.buttonBackClicked();
        Assert.Equal(MenuState.LEVELSELECT, MenuController.menuState);
        Assert.True(LevelMenuController.instance.container.activeSelf);
        Assert.False(ModeSelectController.instance.container.activeSelf);
        LevelMenuController.instance.buttonBackClicked();
        Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
        Assert.True(garage.container.activeSelf);
        Assert.False(LevelMenuController.instance.container.activeSelf);
    }

    [Fact]
    public void settingsAreStoredAndReported() {
        Game.start();
        int controls = 0, accelerations = 0;
        float sensitivity = 0;
        DataController.valueChangedDelegate c = () => controls++, a = () => accelerations++;
        DataController.sensitivityChangedDelegate s = v => sensitivity = v;
        // The handlers go on static events, so the finally removes them; otherwise they would keep
        // counting in later tests.
        DataController.controlChanged += c;
        DataController.accelerationChanged += a;
        DataController.sensitivityChanged += s;
        try {
            menu.buttonSettingsClicked();
            SettingsController.instance.setControlMode(ControlMode.ACCELEROMETER);
            SettingsController.instance.setAccelerationMode(AccelerationMode.MANUAL);
            SettingsController.instance.setSensitivity(0.8f);
        } finally {
            DataController.controlChanged -= c;
            DataController.accelerationChanged -= a;
            DataController.sensitivityChanged -= s;
        }
        // Each setting change must raise its event exactly once, and the sensitivity event must
        // pass the new value.
        Assert.Equal(1, controls);
        Assert.Equal(1, accelerations);
        Assert.Equal(0.8f, sensitivity);
        Assert.Equal(ControlMode.ACCELEROMETER, data.controlMode);
        Assert.Equal(AccelerationMode.MANUAL, data.accelerationMode);
        Assert.Equal(0.8f, data.sensitivity);
        Assert.StartsWith("ACCELEROMETER / MANUAL", SettingsController.instance.settingsLabel.text);
    }

    [Fact]
    public void rateUsPaysOnceAndPlusOnePaysAfterThreeSeconds() {
        Game.start();
        // Rate Us is clicked twice but pays 1000 once; both clicks are captured, and the store URL
        // must appear.
        string log = said(() => { menu.buttonRateUsClicked(); menu.buttonRateUsClicked(); });
        Assert.Contains("OpenURL " + OnlineSettings.instance.settings.offerRateURL, log);
        Assert.Equal(1000, data.coins);
        Assert.Contains("plusOne", said(menu.buttonPlusOneClicked));
        Assert.True(LoadingController.instance.container.activeSelf);
        // Plus One pays after about 3 seconds: at 170 frames (about 2.83 s) nothing is paid, and
        // by 190 frames (about 3.17 s) 1000 more is paid, a popup opens and the loading screen is
        // gone.
        Game.frames(170);
        Assert.Equal(1000, data.coins);
        Game.frames(20);
        Assert.Equal(2000, data.coins);
        Assert.True(data.offerPlusOneCompleted);
        Assert.True(PopupController.isOpen);
        Assert.False(LoadingController.instance.container.activeSelf);
    }

    [Fact]
    public void reviewAskedOnlyOnListedLaunchesAndNoGoesOnWithQueue() {
        // Each relaunch stores n - 1, so start-up makes the count n; only launches 3, 7, 10 and 15
        // must ask, and 2, 4 and 16 must not.
        int[] launches = { 2, 3, 4, 7, 10, 15, 16 };
        foreach (int n in launches) {
            relaunch(() => { data.launchCount = n - 1; bonusShownToday(); });
            Assert.Equal(n == 3 || n == 7 || n == 10 || n == 15, PopupController.isOpen);
        }
        // An already completed rating offer stops the ask even on launch 3.
        relaunch(() => { data.launchCount = 2; data.offerRateCompleted = true; bonusShownToday(); });
        Assert.False(PopupController.isOpen);

        relaunch(() => { data.launchCount = 2; bonusShownToday(); });
        menu.checkIfDailyBonusShouldBeDisplayed();
        // No (button 0) closes the popup, lets the queued daily bonus open and leaves the offer
        // not completed.
        PopupController.instance.buttonClicked(0);
        Game.frames(5);
        Assert.True(DailyBonusController.isOpen);
        Assert.False(data.offerRateCompleted);
    }

    [Fact]
    public void escapeStepsBackThroughScreensThenAsksSdkToExit() {
        Game.start();
        Game.frames(5);
        bonus.buttonCloseClicked();
        menu.buttonPlaynowClicked();
        Game.frames(30);
        garage.buttonRaceClicked();
        LevelMenuController.instance.buttonLevelClicked(0);
        // With the mode screen open, Escape goes back to LEVELSELECT and then to CARSELECT.
        Game.key(KeyCode.Escape);
        Assert.Equal(MenuState.LEVELSELECT, MenuController.menuState);
        Game.key(KeyCode.Escape);
        Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
        // An open overlay takes the next Escape, which closes it and leaves the screen state as it
        // was.
        ShareController.instance.display();
        Game.key(KeyCode.Escape);
        Assert.False(ShareController.isOpen);
        Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
        Game.key(KeyCode.Escape);
        Assert.Equal(MenuState.PLAYNOWSCREEN, MenuController.menuState);
        Assert.True(menu.playnowGO.activeSelf);
        // On the Play Now screen nothing is left to step back to, so Escape asks the SDK to exit,
        // seen as the printed "[ad] OnExit".
        Assert.Contains("[ad] OnExit", said(() => Game.key(KeyCode.Escape)));
    }
}
