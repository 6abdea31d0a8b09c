// Test helpers: each test starts a fresh game process (empty prefs, the example's scenes) and drives it as the host does.
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game {

    // A new process: nothing loaded, prefs empty, the scripts' per-process statics at their start values.
    public static void start(string scene = "mainmenu") {
        Host.Reset();
        ApplicationController.didInitExecute = false;
        typeof(MenuController).GetField("didAskForReview", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        ApplicationController.gameType = GameType.ENDLESS;
        ApplicationController.laneType = LaneType.ONE_WAY;
        ApplicationController.curentcarindex = 0;
        ApplicationController.selectedLevelName = "desert";
        InGameController.timeAttackTimerAnimationEnumerator = null;
        GameController.resetProperties();
        GameController.crashCount = 0;
        GameController.timeAttackLeftTime = GameController.timeAttackDuration;
        GameController.willDisplayTutorialForHighSpeed = GameController.willDisplayTutorialForSlowMotion = false;
        Common.register();
        Host.LoadScene(scene);
        Host.Step(1);
    }

    // A race past its 3-2-1 countdown, with the tutorials already seen unless a test wants them.
    public static void race(GameType type = GameType.ENDLESS, LaneType lane = LaneType.ONE_WAY, bool tutorials = false) {
        start();
        ApplicationController.gameType = type;
        ApplicationController.laneType = lane;
        if (!tutorials) {
            DataController.instance.shouldDisplayTutorialForControls = false;
            DataController.instance.shouldDisplayTutorialForHighSpeed = false;
            DataController.instance.shouldDisplayTutorialForSlowMotion = false;
        }
        Host.LoadScene("game");
        Host.Step(200);
    }

    public static T find<T>() where T : Object {
        return Object.FindObjectOfType<T>();
    }

    public static void frames(int n) {
        Host.Step(n);
    }

    // A key pressed for one frame.
    public static void key(KeyCode k) {
        Host.PressKey(k);
        Host.Step(1);
    }
}
