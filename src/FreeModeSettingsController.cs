/*
 * Collects the traffic settings for free ride. setSpeed and setDensity store a value and refresh
 * both labels. display shows the panel with labels matching the current values. The start button
 * hides the panel and passes speed and density to GameController.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free ride's settings: the traffic's speed (km/h) and density (0 to 1).
/// </summary>
public class FreeModeSettingsController : MonoBehaviour {
    public GameObject container;
    public Text trafficSpeedLabel;
    public Text trafficDensityLabel;
    /// <summary>
    /// These defaults stand until a setter is called, and display shows them as they are.
    /// </summary>
    public float speed = 60f;
    public float density = 0.5f;

    static FreeModeSettingsController _instance;
    public static FreeModeSettingsController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<FreeModeSettingsController>(); return _instance; } }

    public static void display() {
        instance.updateLabels();
        instance.container.SetActive(true);
    }

    public void setSpeed(float value) {
        speed = value;
        updateLabels();
    }

    public void setDensity(float value) {
        density = value;
        updateLabels();
    }

    public void buttonStartClicked() {
        container.SetActive(false);
        GameController.instance.freeModeSettingsCompleted(speed, density);
    }

    void updateLabels() {
        trafficSpeedLabel.text = "Traffic speed " + speed + " km/h";
        trafficDensityLabel.text = "Traffic density " + density;
    }
}
