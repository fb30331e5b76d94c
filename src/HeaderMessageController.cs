/*
 * Shows queued header messages one after another, each for its own duration, with an optional fill
 * timer counting down. ShowMessage only enqueues a message. Update runs a small state machine:
 * when idle with queued messages it opens the panel, and while running it counts down the current
 * message, then dequeues the next. Once the queue is empty it clears the text and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HeaderMessageController : MonoBehaviour
{
    public Animator PanelAnimator;
    public TextMeshProUGUI MessageText;
    public Image timer;
    public GameObject Content;

    public class Message
    {
        public string text;
        public float duration;
        public Message(string text, float duration)
        {
            this.text = text;
            this.duration = duration;
        }
    }

    private Message currentMessage_;

    public Queue<Message> MessageQueue = new Queue<Message>();

    private float messageTimeRemaining_;

    private bool isRunning_;

    /// <summary>
    /// With interrupt, pending messages are dropped and the countdown is zeroed, so the new message
    /// replaces the current one on the next running frame.
    /// </summary>
    public void ShowMessage(string message, float duration = 3f, bool interrupt = false)
    {
        if (interrupt)
        {
            messageTimeRemaining_ = 0f;
            MessageQueue.Clear();
        }
        MessageQueue.Enqueue(new Message(message, duration));
    }

    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        if (isRunning_)
        {
            // Compared against float.Epsilon rather than zero, so a tiny leftover counts as
            // finished.
            if (messageTimeRemaining_ > float.Epsilon)
            {
                messageTimeRemaining_ -= Time.deltaTime;
                if (timer != null)
                {
                    // The fill runs from 1 down to 0; a 4-second message with 1 second left shows
                    // 0.25.
                    timer.fillAmount = messageTimeRemaining_ / currentMessage_.duration;
                }
            }
            else if (MessageQueue.Count > 0)
            {
                currentMessage_ = MessageQueue.Dequeue();
                MessageText.SetText(currentMessage_.text);
                messageTimeRemaining_ = currentMessage_.duration;
            }
            else
            {
                isRunning_ = false;
                MessageText.SetText(string.Empty);
                if (PanelAnimator != null)
                {
                    PanelAnimator.SetTrigger("Hide");
                }
                Content.SetActive(false);
            }
        }
        else
        {
            // Opening the panel only sets isRunning_; the first message is dequeued on the
            // following frame, because the remaining time is then zero.
            if (MessageQueue.Count > 0)
            {
                Content.SetActive(true);
                if (PanelAnimator != null)
                {
                    PanelAnimator.SetTrigger("Show");
                }
                isRunning_ = true;
            }
        }
    }
}
