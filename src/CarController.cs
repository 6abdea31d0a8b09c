/*
 * Awake caches carData and finds the flare controller; Start prepares the flares, resets the car
 * and calls GameController.carReady. Every Update changes speed and position from
 * InputController's state. Driving happens only while the game is in play and the car is normal,
 * but a crashed car still slows down. The set methods change the body, plate and wheels.
 */
using UnityEngine;

/// <summary>
/// The player's car: driven by InputController, speed in km/h, z grows by speed * speedFactor.
/// </summary>
public class CarController : MonoBehaviour {
    public CarData carData;
    public CachedCarData cachedCarData;
    public bool hasExtraLife;
    public float currentSpeed;
    public float currentStrafeSpeed;
    /// <summary>
    /// At 100 km/h the car gains 100 * 0.28 = 28 units of z per second.
    /// </summary>
    public float speedFactor = 0.28f;
    public float roadHalfWidth = 6f;
    public float startX = 1.75f;
    public MeshRenderer body;
    public Transform[] wheels;
    public MeshRenderer plate;

    GameFlareController flareController;
    bool isBraking;

    static CarController _instance;
    public static CarController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<CarController>(); return _instance; } }

    void Awake() {
        // Built in Awake so it is ready when Start calls resetCar.
        cachedCarData = new CachedCarData(carData);
        flareController = GetComponent<GameFlareController>();
    }

    void Start() {
        flareController.prepare();
        resetCar();
        GameController.instance.carReady();
    }

    public void setColor(CarColor color) {
        // Renderer.material gives this renderer its own copy, so the prefab's shared material is
        // not changed.
        body.material.color = color.color;
    }

    public void setDecal(CarDecal decal) {
        body.material.mainTexture = decal.texture;
    }

    public void setTires(CarTire tire) {
        foreach (Transform wheel in wheels) {
            GameObject model = Instantiate(tire.model) as GameObject;
            model.transform.SetParent(wheel, false);
        }
    }

    public void setPlate(MeshRenderer plateRenderer) {
        plateRenderer.material.mainTexture = PlateRenderer.instance.texture;
    }

    public void resetCar() {
        transform.position = new Vector3(startX, 0f, 0f);
        currentSpeed = 0;
        // Handling is the strafe speed: with the sedan's 6, a steering angle of 1 moves x by 6
        // units per second.
        currentStrafeSpeed = cachedCarData.upgradedHandling;
        hasExtraLife = cachedCarData.hasExtraLife;
        brake(false);
    }

    public void realignCar() {
        GameController.carStatus = CarStatus.NORMAL;
    }

    public void stopCar() {
        currentSpeed = 0;
        brake(false);
    }

    void brake(bool isOn) {
        isBraking = isOn;
        flareController.toggle(isOn);
    }

    void Update() {
        // A crash slows the car by 200 km/h per second before the status check, so this runs in
        // any game status.
        if (GameController.carStatus == CarStatus.CRASHED) currentSpeed = Mathf.MoveTowards(currentSpeed, 0f, 200f * Time.deltaTime);
        if (GameController.gameStatus != GameStatus.INGAME || GameController.carStatus != CarStatus.NORMAL) return;
        bool braking = InputController.isBrakePressed;
        if (braking) {
            currentSpeed = Mathf.MoveTowards(currentSpeed, 0f, cachedCarData.upgradedBraking * Time.deltaTime);
        } else if (InputController.isGasPressed || InputController.instance.accelerationMode == AccelerationMode.AUTO) {
            currentSpeed = Mathf.MoveTowards(currentSpeed, cachedCarData.upgradedMaxSpeed, cachedCarData.upgradedAcceleration * Time.deltaTime);
        } else {
            currentSpeed = Mathf.MoveTowards(currentSpeed, 0f, 10f * Time.deltaTime);
        }
        // Brake lights are switched only when the braking state changes.
        if (braking != isBraking) brake(braking);
        Vector3 p = transform.position;
        p.x = Mathf.Clamp(p.x + InputController.steeringAngle * currentStrafeSpeed * Time.deltaTime, -roadHalfWidth, roadHalfWidth);
        p.z += currentSpeed * speedFactor * Time.deltaTime;
        transform.position = p;
    }
}
