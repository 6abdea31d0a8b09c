/*
 * Reads player input every frame according to the selected control mode and acceleration mode, and
 * publishes the result in static fields (steeringAngle, isGasPressed, isBrakePressed) that other
 * code reads without holding a reference. UI buttons call the public handlers, which play a click
 * sound and raise static events for menus and game flow. Start must run before the other handlers,
 * because it loads the modes from DataController and picks currentMapping, which most handlers
 * dereference. OnEnable subscribes to settings, tutorial and screen-timer events, and OnDisable
 * removes those subscriptions. Update also drives the slow-motion bar's fill and colour from
 * GameController's remaining time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Controls all inputs:
/// * Join stick
/// * Accelerometer
/// * Raise buttons
/// * Steering Wheel
/// * In-game UI
/// </summary>
public class InputController : MonoBehaviour {

    /// <summary>
    /// Each UI action has a static event; invokers test for null first, since an event with no
    /// subscribers is null.
    /// </summary>
    public delegate void slowmotionPressedHandler();
    public static event slowmotionPressedHandler slowmotionPressed;
    public delegate void pausePressedHandler();
    public static event pausePressedHandler pausePressed;
    public delegate void highScoresPressedHandler();
    public static event highScoresPressedHandler highScoresPressed;
    public delegate void settingsPressedHandler();
    public static event settingsPressedHandler settingsPressed;
    public delegate void resumePressedHandler();
    public static event resumePressedHandler resumePressed;
    public delegate void homePressedHandler();
    public static event homePressedHandler homePressed;
    public delegate void restartPressedHandler();
    public static event restartPressedHandler restartPressed;

    public Transform carContainerTransform;
    public Transform carBodyTransform;

    public ControlMode controlMode;
    public AccelerationMode accelerationMode;

    public ControlModeMapping[] controlModeMappings; // a slowmotion bar, game object with controllers

    public ControlModeMapping currentMapping; // a slowmotion bar, game object with controllers

    public GameObject steeringWheelCameraGO;
    public Transform steeringWheelTransform;

    public GameObject pauseButtonGO;
    /// <summary>
    /// Written both by the button handlers and by Update, depending on the mode, so the last writer
    /// in a frame wins.
    /// </summary>
    public static bool isBrakePressed;
    public static bool isGasPressed;
    public static bool isSlowMotionActive;

    /// <summary>
    /// Set by UI pointer handlers and read only in Update, by the BUTTONS and STEERING_WHEEL
    /// branches.
    /// </summary>
    private static bool isSteerLeftPressed;
    private static bool isSteerPressed;
    private static bool isSteerRightPressed;

    /// <summary>
    /// Stays within -1 to 1 in every mode: axis input, clamps and MoveTowards targets all bound it.
    /// </summary>
    public static float steeringAngle;
    private static float steeringStartPositionX;

    private static InputController _instance;
    public static InputController instance {
        get {
            // Lazily finds and caches the first InputController in the scene on first access.
            if (_instance == null) _instance = GameObject.FindObjectOfType<InputController>();
            return _instance;
        }
    }

    /// <summary>
    /// Replaced in Start and on sensitivityChanged; it scales accelerometer tilt and the steering
    /// speed of the buttons.
    /// </summary>
    private float sensitivity = 0.5f;

    public Color slowMotionFullColor = new Color(72f / 255f, 157f / 255f, 36f / 255f);
    public Color slowMotionHalfColor = new Color(72f / 255f, 157f / 255f, 36f / 255f);
    public Color slowMotionEmptyColor = new Color(72f / 255f, 157f / 255f, 36f / 255f);

	public void brakePressed() { // apenas para botoes
		isBrakePressed = true;
        // Dims the sprite to 40% alpha as pressed feedback, and skips tinting when the current
        // mapping has no brake sprite.
        if (currentMapping.brakeSprite != null) {
		    currentMapping.brakeSprite.color = new Color (1f, 1f, 1f, 0.4f);
        }
	}

	public void brakeReleased() { // apenas para botoes
		isBrakePressed = false;
        if (currentMapping.brakeSprite != null) {
            currentMapping.brakeSprite.color = new Color (1f, 1f, 1f, 1f);
        }
	}

	void controlOrAccelerationChanged() {
		// Shared handler for both change events; it rereads both modes because the layout depends
		// on the pair.
		controlMode = DataController.instance.controlMode; //  carregado dataController
		accelerationMode = DataController.instance.accelerationMode;

		enableSelectedControlGameObject();
	}

    void enableSelectedControlGameObject() { // % a manutencao de SteeringCameraGO
        // Clears gas and brake so a held state from the previous layout does not carry into the
        // new one.
        isGasPressed = false;
        isBrakePressed = false;

		// Activates only the mapping that matches both modes and hides all others. If none
		// matches, currentMapping keeps its previous value. Every mapping's fill image is cached
		// here, so Update can find it later.
		foreach (ControlModeMapping cm in controlModeMappings) { // sempre tenta achar o currentMapping
			cm.slowMotionFGImage = cm.slowMotionFGGO.GetComponent<Image> ();

            if ((controlMode == cm.controlMode) && (accelerationMode == cm.accelerationMode)) {
                currentMapping = cm;
                cm.rootGO.SetActive (true);
            } else {
				cm.rootGO.SetActive (false);
            }
        }

        if (controlMode == ControlMode.STEERING_WHEEL) {
            steeringWheelCameraGO.SetActive(true);
        } else {
            steeringWheelCameraGO.SetActive(false);
        }
    }

	public void gasPressed() {
		isGasPressed = true;
		// Unlike brakePressed, this does not check for null, so every mapping used with gas
		// buttons needs a gasSprite.
		currentMapping.gasSprite.color = new Color(1f, 1f, 1f, 0.4f);
	}

	public void gasReleased() {
		isGasPressed = false;
		currentMapping.gasSprite.color = new Color(1f, 1f, 1f, 1f);
	}

	public void highScoresClicked() {
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK); // transfers to MenuSoundController
		if (highScoresPressed != null) highScoresPressed ();
	}

	public void homeClicked() {
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK); // transfers to MenuSoundController
        // Closes the native ad before listeners act on the home event.
        RiseSdk.Instance.CloseNativeAd(ApplicationController.SelectNativeAD_Tag); // transfers to any Click
        if (homePressed != null) homePressed();
    }

    void OnDisable() {

        // Removes exactly the handlers added in OnEnable, so the static events keep no reference
        // to a disabled or destroyed instance.
        DataController.controlChanged -= controlOrAccelerationChanged;
        DataController.accelerationChanged -= controlOrAccelerationChanged;
        DataController.sensitivityChanged -= sensitivityChanged;
        TutorialController.tutorialVisibilityChanged -= tutorialVisibilityChanged;
        InGameController.screenTimerBegan -= screenTimerBegan;
        InGameController.screenTimerEnded -= screenTimerEnded;
    }

    void OnEnable() {

        DataController.controlChanged += controlOrAccelerationChanged;
        DataController.accelerationChanged += controlOrAccelerationChanged;
        DataController.sensitivityChanged += sensitivityChanged;
        TutorialController.tutorialVisibilityChanged += tutorialVisibilityChanged;
        InGameController.screenTimerBegan += screenTimerBegan;
        InGameController.screenTimerEnded += screenTimerEnded;
    }

	public void pauseClicked() {
		// The ad calls run on every call, but the sound, the hiding and the event run only while
		// the pause button is visible, so a second press while paused does not raise pausePressed
		// again.
		RiseSdk.Instance.CloseBanner ();
        RiseSdk.Instance.ShowAd("pause");

        if (pauseButtonGO.activeSelf) {

            MenuSoundController.instance.playFromPool (AudioType.UI_CLICK); // transfers to MenuSoundController
            pauseButtonGO.SetActive (false);
            currentMapping.slowMotionBGGO.SetActive (false);
            currentMapping.slowMotionFGGO.SetActive (false);
            currentMapping.slowMotionClickArea.SetActive (false);

            if (pausePressed != null) pausePressed();
        }
    }

    public void restartClicked() {
        RiseSdk.Instance.ShowBanner(3);
        RiseSdk.Instance.CloseNativeAd(ApplicationController.SelectNativeAD_Tag);
        MenuSoundController.instance.playFromPool (AudioType.UI_CLICK); // transfers to MenuSoundController
        if (restartPressed != null) restartPressed();
    }

    public void resumeClicked() {
        RiseSdk.Instance.ShowBanner(3);
        MenuSoundController.instance.playFromPool (AudioType.UI_CLICK); // transfers to MenuSoundController
        if (resumePressed != null) resumePressed();
    }

    void screenTimerBegan() {

        // Hides the pause and slow-motion controls during a screen timer; screenTimerEnded shows
        // them again.
        pauseButtonGO.SetActive (false);
        currentMapping.slowMotionBGGO.SetActive (false);
        currentMapping.slowMotionFGGO.SetActive (false);
        currentMapping.slowMotionClickArea.SetActive (false);
    }

    void screenTimerEnded() {

        pauseButtonGO.SetActive (true);
        currentMapping.slowMotionBGGO.SetActive (true);
        currentMapping.slowMotionFGGO.SetActive (true);
        currentMapping.slowMotionClickArea.SetActive (true);

    }

    void sensitivityChanged(float newSensitivity) {
        sensitivity = newSensitivity;
    }

	public void settingsClicked() {
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK); // transfers to MenuSoundController
		if (settingsPressed != null) settingsPressed ();
	}

	public void slowmotionClicked() {
		if (slowmotionPressed != null) slowmotionPressed ();
	}

	void Start () {

        controlMode = DataController.instance.controlMode;
		accelerationMode = DataController.instance.accelerationMode;
        enableSelectedControlGameObject();

        sensitivity = DataController.instance.sensitivity;
	}

	public void steerDragged(BaseEventData pData) { // apenas para botoes e Steering wheel
		// The drag is measured relative to screen width. For example, a 54 px drag on a 1080 px
		// wide screen adds 54/1080*20 = 1.0, enough to go from centre to full lock.
		steeringAngle = Mathf.Clamp (steeringAngle + ((PointerEventData)pData).delta.x/Screen.width * 20f, -1f, 1f);
	}

	public void steerLeftPressed(bool isPressed) { // podemos deixar aqui, pois é de entrada
		isSteerLeftPressed = isPressed;
	}

	public void steerPressed(bool isPressed) { // apenas para botoes
		isSteerPressed = isPressed;
    }

	public void steerRightPressed(bool isPressed) { // podemos deixar aqui, pois é de entrada
		isSteerRightPressed = isPressed;
	}
	public void toggleCamera() {
        // Cycles between BACK and HOOD; any other mode becomes TOP.
        if (DataController.instance.cameraMode == CameraMode.BACK) {
            DataController.instance.cameraMode = CameraMode.HOOD;    
        } else if (DataController.instance.cameraMode == CameraMode.HOOD) {
            DataController.instance.cameraMode = CameraMode.BACK;    
        } else {
            DataController.instance.cameraMode = CameraMode.TOP;
        }
    }

    void tutorialVisibilityChanged(TutorialStep step) {

        // With no tutorial, all controls show. The SLOWMOTION step hides only pause and leaves the
        // slow-motion controls as they were. Any other step hides pause and shows slow motion.
        if (step == TutorialStep.NONE) {

            pauseButtonGO.SetActive (true);
            currentMapping.slowMotionBGGO.SetActive (true);
            currentMapping.slowMotionFGGO.SetActive (true);
            currentMapping.slowMotionClickArea.SetActive (true);

        } else if (step == TutorialStep.SLOWMOTION) {
            
            pauseButtonGO.SetActive (false);

        } else {

            pauseButtonGO.SetActive (false);
            currentMapping.slowMotionBGGO.SetActive (true);
            currentMapping.slowMotionFGGO.SetActive (true);
            currentMapping.slowMotionClickArea.SetActive (true);
        }
    }

	void Update() {

        if(Input.GetKeyDown(KeyCode.C))
            toggleCamera();

        // Escape is handled in priority order: close the tutorial, else go home from game over,
        // else handle the pause screen, else pause the game. An open revival panel is cancelled
        // first.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if (TutorialController.isOpen) {
                TutorialController.closeActiveTutorial();
            }
            else if (GameOverController.isOpen) {
                homeClicked();
            }
            else if (PauseController.isOpen) {
                if (GameController.instance!= null)
                {
                    if(  GameController.instance.revivalGo.activeSelf)
                    {
                       GameController.instance.CancelVideoToRive();
                       return;
                    }
                    // On the pause screen, a visible pause button leads to pauseClicked plus the
                    // SDK exit call; otherwise the game resumes.
                    if (InputController.instance.pauseButtonGO.activeSelf)
                    {
                       pauseClicked();
                       RiseSdk.Instance.OnExit();
                       return;
                    }
                    else
                    {
                       resumeClicked();
                    }
                }
            }
            else {
                if(  GameController.instance.revivalGo.activeSelf)
                {
                     GameController.instance.CancelVideoToRive();
                    return;
                }
                pauseClicked();
            }
        }

        if (controlMode == ControlMode.JOYSTICK) {
			steeringAngle = Input.GetAxis("Horizontal");

			if (Input.GetKeyDown(KeyCode.Space) && slowmotionPressed != null)
				slowmotionPressed();
			
			// In AUTO, gas stays on, and brake can be true at the same time while Vertical is
			// negative.
			if (accelerationMode == AccelerationMode.AUTO || (Input.GetAxis("Vertical") > 0)) {
				isGasPressed = true;
			} else {
				isGasPressed = false;
			}
			
			if ((Input.GetAxis("Vertical") < 0)) {
				isBrakePressed = true;
			} else {
				isBrakePressed = false;
			}
			
        } else if (controlMode == ControlMode.ACCELEROMETER) {
			// For example, a tilt of 0.8 with sensitivity 0.5 gives 0.4, and a tilt of 3 would
			// clamp to 1. Gas is only forced on in AUTO; otherwise the gas buttons set it.
			steeringAngle = Mathf.Clamp( Input.acceleration.x * sensitivity, -1f, 1f);

			if (accelerationMode == AccelerationMode.AUTO) {
				isGasPressed = true;
			}

        } else if (controlMode == ControlMode.BUTTONS) {
			if (isSteerLeftPressed) {
				// The rate is 2*sensitivity per second, so at 0.5 full lock from centre takes one
				// second. Releasing recentres at 20 per second, which takes about 0.05 s.
				steeringAngle = Mathf.MoveTowards(steeringAngle, -1f, 2f*sensitivity * Time.deltaTime);
			} else if (isSteerRightPressed) {
				steeringAngle = Mathf.MoveTowards(steeringAngle, 1f, 2f*sensitivity * Time.deltaTime);
			} else {
				steeringAngle = Mathf.MoveTowards(steeringAngle, 0f, 20f * Time.deltaTime);
			}

			if (accelerationMode == AccelerationMode.AUTO) {
				isGasPressed = true;
			}
		} else if (controlMode == ControlMode.STEERING_WHEEL) {

			if (!isSteerPressed) {
				// Dragging moves the angle through steerDragged; once released, the wheel returns
				// to centre at 5 units per second.
				steeringAngle = Mathf.MoveTowards(steeringAngle, 0f, 5f * Time.deltaTime);
			} 

			// The wheel graphic turns -60 degrees per unit, so an angle of ±1 shows as ∓60
			// degrees.
			steeringWheelTransform.localEulerAngles = new Vector3(0f, 0f, (-60f * steeringAngle));

			if (accelerationMode == AccelerationMode.AUTO) {
				isGasPressed = true;
			}
        }
        
        // Without a cached fill image for this mapping, the bar update is skipped.
        if (currentMapping.slowMotionFGImage == null ) return;
         
        // The fill scales with the remaining-time ratio; for example, half the time left gives
        // 0.367.
        currentMapping.slowMotionFGImage.fillAmount = 0.734f * GameController.slowmotionTimeLeft / GameController.slowmotionTotalTime;

        // Below half, the colour lerps from empty to half with t = ratio*2, so a ratio of 0.25
        // gives t = 0.5. Above half, it lerps from half to full with t = ratio*2-1, so 0.75 gives
        // 0.5. Both meet at the half colour at 0.5.
        if (GameController.slowmotionTimeLeft/GameController.slowmotionTotalTime < 0.5f) {
            currentMapping.slowMotionFGImage.color = Color.Lerp(slowMotionEmptyColor, slowMotionHalfColor, (GameController.slowmotionTimeLeft/GameController.slowmotionTotalTime) * 2f);
        } else {
            currentMapping.slowMotionFGImage.color = Color.Lerp(slowMotionHalfColor, slowMotionFullColor, (GameController.slowmotionTimeLeft * 2f/ GameController.slowmotionTotalTime) - 1f);
        }
	}
}
