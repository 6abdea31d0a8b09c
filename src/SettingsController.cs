using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings panel; its choices are written to DataController, which reports them.
/// </summary>
public class SettingsController : MonoBehaviour {
    public GameObject container;
    public GameObject NetWorking;
    public Text settingsLabel;

    static SettingsController _instance;
    public static SettingsController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<SettingsController>(); return _instance; } }

    // Lets the static members reach this panel even where the lookup would not find it.
    public void InitInstance() {
        _instance = this;
    }

    public static void display() {
        instance.container.SetActive(true);
        instance.updateLabel();
    }

    public void buttonCloseClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        container.SetActive(false);
    }

    public void setControlMode(ControlMode mode) {
        DataController.instance.controlMode = mode;
        updateLabel();
    }

    public void setAccelerationMode(AccelerationMode mode) {
        DataController.instance.accelerationMode = mode;
        updateLabel();
    }

    public void setSensitivity(float sensitivity) {
        DataController.instance.sensitivity = sensitivity;
        updateLabel();
    }

    void updateLabel() {
        DataController data = DataController.instance;
        settingsLabel.text = data.controlMode + " / " + data.accelerationMode + " / sensitivity " + data.sensitivity;
    }
}
