using UnityEngine;

/// <summary>
/// Reports the car entering and leaving an extra-time stretch to GameController: a laid tile that
/// holds a BaseTrigger of type EXTRA_TIME, as long as the tile.
/// </summary>
public class ExtraTimeController : MonoBehaviour {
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
        float z = CarController.instance.transform.position.z;
        bool inside = false;
        foreach (LevelTile tile in LevelController.instance.activeTiles) {
            BaseTrigger trigger = tile.GetComponentInChildren<BaseTrigger>();
            if (trigger != null && trigger.triggerType == TriggerType.EXTRA_TIME)
                inside |= z >= trigger.transform.position.z && z < trigger.transform.position.z + tile.tileLength;
        }
        if (inside == isInStretch) return;
        isInStretch = inside;
        if (inside) GameController.extraTimeRoadStarted();
        else GameController.extraTimeRoadEnded();
    }
}
