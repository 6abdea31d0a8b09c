/*
 * Level buttons pass an index into levels. Picking an unlocked level stores its id and sceneBg in
 * ApplicationController's statics before switching screens, and back returns to car select. Every
 * screen switch goes through goTo.
 */
using UnityEngine;

/// <summary>
/// The level screen: an unlocked level's button picks it and goes on to the modes; a locked one
/// shows how to unlock it.
/// </summary>
public class LevelMenuController : MonoBehaviour {
    public GameObject container;
    public LevelItem[] levels;

    static LevelMenuController _instance;
    public static LevelMenuController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<LevelMenuController>(); return _instance; } }

    public void display() {
        container.SetActive(true);
    }

    public void hide() {
        container.SetActive(false);
    }

    public void buttonLevelClicked(int index) {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        LevelData level = levels[index].level;
        // isUnlocked is the value LevelItem.OnEnable last wrote, not a fresh DataController check.
        if (!level.isUnlocked) {
            level.lockInfo.SetActive(true);
            return;
        }
        ApplicationController.selectedLevel = level.id;
        ApplicationController.selectedLevelName = level.sceneBg;
        goTo(MenuState.MODESELECT);
    }

    public void buttonBackClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        goTo(MenuState.CARSELECT);
    }

    /// <summary>
    /// The hide call comes before menuState is reassigned, so it runs while the state still names
    /// the level screen.
    /// </summary>
    void goTo(MenuState state) {
        MenuController.instance.hideActiveScreen();
        MenuController.menuState = state;
        MenuController.instance.displayActiveScreen();
    }
}
