/*
 * Keeps a gatcha button's countdown, free highlight and price in step with the player's gatcha
 * state. OnUpdateView refreshes all three and runs again on player updates, start, enable and app
 * resume. While the next free time is in the future, it restarts a one-second coroutine that
 * redraws the remaining time and switches to the free text once that time is reached.
 */
using System;
using System.Collections;
using UnityEngine;

public class GatchaTimer : Control
{
    public SpriteLabel timer;
    public Price price;
    public GameObject blinkFrame;
    
    public bool inMainMenu = false;

    private DateTime nextTime;

    private void Awake()
    {
        CD.updatePlayer += OnUpdateView;
    }

    void OnDestroy()
    {
        CD.updatePlayer -= OnUpdateView;
    }

    private void Start()
    {
        OnUpdateView();
        base.Start();
    }

    void OnEnable()
    {
        OnUpdateView();
    }

    private void SetGatchaPrice()
    {
        if (price != null)
        {
            price.SetPrice(CD.player.gatchaInfo.IsGatchaFree() ? new Model.Price(0, 0) : new Model.Price(CD.player.gatchaInfo.gatchaPrice.gold, CD.player.gatchaInfo.gatchaPrice.crystals));
        }
    }

    public static UnityEngine.Sprite GetCubeIconSprite()
    {
        // playingCount % 6 + 1 cycles through sprite sheets 1 to 6, e.g. count 7 loads cubes_2;
        // the first sprite at that path is used.
        string gatchaSpriteName = "Textures/Icons/Gatcha/cubes_" + (CD.player.gatchaInfo.playingCount % 6 + 1).ToString();
        return Resources.LoadAll<UnityEngine.Sprite>(gatchaSpriteName)[0];
    }

    private void SetGatchaPriceFree()
    {
        if (price != null)
        {
            price.SetPrice(new Model.Price(0, 0));
        }
    }

    public void OnUpdateView()
    {
        nextTime = CD.player.gatchaInfo.nextTime;

        timer.Text = string.Empty;

        blinkFrame.SetActive(CD.player.gatchaInfo.IsGatchaFree());

        if (DateTime.Now < nextTime)
        {
            // Stopping first keeps a single countdown running; none starts while the timer label
            // is inactive.
            StopAllCoroutines();
            if (timer.gameObject.activeInHierarchy)
            {
                StartCoroutine(timerUpdate());
            }
        }
        else
        {
            timer.Text = Locale.T("gatcha_free");
        }

        SetGatchaPrice();
    }

    public IEnumerator timerUpdate()
    {
        Debug.LogError("timew update");
        // Time left is read once and then reduced by a second per tick, while the switch to free
        // compares the real clock against nextTime.
        TimeSpan timeleft = CD.player.gatchaInfo.TimeLeft();
        while (true)
        {
            timeleft -= TimeSpan.FromSeconds(1);
            string strtime = string.Empty;
            // Days and hours are shown while days remain, hours and minutes while only hours
            // remain, and minutes with zero-padded seconds under an hour; e.g. 1h 5m 30s shows
            // hours and minutes only.
            strtime += timeleft.Days != 0 ? string.Format("{0:0}" + Locale.T("days_as_d") + " ", timeleft.Days) : string.Empty;
            strtime += timeleft.Days != 0 || (timeleft.Days == 0 && timeleft.Hours != 0) ? string.Format("{0:0}" + Locale.T("hours_as_h") +" ", timeleft.Hours) : string.Empty;
            strtime += timeleft.Days == 0 && timeleft.Minutes != 0 ? string.Format("{0:0}" + Locale.T("minutes_as_m") + " ", timeleft.Minutes) : string.Empty;
            strtime += (timeleft.Seconds != 0 && timeleft.Minutes == 0 && timeleft.Days == 0 && timeleft.Hours == 0) || (timeleft.Minutes != 0 && timeleft.Days == 0 && timeleft.Hours == 0) ? (timeleft.Seconds < 10 ? "0" : string.Empty) + string.Format("{0:0}" + Locale.T("seconds_as_s"), timeleft.Seconds) : string.Empty;

            if (!inMainMenu)
                timer.Text = strtime;
            else
                timer.Text = strtime;

            if (DateTime.Now >= nextTime)
            {
                // free
                timer.Text = Locale.T("gatcha_free");
                SetGatchaPriceFree();
            }

            yield return new WaitForSeconds(1);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Resuming from pause refreshes the view since the clock moved while paused.
        if (pause == false)
        {
            OnUpdateView();
        }
    }
}
