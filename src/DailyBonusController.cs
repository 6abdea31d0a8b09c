/*
 * Runs the daily login bonus panel, which is a four-day streak whose rewards grow by day.
 * calculateBonus compares today's date with the stored next bonus date to pick the streak day and
 * decide whether a claim is open. updateDays fills four day views from that result. A claim
 * through succeed credits the reward, moves the next date to tomorrow and closes the panel.
 * Persisted state lives in DataController, and dates come from UnbiasedTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class DailyBonusController : MonoBehaviour
{
    public GameObject container;

    public List<DailyBonus> dailyBonuses;
    static DailyBonusController _instance;

    public bool canClaim;
    private float lastUpdate;
    private int nextBonusDayNumber;

    /// <summary>
    /// Days above 3 all return 7000 coins and 2 tickets, so the streak keeps giving that reward
    /// once it reaches day 4.
    /// </summary>
    private DailyBonus bonusForDay(int daynumber)
    {
        DailyBonus bonus = new DailyBonus();

        if (daynumber == 1)
        {
            bonus.coins = 0;
            bonus.tickets = 1;
            return bonus;
        }

        if (daynumber == 2)
        {
            bonus.coins = 2000;
            bonus.tickets = 1;
            return bonus;
        }

        if (daynumber == 3)
        {
            bonus.coins = 5000;
            bonus.tickets = 1;
            return bonus;
        }

        bonus.coins = 7000;
        bonus.tickets = 2;
        return bonus;
    }
   
    public void buttonClaimNowClicked()
    {
        succeed();
    }

    public void buttonClaimDoubleVideo()
    {
        ApplicationController.instance.WatchVideo(VideoTypeReward.DoubleBonus);
    }

    
    /// <summary>
    /// Rechecks eligibility first, so a repeated click on the same day credits nothing. When
    /// IsDouble is true both coins and tickets are doubled; on day 2 that gives 4000 coins and 2
    /// tickets.
    /// </summary>
    public void succeed(bool IsDouble = false)
    {
        calculateBonus();

        if (canClaim)
        {
            DataController.instance.lastClaimedDailyBonusDayNumber = nextBonusDayNumber;
            DataController.instance.nextBonusDate = (UnbiasedTime.Instance.Now().Date).AddDays(1);
            DailyBonus bonus = bonusForDay(nextBonusDayNumber);
            if (IsDouble)
            {
                DataController.instance.coins = DataController.instance.coins + (bonus.coins * 2);
                DataController.instance.tickets = DataController.instance.tickets + (bonus.tickets * 2);
            }
            else
            {
                DataController.instance.coins = DataController.instance.coins + bonus.coins;
                DataController.instance.tickets = DataController.instance.tickets + bonus.tickets;
            }

            // updateDays reruns calculateBonus. Because today is now before the new next date,
            // canClaim turns false, so the red point below is switched off after a successful
            // claim.
            updateDays();
            hide();

            if (bonus.coins > 0)
            {
                MenuSoundController.instance.playFromPool(AudioType.COIN_COUNTING);
                SharedMenusController.playCoinParticles();
            }

            if (bonus.tickets > 0)
            {
                MenuController.playTicketParticles(bonus.tickets);
            }
        }
        if (canClaim)
            MenuController.instance.freeRewardRedPoint.SetActive(true);
        else
            MenuController.instance.freeRewardRedPoint.SetActive(false);
    }

    public void buttonCloseClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        hide();
    }

    /// <summary>
    /// Today equal to the next date means the streak continues. For example, with day 2 claimed
    /// last, day 3 is now claimable. Today before the next date keeps the same day number but
    /// blocks the claim.
    /// </summary>
    private void calculateBonus()
    {
        if (UnbiasedTime.Instance.Now().Date == DataController.instance.nextBonusDate.Date)
        {
            nextBonusDayNumber = DataController.instance.lastClaimedDailyBonusDayNumber + 1;
            canClaim = true;
        }
        else if (UnbiasedTime.Instance.Now().Date < DataController.instance.nextBonusDate.Date)
        {
            canClaim = false;
            nextBonusDayNumber = DataController.instance.lastClaimedDailyBonusDayNumber + 1;
        }
        else if (UnbiasedTime.Instance.Now().Date > DataController.instance.nextBonusDate.Date)
        {
            nextBonusDayNumber = 1;
            DataController.instance.nextBonusDate = UnbiasedTime.Instance.Now().Date;
            DataController.instance.lastClaimedDailyBonusDayNumber = 0;
            canClaim = true;
        }

    }

    public static void display()
    {
        // Runs through the instance because a coroutine needs a MonoBehaviour to host it.
        instance.StartCoroutine(instance.displayDelayed());
    }

    public IEnumerator displayDelayed()
    {
        yield return new WaitForEndOfFrame();
        container.SetActive(true);
    }

    /// <summary>
    /// Reading this is not side-effect free. It can reset the stored streak and date through
    /// calculateBonus.
    /// </summary>
    public static bool canClaimBonus
    {
        get
        {
            instance.calculateBonus();
            return instance.canClaim;
        }
    }

    public void hide()
    {
        container.SetActive(false);

        // Closing always hands control to the next queued startup action, whether the panel closed
        // by claim or by button.
        MenuController.executeNextStartupAction();
    }

    public static DailyBonusController instance
    {
        get
        {
            if (_instance == null)
            {
                // The lookup is cached after the first non-null find, so later reads skip the
                // scene search.
                _instance = GameObject.FindObjectOfType<DailyBonusController>();
            }

            return _instance;
        }
    }

    public static bool isOpen
    {
        get
        {
            return instance.container.activeSelf;
        }
    }

    void Start()
    {
        updateDays();
    }

    void Update()
    {
        // While the panel is open, the views refresh at most once per second so the countdown
        // labels tick.
        if (isOpen)
        {
            if (lastUpdate < Time.time - 1)
            {
                lastUpdate = Time.time;
                updateDays();
            }
        }

        // Runs every frame, whether or not the panel is open, passing whether any claim button is
        // currently visible.
        MenuController.instance.PlayAnimation(updatebuttonstate());
    }
    public bool updatebuttonstate()
    {
        foreach (DailyBonus bonus in dailyBonuses)
        {
            if (bonus.claimButtonGO.activeSelf)
            {
                return true;
            }
        }
        return false;
    }
    private void updateDays()
    {
        calculateBonus();
        // Shows the last claimed day plus the next three. If next is day 3, days 2 to 5 are shown.
        // On day 1 the window starts at 1, so no claimed row appears. dailyBonuses needs at least
        // four entries.
        int firstDay = Mathf.Max(nextBonusDayNumber - 1, 1);

        int j = 0;
        for (int i = firstDay; i < firstDay + 4; i++)
        {
            DailyBonus view = dailyBonuses[j];
            DailyBonus bonus = bonusForDay(i);

            view.dayLabel.text = string.Format(ScriptLocalization.day, i);
            string gift = string.Empty;

            if (bonus.tickets > 0)
            {
                gift += string.Format(ScriptLocalization.bonus_ticket, bonus.tickets);
                // The ticket art is chosen by reward size. More than one ticket uses the multiple
                // art. A single ticket uses the small art when coins come with it, and the big art
                // when the ticket is alone.
                if (bonus.tickets > 1)
                {
                    gift += "S";
                    view.giftTicketMultiple.SetActive(true);
                    view.giftTicketSmall.SetActive(false);
                    view.giftTicketBig.SetActive(false);
                }
                else
                {
                    if (bonus.coins > 0)
                    {
                        view.giftTicketMultiple.SetActive(false);
                        view.giftTicketSmall.SetActive(true);
                        view.giftTicketBig.SetActive(false);
                    }
                    else
                    {
                        view.giftTicketMultiple.SetActive(false);
                        view.giftTicketSmall.SetActive(false);
                        view.giftTicketBig.SetActive(true);
                    }
                }

            }
            else
            {
                view.giftTicketMultiple.SetActive(false);
                view.giftTicketSmall.SetActive(false);
                view.giftTicketBig.SetActive(false);
            }

            if (bonus.coins > 0)
            {
                // Only amounts above 2000 use the big coin art, so day 2 shows the small one.
                if (bonus.coins > 2000)
                {
                    view.giftCoinBig.SetActive(true);
                    view.giftCoinSmall.SetActive(false);
                }
                else
                {
                    view.giftCoinSmall.SetActive(true);
                    view.giftCoinBig.SetActive(false);
                }
                gift += string.Format("\n<color=\"#ffd800\">" + ScriptLocalization.bonus_coin + "</color>", bonus.coins.ToString("N0"));
            }
            else
            {
                view.giftCoinSmall.SetActive(false);
                view.giftCoinBig.SetActive(false);
            }

            view.giftLabel.text = gift;

            // The next day falls to the waiting branch below when canClaim is false.
            if (i == nextBonusDayNumber && canClaim)
            {
                view.claimButtonGO.SetActive(true);
                view.DoubleVideo.SetActive(true);
                view.claimedGO.SetActive(false);
                view.waitGO.SetActive(false);
            }
            else if (i < nextBonusDayNumber)
            {
                view.claimButtonGO.SetActive(false);
                view.DoubleVideo.SetActive(false);
                view.claimedGO.SetActive(true);
                view.waitGO.SetActive(false);
            }
            else
            {
                // Each later day unlocks one day after the one before it. With next day 3 not yet
                // claimable, day 4 counts down to the next date plus one day. Hours fold in whole
                // days, so the label can exceed 24.
                TimeSpan timeLeft = DataController.instance.nextBonusDate.Date.AddDays(i - nextBonusDayNumber) - UnbiasedTime.Instance.Now();
                view.claimButtonGO.SetActive(false);
                view.DoubleVideo.SetActive(false);
                view.claimedGO.SetActive(false);
                view.waitGO.SetActive(true);
                view.waitTimeLeftLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours + timeLeft.Days * 24, timeLeft.Minutes, timeLeft.Seconds);
            }
            j++;
        }
    }
}
