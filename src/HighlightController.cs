/*
 * Shows and hides a highlight panel by toggling its container. isOpen reports the container's own
 * active flag, regardless of its parents.
 */
using UnityEngine;

public class HighlightController : MonoBehaviour {
    public GameObject container;

    static HighlightController _instance;
    public static HighlightController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<HighlightController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public void display() {
        container.SetActive(true);
    }

    public void hide() {
        container.SetActive(false);
    }
}
