using UnityEngine;

/// <summary>
/// One level's button on the level screen.
/// </summary>
public class LevelItem : MonoBehaviour {
    public LevelData level;

    // Public so that an unlock can refresh the item at once.
    public void OnEnable() {
        level.isUnlocked = DataController.instance.isLevelUnlocked(level.id);
        level.lockIcon.SetActive(!level.isUnlocked);
        if (level.isUnlocked) level.lockInfo.SetActive(false);
    }
}
