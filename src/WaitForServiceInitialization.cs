/*
 * Unity checks keepWaiting each frame. The wait lasts, with no time limit, until the locator
 * instance exists and the application service reports that initialization is complete.
 */
using UnityEngine;

/// <summary>
/// Wraps the Global Service Locator's initialization process to a custom yield instruction.
/// The coroutine will pause till the locator and all its services have been successfully
/// initialized.
/// </summary>
internal class WaitForServiceInitialization : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get { return GlobalServiceLocator.Instance == null || !GlobalServiceLocator.ApplicationService.IsServiceInitializationComplete; }
    }
}
