// The game's enums, at global scope as the scripts use them.
namespace GameLists { }

/// <summary>
/// This is read from ApplicationController.gameType, where TIME_ATTACK is the only value that makes
/// InGameController show the time-left label.
/// </summary>
public enum GameType { ENDLESS, TIME_ATTACK, FREE_RIDE }

public enum LaneType { ONE_WAY, TWO_WAY }

/// <summary>
/// The garage requests GetCarItem to apply its previewed items.
/// </summary>
public enum VideoTypeReward { FreeCoin, GetCarItem, Revive, DoubleGameOver, DoubleBonus, GetLevelByVIDEO }

public enum ScreenRatio { Config2_1, Config16_9, Config8_5, Config3_2, Config4_3 }

/// <summary>
/// MenuSoundController plays every pool whose type matches, so one value can sound several pools.
/// </summary>
public enum AudioType { UI_CLICK, UI_PURCHASE, COIN_COUNTING }

/// <summary>
/// PopupController gives YELLOW yellow text and any other value gray.
/// </summary>
public enum PopupButtonColor { YELLOW, GRAY }

public enum CarStatus { NORMAL, CRASHED }

public enum GameStatus { STARTING, INGAME, PAUSED, GAMEOVER }

public enum TaskAfterSignIn { NONE, DISPLAYQUEST, DISPLAYLEADERBOARDS, DISPLAYACHIEVEMENTS }

public enum ControlMode { SWIPE, BUTTONS, ACCELEROMETER, STEERING_WHEEL, JOYSTICK }

public enum AccelerationMode { AUTO, MANUAL }

public enum CameraMode { BACK, HOOD, TOP }

public enum MenuState { PLAYNOWSCREEN, CARSELECT, LEVELSELECT, MODESELECT, INGAME }

public enum TutorialStep { NONE, CONTROLS, HIGHSPEED, SLOWMOTION }

/// <summary>
/// EXTRA_TIME is the only value, and it is the trigger type ExtraTimeController looks for on each
/// active tile.
/// </summary>
public enum TriggerType { EXTRA_TIME }
