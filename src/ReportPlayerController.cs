/*
 * Runs a report-player dialog. After services initialize, it fills the reason dropdown with six
 * localized entries and wires the submit, close and dropdown-change handlers. SetPlayerName stores
 * the reported player's position, which Submit passes through OnSubmitted. The reason and details
 * are read back through GetReason and GetDetails.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Serializable so this int-carrying event can be assigned in the inspector.
/// </summary>
[Serializable]
public class ReportSubmitUnityEvent : UnityEvent<int>
{
}

public class ReportPlayerController : UIController
{
    public TMP_Dropdown ReasonDropdown;
    public TMP_InputField DetailsInput;
    public Button SubmitButton;
    public Button CloseButton;
    public TextMeshProUGUI PlayerName;
    public ReportSubmitUnityEvent OnSubmitted;
    public UnityEvent OnCancelled;

    private int position_;
    private int reason_;

    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        // Configure local drop down lists
        List<string> reasons = new List<string> {
            l10n("GUI_REPORT_REASON0"),
            l10n("GUI_REPORT_REASON1"),
            l10n("GUI_REPORT_REASON2"),
            l10n("GUI_REPORT_REASON3"),
            l10n("GUI_REPORT_REASON4"),
            l10n("GUI_REPORT_REASON5")
        };
        ReasonDropdown.AddOptions(reasons);
        // reason_ is never set from the dropdown until the user changes it, so it keeps its
        // default 0, which matches this first option.
        ReasonDropdown.value = 0;

        SubmitButton.onClick.AddListener(() =>
        {
            OnSubmitted.Invoke(position_);
        });

        CloseButton.onClick.AddListener(() =>
        {
            OnCancelled.Invoke();
        });


        ReasonDropdown.onValueChanged.AddListener((value) =>
        {
            reason_ = value;
        });
    }

    /// <summary>
    /// Call this before the dialog can be submitted; otherwise OnSubmitted reports position 0.
    /// </summary>
    public void SetPlayerName(string name, int position)
    {
        PlayerName.SetText(name);
        position_ = position;
    }

    // Find out which reason option was chosen
    public int GetReason()
    {
        return reason_;
    }

    public string GetDetails()
    {
        return DetailsInput.text;
    }


}
