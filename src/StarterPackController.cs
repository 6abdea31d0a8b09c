/*
 * Shows the starter pack panel through a static display on the lazily found instance, and hides it
 * through the instance method hide.
 */
using UnityEngine;

public class StarterPackController : MonoBehaviour {
    public GameObject container;

    static StarterPackController _instance;
    public static StarterPackController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<StarterPackController>(); return _instance; } }

    public static void display() {
        instance.container.SetActive(true);
    }

    public void hide() {
        container.SetActive(false);
    }
}
