/*
 * What a dialog shows: title, message, icon and up to two buttons, each with its label and the id
 * that a press reports. Presets builds a fresh set of the standard button layouts on every read,
 * so a caller may change the details it takes from it without changing the next dialog's.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogDetails
{
    public enum Preset
    {
        NO_BUTTONS,
        OK,
        OK_CANCEL,
        YES_NO
    }

    public enum IconType
    {
        DEFAULT,
        ERROR,
        INFORMATION,
        QUESTION,
        TICK,
        WARNING
    }

    public class ButtonDetails
    {
        public string label;
        public int id;
    }

    public string title = string.Empty;
    public string message = string.Empty;
    public IconType iconType = IconType.DEFAULT;

    /// <summary>
    /// Shown instead of the icon of iconType when set.
    /// </summary>
    public Sprite iconImage;

    /// <summary>
    /// A null button is hidden.
    /// </summary>
    public ButtonDetails button1Details;
    public ButtonDetails button2Details;

    public static Dictionary<Preset, DialogDetails> Presets
    {
        get
        {
            return new Dictionary<Preset, DialogDetails>
            {
                { Preset.NO_BUTTONS, new DialogDetails() },
                { Preset.OK, new DialogDetails
                    {
                        button1Details = CreateButton("GUI_OK", DialogController.DialogActionButton.OK)
                    }
                },
                { Preset.OK_CANCEL, new DialogDetails
                    {
                        button1Details = CreateButton("GUI_OK", DialogController.DialogActionButton.OK),
                        button2Details = CreateButton("GUI_CANCEL", DialogController.DialogActionButton.CANCEL)
                    }
                },
                { Preset.YES_NO, new DialogDetails
                    {
                        button1Details = CreateButton("GUI_YES", DialogController.DialogActionButton.YES),
                        button2Details = CreateButton("GUI_NO", DialogController.DialogActionButton.NO)
                    }
                }
            };
        }
    }

    private static ButtonDetails CreateButton(string labelKey, DialogController.DialogActionButton button)
    {
        // Labels are localized here, as callers that build their own buttons pass localized labels.
        string label = labelKey;
        if (GlobalServiceLocator.Instance != null && GlobalServiceLocator.LocalizationService != null)
        {
            label = GlobalServiceLocator.LocalizationService.GetLocalizedString(labelKey);
        }

        return new ButtonDetails { label = label, id = (int)button };
    }
}
