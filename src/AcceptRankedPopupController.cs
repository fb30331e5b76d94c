/*
 * Popup shown when a ranked match is found: the player accepts it or leaves the queue. A press
 * plays the click sound, locks both buttons (the answer is given once) and raises
 * OnButtonActivated with the AcceptRankedActionButton value; the popup stays until it is closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AcceptRankedPopupController : UIController
{
    public enum AcceptRankedActionButton
    {
        HumanPlayer = 1,
        LeavePlayer = 2
    }

    public Button AcceptButton;
    public Button LeaveButton;

    public Action<int> OnButtonActivated = (a) => { };

    private bool answered_ = false;

    public AcceptRankedPopupController Show()
    {
        this.PreloadSounds(new string[] { "Sound/Common/ClickSound", "Sound/Home/RankedQueueSound" });

        this.gameObject.SetActive(true);

        RemoveListeners();

        if (AcceptButton != null)
        {
            AcceptButton.onClick.AddListener(HandleClickAccept);
        }

        if (LeaveButton != null)
        {
            LeaveButton.onClick.AddListener(HandleClickLeave);
        }

        this.PlaySound("Sound/Home/RankedQueueSound");

        return this;
    }

    public void HandleClickAccept()
    {
        Answer(AcceptRankedActionButton.HumanPlayer);
    }

    public void HandleClickLeave()
    {
        Answer(AcceptRankedActionButton.LeavePlayer);
    }

    public void Close()
    {
        RemoveListeners();

        Destroy(this.gameObject);
    }

    private void Answer(AcceptRankedActionButton button)
    {
        if (answered_)
        {
            return;
        }

        answered_ = true;
        this.PlaySound("Sound/Common/ClickSound");

        if (AcceptButton != null)
        {
            AcceptButton.interactable = false;
        }

        if (LeaveButton != null)
        {
            LeaveButton.interactable = false;
        }

        OnButtonActivated((int)button);
    }

    private void RemoveListeners()
    {
        if (AcceptButton != null)
        {
            AcceptButton.onClick.RemoveAllListeners();
        }

        if (LeaveButton != null)
        {
            LeaveButton.onClick.RemoveAllListeners();
        }
    }
}
