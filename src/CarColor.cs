/*
 * A colour a car body can take; setColor applies color.
 */
using UnityEngine;

[System.Serializable]
public class CarColor {

    public int index;
    public Color color;
}
