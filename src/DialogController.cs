/*
 * A dialog box made from a DialogProvider's prefab by UIController.ShowDialog. Show puts the
 * title, message and icon of its DialogDetails on the dialog and sets up one or two buttons; a
 * button press plays the click sound and raises OnButtonActivated with that button's id.
 * AutoClose makes any press close the dialog.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogController : UIController
{
    /// <summary>
    /// Ids that the preset buttons report.
    /// </summary>
    public enum DialogActionButton
    {
        OK = 1,
        CANCEL = 2,
        YES = 3,
        NO = 4
    }

    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI MessageText;
    public Image IconImage;

    /// <summary>
    /// One sprite per DialogDetails.IconType, in the enum's order.
    /// </summary>
    public Sprite[] IconSprites;

    public Button Button1;
    public TextMeshProUGUI Button1Text;
    public Button Button2;
    public TextMeshProUGUI Button2Text;

    public Action<int> OnButtonActivated = (a) => { };

    private DialogDetails details_;
    private bool closed_ = false;

    public DialogController Show(DialogDetails details)
    {
        details_ = details;
        gameObject.SetActive(true);

        SetText(TitleText, details.title);
        SetText(MessageText, details.message);
        SetIcon(details);

        SetButton(Button1, Button1Text, details.button1Details, HandleClickButton1);
        SetButton(Button2, Button2Text, details.button2Details, HandleClickButton2);

        return this;
    }

    public DialogController AutoClose()
    {
        OnButtonActivated += (id => Close());

        return this;
    }

    public void Close()
    {
        if (closed_)
        {
            return;
        }

        closed_ = true;
        RemoveListeners();

        Destroy(gameObject);
    }

    private void SetText(TextMeshProUGUI label, string text)
    {
        if (label != null)
        {
            label.SetText(text ?? string.Empty);
            label.gameObject.SetActive(!string.IsNullOrEmpty(text));
        }
    }

    private void SetIcon(DialogDetails details)
    {
        if (IconImage == null)
        {
            return;
        }

        Sprite icon = details.iconImage;
        int index = (int)details.iconType;
        if (icon == null && IconSprites != null && index < IconSprites.Length)
        {
            icon = IconSprites[index];
        }

        IconImage.sprite = icon;
        IconImage.gameObject.SetActive(icon != null);
    }

    /// <summary>
    /// Pressing a button, also callable directly (as a scene's button wiring would).
    /// </summary>
    public void HandleClickButton1()
    {
        HandleButtonClicked(details_ == null ? null : details_.button1Details);
    }

    public void HandleClickButton2()
    {
        HandleButtonClicked(details_ == null ? null : details_.button2Details);
    }

    private void SetButton(Button button, TextMeshProUGUI label, DialogDetails.ButtonDetails buttonDetails, UnityAction handler)
    {
        if (button == null)
        {
            return;
        }

        button.onClick.RemoveAllListeners();
        button.gameObject.SetActive(buttonDetails != null);
        if (label != null)
        {
            label.SetText(buttonDetails == null ? string.Empty : buttonDetails.label ?? string.Empty);
            label.gameObject.SetActive(buttonDetails != null);
        }

        if (buttonDetails == null)
        {
            return;
        }

        button.onClick.AddListener(handler);
    }

    private void HandleButtonClicked(DialogDetails.ButtonDetails buttonDetails)
    {
        // A button that the shown details don't have is hidden, so it reports nothing.
        if (buttonDetails == null || closed_)
        {
            return;
        }

        PlaySound("Sound/Common/ClickSound");

        OnButtonActivated(buttonDetails.id);
    }

    private void RemoveListeners()
    {
        if (Button1 != null)
        {
            Button1.onClick.RemoveAllListeners();
        }

        if (Button2 != null)
        {
            Button2.onClick.RemoveAllListeners();
        }
    }
}
