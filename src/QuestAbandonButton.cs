/*
 * Abandon button for a quest, locked with a countdown while an exchange cooldown runs. Init locks
 * it only when the quest was exchanged and milliseconds remain. It then fixes an end time and
 * starts one clock coroutine, which refreshes the label every 10 seconds and unlocks the button
 * once the end time passes.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestAbandonButton : MonoBehaviour
{
    public UIButtonCustom abandonButton;
    public GameObject timeObject;
    public SpriteLabel timeLabel;

    private DateTime endTime;

    public void Init(bool exchanged, long remainingTime)
    {
        Debug.Log("Changing quest abandon button state. Exchanged: " + exchanged + " time remaining: " + remainingTime);
        var locked = exchanged && remainingTime > 0;
        ChangeState(locked);
        if (locked)
        {
            InitTime(remainingTime);
            StartClock();
        }
    }

    private void ChangeState(bool disabled)
    {
        timeObject.SetActive(disabled);
        var state = disabled ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL;
        abandonButton.defaultControlState = state;
        abandonButton.SetControlState(state);
    }

    private void InitTime(long remainingTime)
    {
        // remainingTime is in milliseconds: 90000 becomes an end time 1.5 minutes from now.
        var remaining = new TimeSpan(remainingTime * TimeSpan.TicksPerMillisecond);
        endTime = DateTime.Now + remaining;
    }

    private void StartClock()
    {
        // Stopping first keeps a repeated Init from running two clocks.
        StopAllCoroutines();
        StartCoroutine(Clock());
    }

    private IEnumerator Clock()
    {
        while (endTime > DateTime.Now)
        {
            UpdateClockView();
            yield return new WaitForSeconds(10f);
        }
        ChangeState(false);
    }

    private void UpdateClockView()
    {
        if (timeLabel == null)
        {
            return;
        }

        var left = endTime - DateTime.Now;
        var hoursSuffix = Locale.T("hours_as_h");
        var minutesSuffix = Locale.T("minutes_as_m");
        if (left.Hours == 0)
        {
            // Under an hour, minutes are rounded up, so 4m30s left shows 5 plus the minutes
            // suffix; otherwise minutes are two digits, e.g. 2h5m shows 2, hours suffix, 05,
            // minutes suffix.
            timeLabel.Text = string.Format("{0:0}{1}", left.Minutes + 1, minutesSuffix);
        }
        else
        {
            timeLabel.Text = string.Format("{0:0}{2}{1:00}{3}", left.Hours, left.Minutes, hoursSuffix, minutesSuffix);
        }
    }
}
