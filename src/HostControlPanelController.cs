/*
 * Toggles the host control drawer, but only while it is shown, when the lobby service reports that
 * the local user is no longer host; Start subscribes and OnDestroy unsubscribes.
 */
using UnityEngine;


public class HostControlPanelController : MonoBehaviour
{
    public Drawer drawer;

    void Start()
    {
        GlobalServiceLocator.LobbyService.OnNoLongerHost += HandleOnNoLongerHost;
    }

    void OnDestroy()
    {
        GlobalServiceLocator.LobbyService.OnNoLongerHost -= HandleOnNoLongerHost;
    }

    protected void HandleOnNoLongerHost()
    {
        if (drawer.IsShown)
        {
            drawer.Toggle();
        }
    }
}
