/*
 * Shows a share panel through display and closes it through buttonPictureCloseClicked, both by
 * toggling the container. isOpen reads the container's own active flag.
 */
using UnityEngine;

public class ShareController : MonoBehaviour {
    public GameObject container;

    static ShareController _instance;
    public static ShareController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<ShareController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public void display() {
        container.SetActive(true);
    }

    public void buttonPictureCloseClicked() {
        container.SetActive(false);
    }
}
