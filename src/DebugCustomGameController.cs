/*
 * Adds roles from a serialized custom game setup to the lobby when the local user is host and the
 * lobby has a game mode with a catalog. It checks once after services initialize, and again
 * whenever a user joins at the local user's own position, so setup can run whether the lobby
 * already exists or is joined later. OnDestroy removes the join handler.
 */
using System.Collections.Generic;
using System.Linq;
using LWF;
using UnityEngine;
using UnityEngine.Events;

public class DebugCustomGameController : MonoBehaviour {

    /// <summary>
    /// Gives the roles to add: PlayerRole first, then each of AdditionalRoles in order.
    /// </summary>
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
        // Setup runs only for a join at the local user's own position, and only while that user is
        // host with a catalog set.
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
        // The setup's names are the game rules' role names in capitals (SERIALKILLER is "Serial Killer").
        foreach (CustomGameSetup.Role role in new[] { setup.PlayerRole }.Concat(setup.AdditionalRoles))
        {
            // Matching removes every non-letter from the rule's name and underscores from the
            // setup name, then compares ignoring case. For example, a rule named "Night Owl" and a
            // setup value NIGHT_OWL both reduce to nightowl. The first matching rule wins.
            Role found = GlobalServiceLocator.GameRulesService.GetGameRules().Roles.Values.FirstOrDefault(r =>
                string.Equals(new string(r.Name.Where(char.IsLetter).ToArray()), role.ToString().Replace("_", ""), System.StringComparison.OrdinalIgnoreCase));
            // Setup roles with no matching rule are skipped without a log.
            if (found != null)
            {
                GlobalServiceLocator.LobbyService.AddRole(found.Id);
            }
        }
    }
		
	void OnDestroy()
    {
        GlobalServiceLocator.LobbyService.OnUserJoinedLobby -= HandleServerOnUserJoinedLobby;
    }
}
