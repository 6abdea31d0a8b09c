using UnityEngine;

/// <summary>
/// Extra-time stretches of the road, length long at the end of every interval; the car entering
/// and leaving one is reported to GameController.
/// </summary>
public class ExtraTimeController : MonoBehaviour {
    public float interval = 600f;
    public float length = 60f;

    bool isInStretch;

    static ExtraTimeController _instance;
    public static ExtraTimeController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<ExtraTimeController>(); return _instance; } }

    public void resetExtraTimes() {
        if (isInStretch) {
            isInStretch = false;
            GameController.extraTimeRoadEnded();
        }
    }

    void OnDisable() { resetExtraTimes(); }

    void Update() {
        bool inside = CarController.instance.transform.position.z % interval > interval - length;
        if (inside == isInStretch) return;
        isInStretch = inside;
        if (inside) GameController.extraTimeRoadStarted();
        else GameController.extraTimeRoadEnded();
    }
}
