/*
 * Builds an endless track along z from a pool of level tiles. Start applies fog and lighting,
 * clones every scene tile into the pool, then resets. While the game is starting or in play,
 * Update places tiles ahead of the car and returns tiles that have passed the camera. getNextTile
 * repeats a tile type a random number of times before switching to one of that tile's allowed next
 * types. When the pool lacks a needed type, an active tile of that type is cloned.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls the level to be rendered.
/// </summary>
public class LevelController : MonoBehaviour {
    public Texture2D skyboxTexture;
    public Color fogColor;
    public Color ambientLight;
    public float FogDensity;
    public List<LevelTile> activeTiles;
    public List<LevelTile> usableTiles;

	private Transform _carTransform;
	private static LevelController _instance;
	public static LevelController instance {
	    get {
		    if (_instance == null) _instance = GameObject.FindObjectOfType<LevelController>();
		    return _instance;
	    }
    }

    /// <summary>
    /// Holds the z where the last tile was placed, not that tile's far end.
    /// </summary>
    private float currentZEnd = -20f;
    private int currentRepeatCount;
    private int totalRepeatCount;

    public Color adjustedColor(Color originalColor) {
        return originalColor;
    }

    LevelTile getLastTile() {
        return activeTiles[activeTiles.Count - 1];
    }

    LevelTile getNextTile() {
		// On an empty track the first pooled tile is used, and the repeat counters are left
		// unchanged.
		if (activeTiles.Count == 0) {
			return usableTiles [0];
		}

		LevelTile currentTile = getLastTile ();

		if (currentRepeatCount < totalRepeatCount) {
			return getUsableTileWithType(currentTile.tileType);
		}

		LevelTile nextTile = getNextTilewithTypes (currentTile.nextTileTypes);

		if (nextTile == null) {
			nextTile = getUsableTileWithType (currentTile.tileType);
		}

		// Random.Range with ints excludes the maximum, so minRepeat 1 and maxRepeat 4 give 1 to 3.
		// The counter restarts at 0, and prepareNewTile then counts this tile as 1.
		totalRepeatCount = Random.Range (nextTile.minRepeat, nextTile.maxRepeat);
		currentRepeatCount = 0;	

		return nextTile;
	}

    LevelTile getNextTilewithTypes(int[] tileTypes) {

        // Shuffles the tile's own nextTileTypes array in place, so the order persists between
        // calls.
        for (int i = 0; i < tileTypes.Length; i++) {
            int tmp = tileTypes[i];
            int r = Random.Range(i, tileTypes.Length);
            tileTypes[i] = tileTypes[r];
            tileTypes[r] = tmp;
        }

        foreach (int tileType in tileTypes) {

            foreach (LevelTile tile in usableTiles) {
                if (tile.tileType == tileType) {
                    return tile;
                }
            }
        }

        // This fallback scans active tiles in their order and clones the first one matching any
        // listed type, not the type that came first in the shuffle.
        foreach (LevelTile tile in activeTiles) {

            foreach (int tileType in tileTypes) {

                if (tile.tileType == tileType) {

                    GameObject newTileGO = Instantiate(tile.gameObject) as GameObject;
                    newTileGO.name = tile.name;
                    newTileGO.transform.SetParent(this.transform, false);
                    usableTiles.Add(newTileGO.GetComponent<LevelTile>());

                    return newTileGO.GetComponent<LevelTile>();
                }
            }
        }

        // Null means no tile of any listed type exists in either list; getNextTile then falls back
        // to the current type.
        return null;
    }

    LevelTile getUsableTileWithType(int tileType) {

        foreach (LevelTile tile in usableTiles) {
            if (tile.tileType == tileType) {
                return tile;
            }
        }

        foreach (LevelTile tile in activeTiles) {
            if (tile.tileType == tileType) {

                GameObject newTileGO = Instantiate(tile.gameObject) as GameObject;
                newTileGO.name = tile.name;
                newTileGO.transform.SetParent(this.transform, false);
                usableTiles.Add(newTileGO.GetComponent<LevelTile>());

                return newTileGO.GetComponent<LevelTile>();
            }
        }

        return null;
    }

    void prepareNewTile() {

		// make next tile

		LevelTile usableTile = getNextTile();
        currentRepeatCount++;

        usableTiles.Remove(usableTile);

		float newCurrentZEnd = 0;

		if (activeTiles.Count > 0) {	
			// Each tile goes at the previous placement z plus the last tile's length. For example,
			// from -20 with lengths of 50, tiles land at 30, then 80.
			newCurrentZEnd = activeTiles [activeTiles.Count - 1].tileLength + currentZEnd;
		} else {
			newCurrentZEnd = -20f;
		}

		currentZEnd = newCurrentZEnd;

        activeTiles.Add(usableTile);
        usableTile.transform.position = new Vector3(0f, -0.01f, newCurrentZEnd);
    }

    public void resetLevel() {

		// Returns every active tile to the pool and parks all tiles at z -2000, out of view.
		foreach (LevelTile tile in activeTiles) {
			usableTiles.Add(tile);
		}
        activeTiles.Clear();

        foreach(LevelTile tile in usableTiles) {
            tile.transform.position = new Vector3(0f, -0.01f, -2000f);
        }

		currentZEnd = 0;
    }

    void Start() {
        RenderSettings.fogMode = FogMode.Exponential;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = FogDensity;
        RenderSettings.ambientLight = ambientLight;

        _carTransform = CarController.instance.transform;

        List<LevelTile> tilesToClone = new List<LevelTile>();
        // Clones are collected separately and added after the loop, because adding to usableTiles
        // while enumerating it would throw.
        foreach (LevelTile tile in GetComponentsInChildren<LevelTile>()) {
            usableTiles.Add(tile);
        }

        foreach (LevelTile tile in usableTiles) {
            // Each tile gets at least two clones, or maxRepeat clones if that is larger, so
            // repeats rarely need cloning at runtime.
            for (int i = 0; i < Mathf.Max(tile.maxRepeat, 2); i++) {

                GameObject newTileGO = Instantiate(tile.gameObject) as GameObject;
                newTileGO.name = tile.name;
                newTileGO.transform.SetParent(this.transform, false);
                tilesToClone.Add(newTileGO.GetComponent<LevelTile>());

                Debug.Log("obj2NGUI_pos=" + newTileGO.transform.localPosition);
            }
        }

        foreach(LevelTile tile in tilesToClone) {
            usableTiles.Add(tile);
        }

        resetLevel();
    }

    void Update() {
        if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.STARTING) {
            if (CarController.instance != null) {

                // Keeps placing tiles until the last placement is 250 units ahead of the car.
                while (currentZEnd < _carTransform.position.z + 250f) {	
                    prepareNewTile();
                }

                // Recycles the oldest tile once its end is behind the camera's near limit, always
                // keeping at least one tile.
                while (activeTiles.Count > 1 && (activeTiles[0].transform.position.z + activeTiles[0].tileLength < CameraController.instance.cameraNearLimit)) {
                    usableTiles.Add(activeTiles[0]);
                    activeTiles.RemoveAt(0);
                }

            }
        }
    }
}
