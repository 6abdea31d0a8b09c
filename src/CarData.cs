using UnityEngine;

/// <summary>
/// One car's settings, an asset shared by ApplicationController.cars and the car's prefab.
/// </summary>
public class CarData : ScriptableObject {

    public string model;
    public int index;
    public CarTire[] availableTires;
    public CarColor[] availableColors;
    public CarDecal[] availableDecals;
    public bool hasExtraLife;
    public float upgradedMaxSpeed;
    public float upgradedBraking;
    public float upgradedHandling;
    public float upgradedAcceleration;
    public int engineSoundID;
    public float enginePitchModifier;
    public CarColor lastSelectedColor;
    public CarDecal lastSelectedDecal;
    public CarTire lastSelectedTire;
    public CarTire lowPolyTires;
    public bool iswholemodel;
}
