/*
 * Each static display method clears its DataController flag and calls show, which activates only
 * the matching panel, opens the container and raises tutorialVisibilityChanged with the step.
 * closeActiveTutorial hides the container, reports NONE, then raises the ended event that matches
 * the step remembered from the last show.
 */
using UnityEngine;

/// <summary>
/// The controls, high-speed and slow-motion tutorials, each shown once.
/// </summary>
public class TutorialController : MonoBehaviour {
    public GameObject container;
    public GameObject controlsPanel;
    public GameObject highSpeedPanel;
    public GameObject slowMotionPanel;

    public delegate void tutorialEndedHandler();
    public delegate void tutorialVisibilityChangedHandler(TutorialStep step);
    public static event tutorialEndedHandler tutorialEnded;
    public static event tutorialEndedHandler highSpeedTutorialEnded;
    public static event tutorialEndedHandler slowMotionTutorialEnded;
    public static event tutorialVisibilityChangedHandler tutorialVisibilityChanged;

    /// <summary>
    /// Last step shown; closing does not reset it, so the ended event it selects always follows the
    /// latest show.
    /// </summary>
    TutorialStep step;

    static TutorialController _instance;
    public static TutorialController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<TutorialController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public static void displayControls() {
        // The flag is cleared on opening, so the tutorial counts as seen even if it is never
        // closed.
        DataController.instance.shouldDisplayTutorialForControls = false;
        instance.show(TutorialStep.CONTROLS);
    }

    public static void displayHighSpeed() {
        DataController.instance.shouldDisplayTutorialForHighSpeed = false;
        instance.show(TutorialStep.HIGHSPEED);
    }

    public static void displaySlowMotion() {
        DataController.instance.shouldDisplayTutorialForSlowMotion = false;
        instance.show(TutorialStep.SLOWMOTION);
    }

    void show(TutorialStep newStep) {
        step = newStep;
        controlsPanel.SetActive(step == TutorialStep.CONTROLS);
        highSpeedPanel.SetActive(step == TutorialStep.HIGHSPEED);
        slowMotionPanel.SetActive(step == TutorialStep.SLOWMOTION);
        container.SetActive(true);
        // Events with no subscribers are null, hence the checks here and in closeActiveTutorial.
        if (tutorialVisibilityChanged != null) tutorialVisibilityChanged(step);
    }

    public static void closeActiveTutorial() {
        instance.container.SetActive(false);
        if (tutorialVisibilityChanged != null) tutorialVisibilityChanged(TutorialStep.NONE);
        if (instance.step == TutorialStep.CONTROLS && tutorialEnded != null) tutorialEnded();
        if (instance.step == TutorialStep.HIGHSPEED && highSpeedTutorialEnded != null) highSpeedTutorialEnded();
        if (instance.step == TutorialStep.SLOWMOTION && slowMotionTutorialEnded != null) slowMotionTutorialEnded();
    }
}
