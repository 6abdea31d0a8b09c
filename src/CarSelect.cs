using UnityEngine;

/// <summary>
/// The car prefabs of the race, by car index.
/// </summary>
public class CarSelect : MonoBehaviour {
    public GameObject[] CarPrefab;

    static CarSelect _instance;
    public static CarSelect Instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<CarSelect>(); return _instance; } }
}
