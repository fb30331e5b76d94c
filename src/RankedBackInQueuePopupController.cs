/*
 * Shows a one-button popup. Show activates it, binds the button to a single click handler, picks
 * one of three background images and plays the ranked queue sound. A click reports id 1 through
 * OnButtonActivated, and AutoClose adds a handler that destroys the popup on that report.
 */
using System;
using BMG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankedBackInQueuePopupController : UIController
{
    public Button button1;
    public TextMeshProUGUI button1Text;
    public ImageLooper BackgroundImageLooper;

    public Action<int> OnButtonActivated = (a) => { };

    public void Start()
    {
    }

    public RankedBackInQueuePopupController Show()
    {
        this.PreloadSounds(new string[] { "Sound/Common/ClickSound", "Sound/Home/RankedQueueSound" });

        this.gameObject.SetActive(true);

        // Clearing the button's listeners before adding one keeps repeated Show calls from
        // stacking click handlers.
        RemoveListeners();

        if (button1 != null)
        {
            button1.gameObject.SetActive(true);
            button1.onClick.AddListener(HandleButtonOkClicked);
        }

        InitializeBackgroundImage();

        this.PlaySound("Sound/Home/RankedQueueSound");

        return this;
    }

    private void InitializeBackgroundImage()
    {
        // Randomizes random use each time the popup opens fresh:
        UnityEngine.Random.InitState((int)DateTime.Now.Second);

        // Reseeding Unity's global random state with the current second (0 to 59) makes two opens
        // within the same second pick the same image. Range with int arguments excludes 3, so the
        // index is 0, 1 or 2.
        int randomImageIndex = UnityEngine.Random.Range(0, 3);

        BackgroundImageLooper.ShowSpecificImage(randomImageIndex);
    }

    private void HandleButtonOkClicked()
    {
        this.PlaySound("Sound/Common/ClickSound");

        OnButtonActivated(1);
    }

    private void RemoveListeners()
    {
        if (this.button1 != null)
        {
            this.button1.onClick.RemoveAllListeners();
        }
    }

    public RankedBackInQueuePopupController AutoClose()
    {
        this.OnButtonActivated += (id => Close());

        return this;
    }

    public void Close()
    {
        this.RemoveListeners();

        Destroy(this.gameObject);
    }
}
