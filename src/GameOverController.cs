/*
 * Shows a finished run's breakdown and credits its coins. displayGameOverScreen reads each final
 * figure and its coin value from GameController and stores the total. It adds that total to
 * DataController straight away and enables the double button. DoubleCoin then credits the same
 * total a second time, at most once per display, because each display clears isDoubled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results of a run with their coins; the total is added to the player's coins.
/// </summary>
public class GameOverController : MonoBehaviour {
    public GameObject container;
    public Text scoreLabel;
    public Text distanceLabel;
    public Text nearPassLabel;
    public Text highSpeedLabel;
    public Text wrongLaneLabel;
    public Text totalLabel;

    int totalCoins;
    /// <summary>
    /// This is reset on every display and stops DoubleCoin from crediting more than one extra
    /// total.
    /// </summary>
    bool isDoubled;

    static GameOverController _instance;
    public static GameOverController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<GameOverController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public void displayGameOverScreen() {
        // The int cast truncates the score, so 1234.9 shows as 1234.
        scoreLabel.text = "Score " + (int)GameController.getFinalScore() + ": " + GameController.getFinalScoreCoins() + " coins";
        distanceLabel.text = "Distance " + GameController.getFinalDistance().ToString("0.00") + " km: " + GameController.getFinalDistanceCoins() + " coins";
        nearPassLabel.text = "Near passes " + GameController.getFinalNearPass() + ": " + GameController.getFinalNearPassCoins() + " coins";
        highSpeedLabel.text = "High speed " + GameController.getFinalHighSpeed() + " s: " + GameController.getFinalHighSpeedCoins() + " coins";
        wrongLaneLabel.text = "Wrong lane " + GameController.getFinalWrongLane() + " s: " + GameController.getFinalWrongLaneCoins() + " coins";
        totalCoins = GameController.getFinalTotalCoins();
        totalLabel.text = "Total " + totalCoins + " coins";
        isDoubled = false;
        DataController.instance.addCoins(totalCoins);
        GameController.instance.overDoubleBtn.SetActive(true);
        container.SetActive(true);
    }

    public void hideGameOverScreen() {
        container.SetActive(false);
    }

    public void DoubleCoin() {
        if (isDoubled) return;
        isDoubled = true;
        DataController.instance.addCoins(totalCoins);
        // The label shows the combined amount, for example 150 becomes 300, because the first 150
        // was already credited when the screen was displayed.
        totalLabel.text = "Total " + totalCoins * 2 + " coins";
        GameController.instance.overDoubleBtn.SetActive(false);
    }
}
