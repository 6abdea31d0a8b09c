/*
 * Each LateUpdate moves the camera to the car's position plus the offset and pitch of the camera
 * mode stored in DataController, then records the camera's z in cameraNearLimit. resetCamera runs
 * that same step at once.
 */
using UnityEngine;

/// <summary>
/// Follows the car in DataController's camera mode. Tiles behind cameraNearLimit are recycled.
/// </summary>
public class CameraController : MonoBehaviour {
    public float cameraNearLimit = -10f;
    public Vector3 backOffset = new Vector3(0f, 3f, -7f);
    public Vector3 hoodOffset = new Vector3(0f, 1.2f, 0.5f);
    public Vector3 topOffset = new Vector3(0f, 25f, 0f);

    static CameraController _instance;
    public static CameraController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<CameraController>(); return _instance; } }

    public void resetCamera() {
        LateUpdate();
    }

    void LateUpdate() {
        CameraMode mode = DataController.instance.cameraMode;
        transform.position = CarController.instance.transform.position + (mode == CameraMode.BACK ? backOffset : mode == CameraMode.HOOD ? hoodOffset : topOffset);
        // Pitch is 15 degrees for BACK, 0 for HOOD and 90 for any other mode, which looks straight
        // down with the top offset.
        transform.rotation = Quaternion.Euler(mode == CameraMode.BACK ? 15f : mode == CameraMode.HOOD ? 0f : 90f, 0f, 0f);
        cameraNearLimit = transform.position.z;
    }
}
