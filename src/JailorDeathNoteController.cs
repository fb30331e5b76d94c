/*
 * Death note variant in which the text holds the index of the chosen execution reason toggle.
 * Setting Text turns on the matching toggle, and Close writes the first toggled index back into
 * the text before the base close runs. ReadOnly locks the toggles, hides the close button and
 * shows the seal.
 */
using UnityEngine;
using UnityEngine.UI;

public class JailorDeathNoteController : DeathNoteController
{
    public Image SealImage;
    public Toggle[] ReasonToggles;

    protected string text_;

    public override string Text {
        get
        {
            return text_;
        }
        set
        {
            text_ = value;
            int executionReasonIndex = -1;
            if (!int.TryParse(value, out executionReasonIndex))
            {
                executionReasonIndex = -1;
            }
            // Non-numeric or out-of-range text leaves every toggle as it was; "2" turns toggle 2
            // on and all others off.
            if (executionReasonIndex >= 0 && executionReasonIndex < ReasonToggles.Length)
            {
                for (int i = 0; i < ReasonToggles.Length; i++)
                {
                    ReasonToggles[i].isOn = executionReasonIndex == i;
                }
            }
        }
    }

    public override bool ReadOnly
    {
        get
        {
            return readOnly_;
        }
        set
        {
            readOnly_ = value;
            foreach (var toggle in ReasonToggles)
            {
                toggle.interactable = !readOnly_;
            }

            CloseButton.gameObject.SetActive(!readOnly_);
            SealImage.gameObject.SetActive(readOnly_);
        }
    }

    public override void Close()
    {
        // If no toggle is on, the text keeps its previous value.
        for (int i = 0; i < ReasonToggles.Length; i++)
        {
            if (ReasonToggles[i].isOn)
            {
                text_ = i.ToString();
                break;
            }
        }
        base.Close();
    }

    public void HandleClickPlayClickSound(bool isActive)
    {
        if (isActive)
        {
            PlaySound("Sound/Common/ClickSound");
        }
    }
}
