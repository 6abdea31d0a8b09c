using UnityEngine;

/// <summary>
/// The bonus game panel; back returns to the menu screen it was opened from.
/// </summary>
public class MiniGameController : MonoBehaviour {
    public GameObject container;

    static MiniGameController _instance;
    public static MiniGameController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<MiniGameController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public void display() {
        container.SetActive(true);
    }

    public void buttonBackClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        container.SetActive(false);
        MenuController.instance.displayActiveScreen();
    }
}
