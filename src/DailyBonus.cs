using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day slot of the daily bonus panel; bonusForDay also uses it for the day's reward.
/// </summary>
[System.Serializable]
public class DailyBonus {

    public int coins;
    public int tickets;
    public Text dayLabel;
    public Text giftLabel;
    public Text waitTimeLeftLabel;
    public GameObject giftTicketMultiple;
    public GameObject giftTicketSmall;
    public GameObject giftTicketBig;
    public GameObject giftCoinBig;
    public GameObject giftCoinSmall;
    public GameObject claimButtonGO;
    public GameObject DoubleVideo;
    public GameObject claimedGO;
    public GameObject waitGO;
}
