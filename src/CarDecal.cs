/*
 * A decal texture; CarController.setDecal puts it on the body.
 */
using UnityEngine;

[System.Serializable]
public class CarDecal {

    public int index;
    public Texture2D texture;
}
