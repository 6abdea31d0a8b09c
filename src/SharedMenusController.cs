/*
 * Offers a static call that plays the assigned coin particle system through the lazily found
 * instance. signInActive is a plain public flag.
 */
using UnityEngine;

public class SharedMenusController : MonoBehaviour {
    public bool signInActive;
    public ParticleSystem coinParticles;

    static SharedMenusController _instance;
    public static SharedMenusController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<SharedMenusController>(); return _instance; } }

    public static void playCoinParticles() {
        instance.coinParticles.Play();
    }
}
