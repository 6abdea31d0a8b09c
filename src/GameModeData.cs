/*
 * Serializable settings tying a mode's game and lane type to its object and high-score label.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class GameModeData
{
    public GameObject go;
    public Text highScoreLabel;

    public GameType gameType;
    public LaneType laneType;
}
