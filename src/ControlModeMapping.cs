using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen controls of one control mode and acceleration mode pair.
/// </summary>
[System.Serializable]
public class ControlModeMapping {

    public GameObject rootGO;
    public GameObject slowMotionBGGO;
    public GameObject slowMotionFGGO;
    public GameObject slowMotionClickArea;
    public Image slowMotionFGImage;
    public Image gasSprite;
    public Image brakeSprite;
    public ControlMode controlMode;
    public AccelerationMode accelerationMode;
}
