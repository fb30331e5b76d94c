/*
 * Switches between application scenes in response to service events: login, return to home, lobby
 * creation, game start and close, and network disconnect. Start waits for services, subscribes all
 * six handlers, then opens the Login scene, and OnDestroy removes the same six subscriptions. On
 * disconnect it stores a localization key for the login screen's message. When automatic bug
 * reporting is on and the reason is an unexpected error, it builds and sends a bug report before
 * returning to Login.
 */
using System;
using System.Collections;
using UnityEngine;
using Unity.Cloud.BugReporting;
using Unity.Cloud.BugReporting.Plugin;

public class NavigationController : MonoBehaviour
{
    public GameObject ErrorReportedPanelPrefab;

    private IEnumerator Start ()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.UserService.OnLoginCompleted += HandleServerOnLoginCompleted;
        GlobalServiceLocator.ApplicationService.OnReturnToHome += HandleServerOnReturnToHome;
        GlobalServiceLocator.LobbyService.OnLobbyCreated += HandleServerOnLobbyCreated;
        GlobalServiceLocator.GameService.OnGameStarted += HandleServerOnGameStarted;
        GlobalServiceLocator.GameService.OnGameClosed += HandleServerOnGameClosed;
        GlobalServiceLocator.NetworkService.OnDisconnected += HandleServerOnDisconnected;

        Debug.Log("Switching to Login");
        // Subscriptions are made first, so events raised once Login is showing reach these
        // handlers.
        GlobalServiceLocator.ApplicationService.ShowScene(Scene.Login);
    }

    void HandleServerOnLoginCompleted ()
    {
        Debug.Log("Login Completed");
        GlobalServiceLocator.ApplicationService.ShowScene(Scene.Home);
    }

    void HandleServerOnReturnToHome ()
    {
        Debug.Log("Returning to Home");
        // A party is reset only when one exists, and always before the Home scene is shown.
        if( GlobalServiceLocator.FriendService.InParty )
        {
            GlobalServiceLocator.FriendService.ResetParty();
        }

        GlobalServiceLocator.ApplicationService.ShowScene(Scene.Home);
    }

    void HandleServerOnLobbyCreated (bool isHost, GameMode mode)
    {
        // The host flag and mode are ignored, so every lobby creation leads to the Lobby scene.
        GlobalServiceLocator.ApplicationService.ShowScene(Scene.Lobby);
    }

    void HandleServerOnGameStarted (int gameMode)
    {
        // The game mode argument is ignored, so every game start shows the Game scene.
        GlobalServiceLocator.ApplicationService.ShowScene(Scene.Game);
    }

    void HandleServerOnGameClosed ()
    {
        GlobalServiceLocator.ApplicationService.ShowScene(Scene.EndGame);
    }

    void HandleServerOnDisconnected (DisconnectReason reason, string description)
    {
        // Three paths: auto reporting plus an unexpected error sends a report and then shows
        // Login; every other case sets GUI_DISCONNECTED and shows Login at once.
        if(GlobalServiceLocator.ApplicationService.AutoBugReportEnabled )
        {
            if(reason == DisconnectReason.UnexpectedError )
            {
                // Read once here and captured by the callbacks below, which use it for both
                // metadata and the summary.
                string username = GlobalServiceLocator.UserService.UserInfo.Username;
                UnityBugReporting.Configure();
                UnityBugReporting.CurrentClient.AddDeviceMetadata("ToS Build", GlobalServiceLocator.ApplicationService.VersionInfo.ToString());
                UnityBugReporting.CurrentClient.AddDeviceMetadata("ToS Username", username);
                UnityBugReporting.CurrentClient.AddDeviceMetadata("ToS Server", GlobalServiceLocator.NetworkService.Profile.Host);
                // Two square screenshots, at 2048 and 512 pixels, are requested, and their
                // callbacks do nothing.
                UnityBugReporting.CurrentClient.TakeScreenshot(2048, 2048, s => { });
                UnityBugReporting.CurrentClient.TakeScreenshot(512, 512, s =>  { });
                UnityBugReporting.CurrentClient.CreateBugReport(br => {

                    string platform = "Unknown";
                    string version = "0.0";
                    // Platform and Version come from the report's metadata; if either is absent
                    // its default stays, so none found gives "Unknown.0.0", while "A" and "1.2"
                    // give "A.1.2".
                    foreach (BugReportNamedValue data in br.DeviceMetadata)
                    {
                        if( data.Name == "Platform")
                        {
                            platform = data.Value;
                        }
                        if( data.Name == "Version" )
                        {
                            version = data.Value;
                        }
                    }

                    br.Dimensions.Add(new BugReportNamedValue { Name = "Platform.Version", Value = string.Format("{0}.{1}",  platform, version) });
                    br.Summary = "[Auto] User Disconnected - " + username;
                    BugReportNamedValue field;
                    field = new BugReportNamedValue();
                    field.Name = "Description";
                    field.Value = description;
                    br.Fields.Add(field);

                    // Login is shown inside the send callback whatever its success flag, so the
                    // scene changes only once sending finishes.
                    UnityBugReporting.CurrentClient.SendBugReport(br, (success,br2) => 
                    {
                        // Unlike the other two paths, this key selects the
                        // unexpected-network-error message.
                        GlobalServiceLocator.ApplicationService.LoginMessagel10nKey = "GUI_UNEXPECTED_NETWORK_ERROR";
                        GlobalServiceLocator.ApplicationService.ShowScene(Scene.Login);
                        UnityBugReporting.Configure();
                    } );
                } );
            }
            else
            {
                GlobalServiceLocator.ApplicationService.LoginMessagel10nKey = "GUI_DISCONNECTED";
                GlobalServiceLocator.ApplicationService.ShowScene(Scene.Login);
                UnityBugReporting.Configure();
            }
        }
        else
        {
            GlobalServiceLocator.ApplicationService.LoginMessagel10nKey = "GUI_DISCONNECTED";
            GlobalServiceLocator.ApplicationService.ShowScene(Scene.Login);
            UnityBugReporting.Configure();
        }
    }

    void OnDestroy ()
    {
        // Mirrors the six subscriptions made in Start.
        GlobalServiceLocator.UserService.OnLoginCompleted -= HandleServerOnLoginCompleted;
        GlobalServiceLocator.ApplicationService.OnReturnToHome -= HandleServerOnReturnToHome;
        GlobalServiceLocator.LobbyService.OnLobbyCreated -= HandleServerOnLobbyCreated;
        GlobalServiceLocator.GameService.OnGameStarted -= HandleServerOnGameStarted;
        GlobalServiceLocator.GameService.OnGameClosed -= HandleServerOnGameClosed;
        GlobalServiceLocator.NetworkService.OnDisconnected -= HandleServerOnDisconnected;
    }
}
