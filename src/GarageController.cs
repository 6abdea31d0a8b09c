/*
 * Runs the car selection screen. carIndex points into ApplicationController's car list, and the
 * car property reads through it. The preview fields hold the colour, decal and tyre being tried.
 * buttonCancelClicked reloads them from the car's last selected items whenever the screen opens or
 * the car changes. Item buttons change only the previews and labels, buttonBuyClicked_purByVideo
 * copies the previews onto the car, and the race button records the chosen car and moves the menu
 * to level selection.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage: picks the car and previews its colours, decals and tyres. A previewed item becomes
/// the car's own only through the reward video; cancel drops the previews.
/// </summary>
public class GarageController : MonoBehaviour {
    public GameObject container;
    public GameObject NetWorking;
    public Text carLabel;
    public Text itemsLabel;
    public static TouchScreenKeyboard keyboard;

    private int carIndex;
    /// <summary>
    /// These hold choices not yet written to the car, and every open, cancel or car change replaces
    /// them with the car's own.
    /// </summary>
    private CarColor previewColor;
    private CarDecal previewDecal;
    private CarTire previewTire;

    static GarageController _instance;
    public static GarageController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<GarageController>(); return _instance; } }

    CarData car { get { return ApplicationController.instance.cars[carIndex]; } }

    public void display() {
        MenuController.menuState = MenuState.CARSELECT;
        container.SetActive(true);
        buttonCancelClicked();
    }

    public void hide() {
        container.SetActive(false);
    }

    public void buttonCancelClicked() {
        previewColor = car.lastSelectedColor;
        previewDecal = car.lastSelectedDecal;
        previewTire = car.lastSelectedTire;
        updateLabels();
    }

    public void displayCarModel(string model) {
        // The index is used unchecked through car, so the model must map to a car in the list,
        // since IndexOf gives -1 when nothing matches.
        carIndex = ApplicationController.instance.cars.IndexOf(ApplicationController.getCarWithModel(model));
        buttonCancelClicked();
    }

    public void buttonNextCarClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // This wraps past the end: with 4 cars, index 3 becomes (3 + 1) % 4 = 0.
        carIndex = (carIndex + 1) % ApplicationController.instance.cars.Count;
        buttonCancelClicked();
    }

    public void buttonPreviousCarClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Adding Count before subtracting keeps the operand non-negative, so with 4 cars index 0
        // becomes (0 + 4 - 1) % 4 = 3 instead of -1.
        carIndex = (carIndex + ApplicationController.instance.cars.Count - 1) % ApplicationController.instance.cars.Count;
        buttonCancelClicked();
    }

    public void buttonColorClicked(int index) {
        // The index must lie within this car's availableColors, and the same holds for decals and
        // tyres below.
        previewColor = car.availableColors[index];
        updateLabels();
    }

    public void buttonDecalClicked(int index) {
        previewDecal = car.availableDecals[index];
        updateLabels();
    }

    public void buttonTireClicked(int index) {
        previewTire = car.availableTires[index];
        updateLabels();
    }

    public void buttonBuyByVideoClicked() {
        // This only requests the video, so the previews stay unapplied here.
        ApplicationController.instance.WatchVideo(VideoTypeReward.GetCarItem);
    }

    // The reward of the GetCarItem video: the previewed items become the car's selected ones.
    public void buttonBuyClicked_purByVideo() {
        car.lastSelectedColor = previewColor;
        car.lastSelectedDecal = previewDecal;
        car.lastSelectedTire = previewTire;
        MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
        updateLabels();
    }

    public void buttonRaceClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Both the index and the model name are recorded for the race.
        ApplicationController.curentcarindex = carIndex;
        ApplicationController.selectedCar = car.model;
        MenuController.instance.hideActiveScreen();
        MenuController.menuState = MenuState.LEVELSELECT;
        MenuController.instance.displayActiveScreen();
    }

    void updateLabels() {
        carLabel.text = car.model;
        itemsLabel.text = "colour " + previewColor.index + ", decal " + previewDecal.index + ", tyre " + previewTire.index;
    }
}
