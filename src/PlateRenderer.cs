using UnityEngine;

/// <summary>
/// Makes the licence-plate texture that the car shows.
/// </summary>
public class PlateRenderer : MonoBehaviour {
    public Texture2D texture;

    static PlateRenderer _instance;
    public static PlateRenderer instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<PlateRenderer>(); return _instance; } }
}
