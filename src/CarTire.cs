/*
 * A tire prefab; setTires places one copy under each wheel.
 */
using UnityEngine;

[System.Serializable]
public class CarTire {

    public int index;
    public GameObject model;
}
