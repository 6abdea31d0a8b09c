/*
 * Shows or hides the store panel by toggling one container object, and pays a one-time coin reward
 * for the rate offer, with the paid flag kept in DataController.
 */
using UnityEngine;

public class StoreController : MonoBehaviour {
    public GameObject container;

    static StoreController _instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and then cached; isOpen reads the container's
    /// own active flag, not whether it is visible in the hierarchy.
    /// </summary>
    public static StoreController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<StoreController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public void display() {
        container.SetActive(true);
    }

    public void hide() {
        container.SetActive(false);
    }

    // Opens the store page; the coins are paid the first time only.
    public void buttonOfferRateClicked() {
        Application.OpenURL(OnlineSettings.instance.settings.offerRateURL);
        if (!DataController.instance.offerRateCompleted) {
            DataController.instance.offerRateCompleted = true;
            DataController.instance.addCoins(OnlineSettings.instance.settings.offerRateCoins);
        }
    }
}
