/*
 * Shows a countdown popup for a given number of seconds. Show stores the time, wires the close
 * button, schedules FinishTimer and sets the text timer, then plays the queue sound. A close click
 * and the countdown finishing both report id 2 through OnButtonActivated, so AutoClose destroys
 * the popup in either case.
 */
using System;
using BMG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankedTimeoutPopupController : UIController
{
    public TextTimer TimerDisplay;
    public PopupTimer FinishTimer;
    public Button buttonClose;

    public Action<int> OnButtonActivated = (a) => { };

    private int secondsRemaining_;

    public void Start()
    {
    }

    public RankedTimeoutPopupController Show(int secondsRemaining)
    {
        this.PreloadSounds(new string[] { "Sound/Common/ClickSound", "Sound/Home/RankedQueueSound" });

        this.secondsRemaining_ = secondsRemaining;

        this.gameObject.SetActive(true);

        // Clears the button listeners and the countdown subscription first, so repeated Show calls
        // leave one handler of each.
        RemoveListeners();

        if (buttonClose != null)
        {
            buttonClose.gameObject.SetActive(true);
            buttonClose.onClick.AddListener(HandleButtonCloseClicked);
        }

        InitializePopupTimer();
        InitializeTimerDisplay();

        this.PlaySound("Sound/Home/RankedQueueSound");

        return this;
    }

    private void InitializePopupTimer()
    {
        // FinishTimer is scheduled for the stored seconds, and its completion is routed through
        // the same path as a close click.
        FinishTimer.ScheduleFor(secondsRemaining_);
        FinishTimer.OnCountdownComplete += HandleOnCountdownComplete;
    }

    private void InitializeTimerDisplay()
    {
        TimerDisplay.Seconds = secondsRemaining_;
    }

    private void HandleButtonCloseClicked()
    {
        this.PlaySound("Sound/Common/ClickSound");

        OnButtonActivated(2);
    }

    private void HandleOnCountdownComplete()
    {
        this.HandleButtonCloseClicked();
    }

    private void RemoveListeners()
    {
        if (this.buttonClose != null)
        {
            this.buttonClose.onClick.RemoveAllListeners();
        }

        this.FinishTimer.OnCountdownComplete -= HandleOnCountdownComplete;
    }

    public RankedTimeoutPopupController AutoClose()
    {
        this.OnButtonActivated += (id => Close());

        return this;
    }

    public void Close()
    {
        // The countdown subscription is dropped before the object is destroyed.
        RemoveListeners();

        Destroy(this.gameObject);
    }
}
