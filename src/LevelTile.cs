using UnityEngine;

/// <summary>
/// A piece of road that LevelController lays ahead of the car.
/// </summary>
public class LevelTile : MonoBehaviour {

    public int tileType;
    public int[] nextTileTypes;
    public int minRepeat;
    public int maxRepeat;
    public float tileLength;
}
