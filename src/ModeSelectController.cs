/*
 * Handles mode choice. buttonModeClicked copies the indexed entry's game type and lane type into
 * ApplicationController, shows the loading overlay and loads the game scene. The back button
 * returns the menu to level selection.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mode screen: a mode's button sets the game type and lanes and loads the race.
/// </summary>
public class ModeSelectController : MonoBehaviour {
    public GameObject container;
    public List<GameModeData> modes;

    static ModeSelectController _instance;
    public static ModeSelectController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<ModeSelectController>(); return _instance; } }

    public void display() {
        container.SetActive(true);
    }

    public void hide() {
        container.SetActive(false);
    }

    public void buttonModeClicked(int index) {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // The index is used unchecked, so it must lie within modes.
        ApplicationController.gameType = modes[index].gameType;
        ApplicationController.laneType = modes[index].laneType;
        LoadingController.display();
        // Both types are set before the load, so the game scene can read them from
        // ApplicationController's static fields.
        Application.LoadLevel("game");
    }

    public void buttonBackClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        MenuController.instance.hideActiveScreen();
        MenuController.menuState = MenuState.LEVELSELECT;
        MenuController.instance.displayActiveScreen();
    }
}
