/*
 * Drives the in-race overlay. Every frame, Update refreshes speed, score, distance, multiplier,
 * time left and the extra-time panel from CarController and GameController. startTimer runs a
 * three-step countdown with game time frozen, raising screenTimerBegan before it and
 * screenTimerEnded after it. The near-miss panel is shown and then hidden one second later through
 * Invoke. The static time-attack pair starts and stops a blinking of the time-left label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The race HUD, the 3-2-1 countdown, the near-miss message and the time-attack warning.
/// </summary>
public class InGameController : MonoBehaviour {
    public GameObject container;
    public GameObject timerPanel;
    public Text timerLabel;
    public GameObject nearMissPanel;
    public Text nearMissLabel;
    public GameObject extraTimePanel;
    public Text speedLabel;
    public Text scoreLabel;
    public Text distanceLabel;
    public Text multiplierLabel;
    public Image multiplierTimeLeftImage;
    public Text timeLeftLabel;

    public delegate void screenTimerHandler();
    public static event screenTimerHandler screenTimerBegan;
    public static event screenTimerHandler screenTimerEnded;
    /// <summary>
    /// Besides holding the blink coroutine, a non-null value is what makes Update append " !" to
    /// the time label.
    /// </summary>
    public static IEnumerator timeAttackTimerAnimationEnumerator;
    IEnumerator timerEnumerator;

    static InGameController _instance;
    public static InGameController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<InGameController>(); return _instance; } }

    void Start() {
        timeLeftLabel.gameObject.SetActive(ApplicationController.gameType == GameType.TIME_ATTACK);
    }

    public void hideUI() {
        container.SetActive(false);
    }

    public void displayUI() {
        container.SetActive(true);
    }

    public void startTimer() {
        // Stopping any running countdown makes a repeated call restart from 3 instead of running
        // two loops at once.
        if (timerEnumerator != null) StopCoroutine(timerEnumerator);
        timerEnumerator = timer();
        StartCoroutine(timerEnumerator);
    }

    IEnumerator timer() {
        // With timeScale at 0, scaled waits would stall, which is why each step waits on
        // WaitForSecondsRealtime.
        Time.timeScale = 0;
        if (screenTimerBegan != null) screenTimerBegan();
        timerPanel.SetActive(true);
        for (int i = 3; i > 0; i--) {
            timerLabel.text = i.ToString();
            yield return new WaitForSecondsRealtime(1f);
        }
        timerPanel.SetActive(false);
        // This is cleared once the countdown finishes, so a later startTimer has nothing to stop.
        timerEnumerator = null;
        if (screenTimerEnded != null) screenTimerEnded();
    }

    /// <summary>
    /// The lane argument is ignored, and direction 0 gives a message with no arrows.
    /// </summary>
    public void playNearMissAnimation(int lane, int score) {
        playNearMissAnimation(0f, score);
    }

    public void playNearMissAnimation(float direction, int score) {
        // For example, direction -1 and score 50 give "<< NEAR MISS +50", while direction 2 gives
        // "NEAR MISS +50 >>".
        nearMissLabel.text = (direction < 0 ? "<< " : "") + "NEAR MISS +" + score + (direction > 0 ? " >>" : "");
        nearMissPanel.SetActive(true);
        // CancelInvoke drops every pending Invoke on this behaviour, so a new near miss restarts
        // the one-second hide and stays visible for the full second.
        CancelInvoke();
        Invoke("hideNearMiss", 1f);
    }

    void hideNearMiss() {
        nearMissPanel.SetActive(false);
    }

    public static void startTimeAttackTimerAnimation() {
        timeAttackTimerAnimationEnumerator = instance.timeAttackTimerAnimation();
        instance.StartCoroutine(timeAttackTimerAnimationEnumerator);
    }

    public static void stopTimeAttackTimerAnimation() {
        // This guard makes a stop without a running blink do nothing.
        if (timeAttackTimerAnimationEnumerator == null) return;
        instance.StopCoroutine(timeAttackTimerAnimationEnumerator);
        timeAttackTimerAnimationEnumerator = null;
        instance.timeLeftLabel.color = Color.white;
    }

    IEnumerator timeAttackTimerAnimation() {
        // The loop never exits by itself: it alternates red and white every half real second until
        // stopTimeAttackTimerAnimation stops it.
        for (int i = 0; ; i++) {
            timeLeftLabel.color = i % 2 == 0 ? Color.red : Color.white;
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    void Update() {
        CarController car = CarController.instance;
        speedLabel.text = Mathf.RoundToInt(car.currentSpeed) + " km/h";
        scoreLabel.text = "Score " + (int)GameController.score;
        // For example, z = 7200 with speedFactor 1 shows "2.00 km".
        distanceLabel.text = (car.transform.position.z / 3600f / car.speedFactor).ToString("0.00") + " km";
        multiplierLabel.text = "x" + GameController.scoreMultiplier;
        multiplierTimeLeftImage.fillAmount = GameController.getScoreMultiplierTimeLeftPercent();
        timeLeftLabel.text = "Time " + GameController.getTimeLeft() + (timeAttackTimerAnimationEnumerator != null ? " !" : "");
        extraTimePanel.SetActive(GameController.isInExtraTime);
    }
}
