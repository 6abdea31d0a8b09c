/*
 * Fills the pause panel's distance and score labels from GameController's final figures on every
 * display, then shows the panel. hide only deactivates the container.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause screen with the run's distance and score so far.
/// </summary>
public class PauseController : MonoBehaviour {
    public GameObject container;
    public Text pauseDistanceLabel;
    public Text pauseScoreLabel;

    static PauseController _instance;
    public static PauseController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<PauseController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public void display() {
        pauseDistanceLabel.text = "Distance " + GameController.getFinalDistance().ToString("0.00") + " km";
        // The int cast truncates, so a score of 99.8 shows as 99.
        pauseScoreLabel.text = "Score " + (int)GameController.getFinalScore();
        container.SetActive(true);
    }

    public void hide() {
        container.SetActive(false);
    }
}
