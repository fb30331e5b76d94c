/*
 * Waits for services to initialize, then forwards each UI language change reported by the user
 * service to the localization service.
 */
using UnityEngine;
using System.Collections;

public class InterServiceCommunicationController : MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.UserService.OnUILanguageSettingChanged += (int id) =>
        {
            GlobalServiceLocator.LocalizationService.SetUILanguageId(id);
        };
    }
}
