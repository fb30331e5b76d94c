/*
 * Turns lobby and chat service events into lines in the attached ChatController for the lobby
 * scene. Start waits for the services, posts the repick hint, starts a countdown and subscribes
 * every handler. It then replays the lobby's current player and game counts and a join line for
 * each existing user. OnDestroy removes the same handlers. Repick votes are refused until
 * RepickTimer sets repickEnabled, and also while the lobby has fewer than seven users.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ChatController))]
public class LobbySceneChatListener : UIController
{
    private ChatController chatController;

    /// <summary>
    /// Stays false until RepickTimer finishes; HandleOnUserVotedRepick checks it before anything
    /// else.
    /// </summary>
    private bool repickEnabled;
    private const float REPICK_TIME_SECONDS = 10;

    private IEnumerator Start()
    {
        // The service locator's services are read right after this wait, so nothing below may move
        // above it.
        yield return new WaitForServiceInitialization();
        chatController = GetComponent<ChatController>();

        chatController.AddMessage(l10n("GUI_LOBBY_REPICK"), "info");

        // Runs alongside the rest of Start; repickEnabled becomes true about REPICK_TIME_SECONDS
        // later.
        StartCoroutine(RepickTimer());

        GlobalServiceLocator.LobbyService.OnUserJoinedLobby += HandleServerOnUserJoinedLobby;
        GlobalServiceLocator.ChatService.OnMessageReceived += HandleServerOnChatMessage;
        GlobalServiceLocator.LobbyService.OnHowManyPlayersAndGames += HandleServerOnHowManyPlayersAndGames;
        GlobalServiceLocator.ChatService.OnUserVotedRepick += HandleOnUserVotedRepick;
        GlobalServiceLocator.LobbyService.OnVotedRepickHost += HandleServerOnVotedRepickHost;
        GlobalServiceLocator.LobbyService.OnNoLongerHost += HandleOnNoLongerHost;
        GlobalServiceLocator.LobbyService.OnHostChanged += HandleServerOnHostChanged;
        GlobalServiceLocator.LobbyService.OnUserLeftLobby += HandleOnUserLeftLobby;

        var lobby = GlobalServiceLocator.LobbyService.CurrentLobby;

        // Both counts are nullable; the replay runs only when both are present, and the per-user
        // join lines are skipped along with it.
        if (lobby.GameCount != null && lobby.PlayerCount != null)
        {
            HandleServerOnHowManyPlayersAndGames((int) lobby.PlayerCount, (int) lobby.GameCount);

            foreach(var user in lobby.Users)
            {
                chatController.AddMessage(l10n("GUI_XUSER_JOINED_GAME").Replace("%name%", user.Username), "info");
            }
        }
    }

    protected void HandleOnUserVotedRepick()
    {
        if (!repickEnabled)
        {
            chatController.AddMessage(l10n("GUI_LOBBY10SECONDS_REPICK"), "info");
            return;
        }

        var lobby = GlobalServiceLocator.LobbyService.CurrentLobby;

        // With 6 users the vote is rejected. With 7 or more, or with no current lobby, the request
        // goes on to RequestRepick.
        if (lobby != null && lobby.Users.Count < 7)
        {
            chatController.AddMessage(l10n("GUI_LOBBY_REPICK_MINIMUM_PLAYERS"), "info");
            return;
        }

        GlobalServiceLocator.LobbyService.RequestRepick();

        chatController.AddMessage(l10n("GUI_LOBBY_YOU_HAVE_VOTED_REPICK"), "feedback");
    }

    protected void HandleServerOnUserJoinedLobby(LobbyUser user, bool shouldShowJoinMessage)
    {
        if (shouldShowJoinMessage)
        {
            chatController.AddMessage(l10n("GUI_XUSER_JOINED_GAME").Replace("%name%", user.Username), "info");
        }
    }

    protected void HandleServerOnChatMessage(int position, string text, int source)
    {
        // position indexes CurrentLobby.Users to find the sender's name, so it has to be a valid
        // index into that list.
        chatController.AddUserMessage(
            GlobalServiceLocator.LobbyService.CurrentLobby.Users[position].Username,
            text,
            "user"
        );
    }

    protected void HandleServerOnHowManyPlayersAndGames(int playerCount, int gameCount)
    {
        chatController.AddMessage(
            l10n("GUI_XUSERS_YGAMES").Replace("%x%", playerCount.ToString()).Replace("%y%", gameCount.ToString()),
            "info"
        );
    }

    protected void HandleServerOnVotedRepickHost(int votesNeeded)
    {
        string text = string.Empty;

        // Picks the first text for exactly one vote. Any other count, 0 included, uses the second
        // key; for example, 3 gives that text with %x% replaced by "3".
        if (votesNeeded == 1)
        {
            text = l10n("GUI_REPICK_HOST_VOTES_NEEDED_1");
        }
        else
        {
            text = l10n("GUI_REPICK_HOST_VOTES_NEEDED_2");
        }

        chatController.AddMessage(
            text.Replace("%x%", votesNeeded.ToString()),
            "info"
        );
    }

    protected void HandleOnNoLongerHost()
    {
        chatController.AddMessage(l10n("GUI_LOBBY_NO_LONGER_HOST"), "info");
    }

    protected void HandleServerOnHostChanged(LobbyUser user)
    {
        chatController.AddMessage(l10n("GUI_LOBBY_HOST_REPICKED"), "info");
        chatController.AddMessage(l10n("GUI_LOBBY_NEW_HOST").Replace("%name%", user.Username), "info");
    }

    void HandleOnUserLeftLobby(LobbyUser user)
    {
        chatController.AddMessage(l10n("GUI_XHAS_LEFT_THE_GAME").Replace("%name%", user.Username), "error");
    }

    private IEnumerator RepickTimer()
    {
        float timeRemaining = REPICK_TIME_SECONDS;

        // Subtracts each frame's Time.deltaTime after yielding a frame, so at 60 frames per second
        // the loop runs about 600 frames. Scaled time is used, so a zero time scale holds the
        // countdown.
        while (timeRemaining > 0)
        {
            yield return null;
            timeRemaining -= Time.deltaTime;
        }

        repickEnabled = true;
    }

    void OnDestroy()
    {
        // Mirrors each subscription made in Start, so the global services stop calling this
        // component once it is destroyed.
        GlobalServiceLocator.LobbyService.OnUserJoinedLobby -= HandleServerOnUserJoinedLobby;
        GlobalServiceLocator.ChatService.OnMessageReceived -= HandleServerOnChatMessage;
        GlobalServiceLocator.LobbyService.OnHowManyPlayersAndGames -= HandleServerOnHowManyPlayersAndGames;
        GlobalServiceLocator.ChatService.OnUserVotedRepick -= HandleOnUserVotedRepick;
        GlobalServiceLocator.LobbyService.OnVotedRepickHost -= HandleServerOnVotedRepickHost;
        GlobalServiceLocator.LobbyService.OnNoLongerHost -= HandleOnNoLongerHost;
        GlobalServiceLocator.LobbyService.OnHostChanged -= HandleServerOnHostChanged;
        GlobalServiceLocator.LobbyService.OnUserLeftLobby -= HandleOnUserLeftLobby;
    }
}
