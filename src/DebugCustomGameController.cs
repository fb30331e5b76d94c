using System.Collections.Generic;
using LWF;
using UnityEngine;
using UnityEngine.Events;

public class DebugCustomGameController : MonoBehaviour {

    public CustomGameSetup setup;

    // Use this for initialization
    System.Collections.IEnumerator Start () {
        yield return new WaitForServiceInitialization();
        GlobalServiceLocator.LobbyService.OnUserJoinedLobby += HandleServerOnUserJoinedLobby;

        Lobby lobby = GlobalServiceLocator.LobbyService.CurrentLobby;
        if (lobby != null
            && lobby.Me != null
            && lobby.IAmHost
            && lobby.GameMode != null
            && lobby.GameMode.Catalog != null)
        {
            SetupGame();
        }
    }

    protected void HandleServerOnUserJoinedLobby(LobbyUser user, bool shouldShowJoin)
    {
        Lobby lobby = GlobalServiceLocator.LobbyService.CurrentLobby;
        if (setup != null
            && lobby.Me != null
            && user.Position == lobby.Me.Position
            && lobby.IAmHost
            && lobby.GameMode != null
            && lobby.GameMode.Catalog != null)
        {
            SetupGame();
        }
    }

    void SetupGame()
    {    
    }
		
	void OnDestroy()
    {
        GlobalServiceLocator.LobbyService.OnUserJoinedLobby -= HandleServerOnUserJoinedLobby;
    }
}
