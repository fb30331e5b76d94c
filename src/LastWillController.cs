/*
 * Panel for viewing or editing a player's last will. Text reads and writes the input field
 * directly. CloseEnabled and SendToChatEnabled show or hide their buttons, and ReadOnly locks the
 * field and hides its placeholder. Show and Close both fire the animator's "Next" trigger, and
 * Close invokes OnClosed first.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LastWillController : MonoBehaviour
{
    public Button CloseButton;
    public Button SendToChatButton;
    public TMP_InputField LastWillInput;
    public TextMeshProUGUI PlayerNameLabel;

    private Animator animator_;
    private bool closeEnabled_;
    private bool sendToChatEnabled_;
    private bool readOnly_;

    /// <summary>
    /// Starts as an empty action, so Close can invoke it with no subscribers.
    /// </summary>
    public System.Action OnClosed = () => { };

    public string Text
    {
        get
        {
            return LastWillInput.text;
        }
        set
        {
            LastWillInput.text = value;
        }
    }

    public bool CloseEnabled
    {
        get
        {
            return closeEnabled_;
        }
        set
        {
            closeEnabled_ = value;
            // The button reference is optional; the flag is stored even when the button is
            // missing.
            if (CloseButton != null)
            {
                CloseButton.gameObject.SetActive(closeEnabled_);
            }
        }
    }

    public bool SendToChatEnabled
    {
        get
        {
            return sendToChatEnabled_;
        }
        set
        {
            sendToChatEnabled_ = value;
            if (SendToChatButton != null)
            {
                SendToChatButton.gameObject.SetActive(sendToChatEnabled_);
            }
        }
    }

    public bool ReadOnly
    {
        get
        {
            return readOnly_;
        }
        set
        {
            readOnly_ = value;
            LastWillInput.readOnly = readOnly_;
            LastWillInput.interactable = !readOnly_;
            // Hiding the placeholder keeps an empty read-only will from showing prompt text.
            LastWillInput.placeholder.gameObject.SetActive(!readOnly_);
        }
    }

    private void Awake()
    {
        animator_ = GetComponent<Animator>();
    }

    public void Show()
    {
        // The animator is optional; without one, Show does nothing.
        if (animator_)
        {
            animator_.SetTrigger("Next");
        }
    }

    public void Close()
    {
        OnClosed();
        float waitTime = 0f;
        if (animator_)
        {
            animator_.SetTrigger("Next");
            waitTime = animator_.GetCurrentAnimatorStateInfo(0).length;
        }
    }

    public void HandleClickSendToChat()
    {
        // Sends the current text through the chat service and hides the button, so it can't be
        // pressed again until SendToChatEnabled shows it.
        if (sendToChatEnabled_)
        {
            GlobalServiceLocator.ChatService.SendMessage(Text);
            SendToChatButton.gameObject.SetActive(false);
        }
    }
}
