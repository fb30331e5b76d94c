/*
 * Runs a death note panel: a text field that can be switched between editable and read-only, plus
 * a close button that can be hidden. Show and Close both fire the animator's "Next" trigger. Close
 * notifies OnClosed first and then destroys the object once the current animation state has had
 * time to play.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

[Serializable]
public class DeathNoteController : UIController
{
    public Button CloseButton;
    public Button SendToChatButton;
    public TMP_InputField DeathNoteInput;
    /// <summary>
    /// Both callbacks start as empty delegates, so they can be invoked without a null check.
    /// </summary>
    public Action OnClosed = () => { };
    public Action<string> OnSendToChat = (string _) => { };

    protected Animator animator_;
    private bool closeEnabled_ = false;
    protected bool readOnly_ = false;

    public virtual string Text {
        get => DeathNoteInput.text;
        set => DeathNoteInput.text = value;
    }

    public bool CloseEnabled {
        get => this.closeEnabled_;
        set {
            this.closeEnabled_ = value;

            // CloseButton may be unassigned; the flag is still stored in that case.
            if (this.CloseButton != null)
                this.CloseButton.gameObject.SetActive(this.closeEnabled_);
        }
    }
    public virtual bool ReadOnly {
        get => this.readOnly_;
        set {
            this.readOnly_ = value;

            // Read-only mode blocks editing, greys out the field and hides the placeholder, so an
            // empty read-only note shows no hint text.
            this.DeathNoteInput.readOnly = this.readOnly_;
            this.DeathNoteInput.interactable = !this.readOnly_;
            this.DeathNoteInput.placeholder.gameObject.SetActive(!this.readOnly_);
        }
    }

    void Awake()
    {
        animator_ = GetComponent<Animator>();
    }

    public void Show()
    {
        if (animator_)
            animator_.SetTrigger("Next");
    }

    public virtual void Close()
    {
        OnClosed();

        float destroyDelay = 0f;
        if (animator_)
        {
            animator_.SetTrigger("Next");
            // The length comes from the state that is active when Close is called, not the one the
            // trigger leads to; with no Animator the delay stays 0 and the object is destroyed at
            // once.
            destroyDelay = animator_.GetCurrentAnimatorStateInfo(0).length;
        }

        Destroy(gameObject, destroyDelay);
    }

    public void HandleClickPlayClickSound()
    {
        PlaySound("Sound/Common/ClickSound");
    }
}
