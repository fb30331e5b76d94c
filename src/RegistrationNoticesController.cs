using System;
using TMPro;
using UnityEngine;

/// <summary>
/// RegistrationNoticesController contains the interface and logic for
/// the allowing the user to agree to the TOS or disagree to the TOS.
/// </summary>
public class RegistrationNoticesController : UIController
{
    /// <summary>
    /// OnClickTOSAgree receives events from the NoticesForm and passes them
    /// on with whether the user has agreed to the TOS or not.
    /// </summary>
    public System.Action<bool> OnClickTOSAgree = (a) => { };

    public void HandleOnClickTOSAgree(bool agree)
    {
        OnClickTOSAgree(agree);
    }
}
