/*
 * Spins its transform around one local axis at a fixed speed in degrees per second.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

    public enum Axis {
        X,
        Y,
        Z,
    }

    public bool ignoreTimeScale = false;
    public Axis axis = Axis.Y;
    public float angularSpeed = 100;    //degrees per second.

    Transform trans;


    void Awake() {
        trans = transform;
    }

    void Update() {
        float deltaTime = 0f;
        // Unscaled time keeps the rotation going while timeScale is 0. At 100 degrees per second
        // and 60 fps, each frame turns about 1.67 degrees.
        if (ignoreTimeScale) {
            deltaTime = Time.unscaledDeltaTime;
        } else {
            deltaTime = Time.deltaTime;
        }
        switch (axis) {
            case Axis.X:
                trans.Rotate(angularSpeed * deltaTime, 0, 0, Space.Self);
                break;
            case Axis.Y:
                trans.Rotate(0, angularSpeed * deltaTime, 0, Space.Self);
                break;
            case Axis.Z:
                trans.Rotate(0, 0, angularSpeed * deltaTime, Space.Self);
                break;
        }
    }
}
