/*
 * Opening and closing only toggle container. The static display and isOpen reach the panel through
 * the lazily cached lookup, and isOpen reads activeSelf, ignoring whether parents are active.
 */
using UnityEngine;

/// <summary>
/// The free-car panel, where a pass code is entered.
/// </summary>
public class PassCodeController : MonoBehaviour {
    public GameObject container;

    static PassCodeController _instance;
    public static PassCodeController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<PassCodeController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public static void display() {
        instance.container.SetActive(true);
    }

    public void hide() {
        container.SetActive(false);
    }
}
