// Jobs of friends, parties and chat commands, played from the game's start against the stand-in server;
// a second account is played by a plain TCP client (RemoteClient) with the game's own message classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using StandInServer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using SM = Server.MessageType;

public class SocialJobTests
{
	/// <summary>
	/// Writes the friendship into both server accounts without any request. The tests call it
	/// before logging in, so the friend list the client then loads already holds both names.
	/// </summary>
	private static void MakeFriends(JobHarness game, string a, string b)
	{
		Account first = game.Server.FindAccount(a), second = game.Server.FindAccount(b);
		first.Friends.Add(second.Id);
		second.Friends.Add(first.Id);
	}

	/// <summary>
	/// Returns the first component of type T among the scene objects; unlike the Find of
	/// ServerJobTests it has no activeInHierarchy check, so it can return an inactive one.
	/// </summary>
	private static T Find<T>() where T : Component
	{
		return Engine.AllSceneObjects(false).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	// Two friends, one of whom writes: the Friends button's badge and the writer's row count the unread message, the
	// other row shows none.
	[Fact]
	public void FriendsListShowsFriendsAndTheBadgeCountsUnreadMessages()
	{
		// Only bob is connected, through RemoteClient; carol stays offline and so makes the row
		// that must show no unread count.
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw", "carol:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			MakeFriends(game, "alice", "bob");
			MakeFriends(game, "alice", "carol");
			game.LogIn("alice", "secret");
			// The screen text is kept from the last poll, so a failed wait reports what was last
			// shown.
			string shown = "";
			Assert.True(game.WaitUntil(() => (shown = game.Run("show")).Contains("nameText: \"bob\"") && shown.Contains("nameText: \"carol\""), 10f), shown);

			bob.Send(new Client.Global.FriendMessage("alice", "hi"));
			FriendsButtonController button = Find<FriendsButtonController>();
			// The one FriendMessage bob sends must raise the Friends badge to exactly 1.
			Assert.True(game.WaitUntil(() => button.notificationBubble.Amount == 1, 10f), game.Run("show"));
			Assert.True(button.notificationBubble.gameObject.activeSelf);
			// Rows are matched by friend name; Single throws if a name has no row or more than
			// one.
			FriendListItem[] rows = UnityEngine.Object.FindObjectsOfType<FriendListItem>();
			Assert.Equal(1, rows.Single(r => r.Data.UserName == "bob").NotificationCount);
			Assert.Equal(0, rows.Single(r => r.Data.UserName == "carol").NotificationCount);
		}
	}

	/// <summary>
	/// A pending request from bob is seeded on the server, so it shows as a notification right
	/// after login; accepting it must add bob both to the list shown and to alice's server-side
	/// friends.
	/// </summary>
	[Fact]
	public void AcceptingAFriendRequestMakesThemFriends()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			Account alice = game.Server.FindAccount("alice"), bob = game.Server.FindAccount("bob");
			alice.FriendRequestsFrom.Add(bob.Id);
			game.LogIn("alice", "secret");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("RequestNameText: \"bob\""), 10f), game.Run("show"));

			game.Run("call FriendsNotificationController.HandleClickAccept");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("nameText: \"bob\""), 10f), game.Run("show"));
			Assert.Contains(bob.Id, alice.Friends);
		}
	}

	[Fact]
	public void FriendChatReachesTheFriendAndRemoveEndsTheFriendship()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			MakeFriends(game, "alice", "bob");
			game.LogIn("alice", "secret");
			game.Run("call HomeSceneController.OnFriendsButtonClick");
			game.WaitUntil(() => false, 0.2f);
			// The call is expected to print nothing; any text from Run here makes the test fail
			// before the chat panel is checked.
			Assert.Equal("", game.Run("call FriendsListController/ItemContainer/FriendListItemTemplate(Clone)/friendButton.OnPointerClick null"));
			Assert.Contains("FriendChatPanelController/PlayerName: \"bob\"", game.Run("show"));

			game.Run("call FriendChatPanelController.HandleOnSubmit hello");
			// Has keeps answering from every frame received so far, so this only proves at least
			// one FriendMessage reached bob; Get below reads the last one.
			Assert.True(game.WaitUntil(() => bob.Has(SM.FriendMessage), 10f));
			Assert.Equal("hello", bob.Get<Server.FriendMessage>(SM.FriendMessage).Message);
			bob.Send(new Client.Global.FriendMessage("alice", "hi"));
			// The received line is shown with the sender's name in bold, so the text looked for
			// carries the rich-text tags.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Text: \"<b>bob:</b>hi\""), 10f), game.Run("show"));

			// The friend actions button opens a dialog whose first button removes the friend; the
			// friendship must then be gone from both the client's service and the server account.
			game.Run("call FriendChatPanelController.HandleClickFriendActionsButton");
			game.Run("call DialogController.HandleClickButton1");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.Friends.Count == 0, 10f), game.Run("show"));
			Assert.Empty(game.Server.FindAccount("alice").Friends);
		}
	}

	// Chooses the first game mode on the mode selection view and presses Create Party.
	// The remote player creates a party and invites alice, who joins it through the friend service.
	private static void JoinPartyOf(JobHarness game, RemoteClient host)
	{
		// Bob's party is created first and alice invited into it; the wait on PartyInvites then
		// ensures the invite is at index 0 when it is answered.
		host.Send(new Client.Home.PartyCreateMessage());
		host.Send(new Client.Friend.PartyInviteMessage("alice"));
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.PartyInvites.Count == 1, 10f));
		// The answer sent is PartyResponse.Loading; the wait that follows expects alice to be in
		// the party after it.
		GlobalServiceLocator.FriendService.SendPartyInviteResponse(GlobalServiceLocator.FriendService.PartyInvites[0], PartyResponse.Loading);
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.InParty, 10f));
	}

	/// <summary>
	/// Used by other test classes (ServerJobTests.Say) as well: from the Home screen it opens the
	/// mode list, clicks its first mode, creates a party and waits until the friend service reports
	/// being in it.
	/// </summary>
	internal static void CreateParty(JobHarness game)
	{
		// The Play label doubles as the sign that the Home scene is up; without it the calls below
		// would find no controllers.
		Assert.True(game.WaitUntil(() => game.Run("show").Contains("PlayButtonLabel: \"Play\""), 10f), "the Home scene did not start");
		game.Run("call HomeSceneController.PlayHandler");
		// Gives the mode list a tenth of a second before its item is clicked.
		game.Run("wait 0.1");
		game.Run("call GameModeListItem.HandleClick");
		game.Run("call HomeSceneController.HandleClickCreateParty");
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.InParty, 10f), game.Run("show"));
		// A further tenth of a second before the caller goes on, for example to type into the
		// party chat as Say does.
		game.Run("wait 0.1");
	}

	[Fact]
	public void CreatePartyOpensThePartyView()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			CreateParty(game);
			// A new party holds only its creator.
			Assert.Contains("PartyViewController/viewLabel: \"Players: 1\"", game.Run("show"));
			Assert.NotNull(game.Server.FindAccount("alice").Party);
		}
	}

	[Fact]
	public void PartyHostInvitesChatsAndStartsTheGame()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			MakeFriends(game, "alice", "bob");
			game.LogIn("alice", "secret");
			CreateParty(game);

			game.Run("call PartyViewController/InviteButton.OnPointerClick null");
			// The invite popup's path is shared by three steps: the name is typed, added to the
			// popup's list by hand, then the invite is sent.
			const string InvitePopup = "HomeSceneController/PopupController/PartyInvitePopupPrefab(Clone)/";
			game.Run("call " + InvitePopup + "UserNameInputField.text bob");
			game.Run("call " + InvitePopup + "ButtonAddUserManual.OnPointerClick null");
			game.Run("call " + InvitePopup + "ButtonInvite.OnPointerClick null");
			Assert.True(game.WaitUntil(() => bob.Has(SM.PartyInviteNotification), 10f), game.Run("show"));

			// Bob answers with the party id taken from the last invite notification he received.
			PartyInvite invite = bob.Get<Server.PartyInviteNotificationMessage>(SM.PartyInviteNotification).PartyInvite;
			bob.Send(new Client.Friend.PartyResponseMessage(PartyResponse.Accept, invite.PartyId));
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.PartyMembers.Count == 2, 10f), game.Run("show"));

			game.Run("call PartyViewController/partyChatListener.HandleOnSubmit hello");
			Assert.True(game.WaitUntil(() => bob.Has(SM.PartyChatMessage), 10f));
			bob.Send(new Client.Home.PartyMessage("hi alice"));
			// ChatLines belongs to GameJobTests; a party line arrives as "sender: text".
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Contains("bob: hi alice"), 10f), game.Run("show"));

			// Starting from the party view takes every member into a lobby, so bob's server
			// account must have one too, though bob has no scene.
			game.Run("call PartyViewController/StartButton.OnPointerClick null");
			Assert.True(game.WaitForScene("Lobby", 10f), game.Run("show"));
			Assert.NotNull(game.Server.FindAccount("bob").Lobby);
		}
	}

	[Fact]
	public void AcceptedPartyInviteJoinsThePartyAndLeaveQuitsIt()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			game.LogIn("alice", "secret");
			bob.Send(new Client.Home.PartyCreateMessage());
			bob.Send(new Client.Friend.PartyInviteMessage("alice"));
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.PartyInvites.Count == 1, 10f));

			// Leaving is the job here: the answer goes straight through the friend service (StartStoreAndSocialJobTests plays the view).
			GlobalServiceLocator.FriendService.SendPartyInviteResponse(GlobalServiceLocator.FriendService.PartyInvites[0], PartyResponse.Loading);
			// The party is read from bob's server account, and its Members list is polled live
			// below; that object is expected to go from 2 members to 1 when alice leaves.
			Party party = game.Server.FindAccount("bob").Party;
			Assert.True(game.WaitUntil(() => party.Members.Count == 2 && GlobalServiceLocator.FriendService.InParty, 10f), game.Run("show"));

			GlobalServiceLocator.FriendService.LeaveParty();
			Assert.True(game.WaitUntil(() => party.Members.Count == 1, 10f));
			Assert.True(game.WaitUntil(() => !GlobalServiceLocator.FriendService.InParty, 10f));
		}
	}

	[Fact]
	public void SystemCommandTypedInChatGetsTheModeratorAnswer()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			game.LogIn("alice", "secret");
			CreateParty(game);
			ModeratorMessageInfo answer = null;
			GlobalServiceLocator.ChatService.OnModeratorMessageReceived += info => answer = info;

			// The quotes keep the command and its argument together as one text for the call.
			game.Run("call PartyViewController/partyChatListener.HandleOnSubmit \"/system accountinfo bob\"");
			Assert.True(game.WaitUntil(() => answer != null, 10f));
			Assert.Equal("bob", answer.Username);
			Assert.Equal(game.Server.FindAccount("bob").Id, answer.AccountId);
		}
	}

	[Fact]
	public void DebugPanelLogsInAndJoinsALobby()
	{
		// No LogIn here: the debug panel's fields and its login-to-lobby button alone must carry
		// the game from its start into the Lobby scene.
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Run("call DebugPanelController/UsernameField.text alice");
			game.Run("call DebugPanelController/PasswordField.text secret");
			game.Run("call DebugPanelController.HandleClickLoginToLobby");
			Assert.True(game.WaitForScene("Lobby"), game.Run("show"));
			Assert.NotNull(game.Server.FindAccount("alice").Lobby);
		}
	}

	[Fact]
	public void WinnerSharesTheWinToFacebook()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		try
		{
			AccountJobTests.FacebookLogIn(game);
			// Everyone a Sheriff: the game ends at its first check with the Town's, alice's, win.
			GameJobTests.HostCustomGame(game, Enumerable.Repeat("Town/Sheriff", 7).ToArray());
			Assert.True(game.WaitForScene("EndGame", 120f), game.Run("show"));
			string popup = null;
			// Only a popup whose path ends in "(Clone)" counts; its path is kept so the share
			// button can be called by name below.
			Assert.True(game.WaitUntil(() => (popup = Engine.AllSceneObjects(false).Where(go => go.GetComponent<ShareWinPopupController>() != null)
				.Select(Engine.PathOf).FirstOrDefault(path => path.EndsWith("(Clone)"))) != null, 30f), game.Run("show"));
			game.WaitUntil(() => false, 0.5f);
			int shares = 0;
			// Lines logged before this point are not seen. Interlocked keeps the count right if
			// the server logs from another thread.
			game.Server.Logger = line => { if (line.Contains("FBWinShare")) Interlocked.Increment(ref shares); };
			game.Run("call " + popup + "/ShareButton.OnPointerClick null");
			Assert.True(game.WaitUntil(() => !Engine.AllSceneObjects(false).Any(go => go.GetComponent<ShareWinPopupController>() != null && Engine.PathOf(go) == popup), 10f));
			// A further second lets a second share arrive before counting, so the assertion proves
			// one click sends exactly one share.
			game.WaitUntil(() => false, 1f);
			Assert.Equal(1, shares);
		}
		finally
		{
			// The stand-in's sign-in is process-wide: the next test's game must start signed out.
			Facebook.Unity.FB.LogOut();
		}
	}

	// ---- Rules and error paths the jobs rest on ----

	[Fact]
	public void AddFriendRefusesYourselfAndAFriendYouHave()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			MakeFriends(game, "alice", "bob");
			game.LogIn("alice", "secret");
			bool sent = false;
			// Once any logged line holds FriendAdd, sent stays true.
			game.Server.Logger = line => sent |= line.Contains("FriendAdd");
			game.Run("call HomeScenePopupController.ShowAddFriendDialog");
			// "Alice" is the user's own name with a capital, so the test expects the self check to
			// ignore case; "bob" is already a friend. Each attempt must raise a dialog, which the
			// first button closes.
			foreach (string name in new[] { "Alice", "bob" })
			{
				game.Run("call HomeSceneController/PopupController/addFriendPanelPrefab(Clone)/InputField.text " + name);
				game.Run("call AddFriendPopupController.OnClickAdd");
				Assert.NotNull(Find<DialogController>());
				game.Run("call DialogController.HandleClickButton1");
				game.WaitUntil(() => false, 0.2f);
			}
			Assert.False(sent);
		}
	}

	[Fact]
	public void DecliningAFriendRequestDropsItOnBothSides()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			Account alice = game.Server.FindAccount("alice"), bob = game.Server.FindAccount("bob");
			// A pending request from bob is seeded on the server; declining must clear it there,
			// remove the notification row and leave no friend behind.
			alice.FriendRequestsFrom.Add(bob.Id);
			game.LogIn("alice", "secret");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("RequestNameText: \"bob\""), 10f), game.Run("show"));

			game.Run("call FriendsNotificationController.HandleClickDecline");
			Assert.True(game.WaitUntil(() => alice.FriendRequestsFrom.Count == 0, 10f));
			Assert.DoesNotContain("RequestNameText", game.Run("show"));
			Assert.Empty(GlobalServiceLocator.FriendService.Friends);
		}
	}

	[Fact]
	public void AFriendComingOnlineShowsOnlineInTheList()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			MakeFriends(game, "alice", "bob");
			game.LogIn("alice", "secret");
			// Bob has an account but no connection yet, so his row starts Offline.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("statusText: \"Offline\""), 10f), game.Run("show"));
			// Bob is connected only inside this block; Dispose closes his connection at its end.
			using (new RemoteClient(game, "bob", "pw"))
			{
				Assert.True(game.WaitUntil(() => game.Run("show").Contains("statusText: \"Online\""), 10f), game.Run("show"));
			}
		}
	}

	[Fact]
	public void AMessageToAnOfflineFriendIsNotSent()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			MakeFriends(game, "alice", "bob");
			game.LogIn("alice", "secret");
			// Bob is the only friend, so Single gets his entry; the chat panel must show that same
			// object.
			Friend bob = GlobalServiceLocator.FriendService.Friends.Single();
			game.Run("call HomeSceneController.OnFriendsButtonClick");
			game.WaitUntil(() => false, 0.2f);
			game.Run("call FriendsListController/ItemContainer/FriendListItemTemplate(Clone)/friendButton.OnPointerClick null");
			Assert.Same(bob, Find<FriendChatPanelController>().Friend);
			bool sent = false;
			game.Server.Logger = line => sent |= line.Contains("FriendMessage");

			game.Run("call FriendChatPanelController.HandleOnSubmit hello");
			game.WaitUntil(() => false, 0.5f);
			Assert.False(sent);
			// Besides no frame reaching the server, no conversation must have been started for
			// bob.
			Assert.Null(GlobalServiceLocator.FriendService.GetFriendConversation(bob));
		}
	}

	[Fact]
	public void BeingKickedFromAPartyLeavesItAndRaisesTheBadge()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			game.LogIn("alice", "secret");
			JoinPartyOf(game, bob);

			// Bob, as host, kicks alice: she must leave the party and the Friends badge must count
			// one notification.
			bob.Send(new Client.Friend.PartyKickMessage("alice"));
			Assert.True(game.WaitUntil(() => !GlobalServiceLocator.FriendService.InParty, 10f));
			FriendsButtonController button = Find<FriendsButtonController>();
			Assert.True(game.WaitUntil(() => button.notificationBubble.Amount == 1, 10f));
		}
	}

	[Fact]
	public void InvitingAnOfflineUserMarksTheInviteFailed()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			game.LogIn("alice", "secret");
			CreateParty(game);
			// Bob has an account but no connection, so the invite's status is expected to become
			// Failed.
			GlobalServiceLocator.FriendService.InvitePlayerToParty("bob");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.PartyMemberInvites.Any(i => i.Username == "bob" && i.Status == PartyMemberInviteStatus.Failed), 10f));
		}
	}

	[Fact]
	public void AnUnknownSystemCommandIsNotSent()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			CreateParty(game);
			string invalid = null;
			GlobalServiceLocator.ChatService.OnInvalidChatCommand += command => invalid = command;
			bool sent = false;
			// Either text marks a send, so an unknown command must neither go out as a command nor
			// fall through as plain party chat.
			game.Server.Logger = line => sent |= line.Contains("SystemCommand") || line.Contains("PartyMessage");

			game.Run("call PartyViewController/partyChatListener.HandleOnSubmit \"/frobnicate now\"");
			game.WaitUntil(() => false, 0.5f);
			// The invalid-command event gets the command's name without the slash or its
			// arguments.
			Assert.Equal("frobnicate", invalid);
			// A known command whose position is not a number is invalid too.
			game.Run("call PartyViewController/partyChatListener.HandleOnSubmit \"/ignore abc\"");
			game.WaitUntil(() => false, 0.5f);
			Assert.Equal("ignore", invalid);
			Assert.False(sent);
		}
	}

	[Fact]
	public void PartyHostChangesTheModeForTheParty()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			CreateParty(game);
			// The party's mode before the change; the new mode is picked as the first one in the
			// popup with another id.
			int before = GlobalServiceLocator.FriendService.GameMode.Id;
			game.Run("call PartyViewController/GameModeSelectButton.OnPointerClick null");
			PartyGameModeSelectPopupController popup = Find<PartyGameModeSelectPopupController>();
			Assert.NotNull(popup);
			game.WaitUntil(() => false, 0.2f);
			string types = "HomeSceneController/PopupController/partyGameModeSelectPopupPrefab(Clone)/GameTypeList/ItemContainer/ItemTemplate(Clone)/";
			GameJobTests.Click(game, types + "button", go => go.GetComponentInParent<GameTypeListItem>().Data.Name == "Custom");
			game.WaitUntil(() => false, 0.2f);
			// First throws if the Custom type offers no mode other than the current one.
			GameModeListItem other = popup.GetComponentsInChildren<GameModeListItem>().First(item => item.Data.Id != before);
			GameJobTests.Click(game, types + "GameModeContainer/GameModeListItemPrefab(Clone)/button", go => go.GetComponentInParent<GameModeListItem>() == other);
			game.Run("call HomeSceneController/PopupController/partyGameModeSelectPopupPrefab(Clone)/ButtonOK.OnPointerClick null");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.GameMode.Id == other.Data.Id, 10f), game.Run("show"));
			Assert.Contains("GameModeSelectButton/Text: \"" + other.Data.Label + "\"", game.Run("show"));
		}
	}

	[Fact]
	public void WhenTheHostLeavesTheNextMemberHostsTheParty()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			game.LogIn("alice", "secret");
			JoinPartyOf(game, bob);
			// Having joined bob's party, alice is not its host.
			Assert.False(GlobalServiceLocator.FriendService.IAmPartyHost);

			bob.Send(new Client.Lobby.PartyLeave());
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.IAmPartyHost, 10f));
			// The line must end right after "[button]"; a disabled button is shown with "
			// (disabled)" after it, so this means alice can now invite.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("PartyViewController/InviteButton [button]\n"), 10f), game.Run("show"));
		}
	}
}

// A second account played over TCP: frames built with the game's Client.* messages, read with its Server.* parsers.
public sealed class RemoteClient : IDisposable
{
	private readonly TcpClient tcp_;
	private readonly NetworkStream stream_;
	/// <summary>
	/// Every frame received, in order and never removed; shared between the reader thread and the
	/// test thread, so each access holds its lock.
	/// </summary>
	private readonly List<byte[]> frames_ = new List<byte[]>();

	/// <summary>
	/// The reader thread starts before the login is sent so the reply is captured; the constructor
	/// returns only after a LoadHomePage frame arrives, or fails its assertion within ten seconds.
	/// </summary>
	public RemoteClient(JobHarness game, string name, string password)
	{
		tcp_ = new TcpClient("127.0.0.1", game.Server.Port);
		stream_ = tcp_.GetStream();
		new Thread(Read) { IsBackground = true }.Start();
		// Logs in with the given name and password as a web client.
		Send(new Client.Login.RequestLoadHomePage(name, password, Client.LoginType.Web, 0, Client.Platform.WEB, 1));
		Assert.True(game.WaitUntil(() => Has(SM.LoadHomePage), 10f), name + " could not log in");
	}

	/// <summary>
	/// Writes the message's serialized bytes to the socket in one call, from the calling thread.
	/// </summary>
	public void Send(Client.BaseMessage message)
	{
		byte[] frame = message.Serialize();
		stream_.Write(frame, 0, frame.Length);
	}

	/// <summary>
	/// The first byte of a frame is its message type. Frames are never cleared, so once a type has
	/// arrived this stays true for the rest of the connection.
	/// </summary>
	public bool Has(SM type)
	{
		lock (frames_) return frames_.Any(f => f[0] == (byte)type);
	}

	// The last frame of that type, read by the game's parser.
	public T Get<T>(SM type) where T : Server.BaseMessage
	{
		byte[] frame;
		lock (frames_) frame = frames_.Last(f => f[0] == (byte)type);
		return (T)Activator.CreateInstance(typeof(T), frame);
	}

	/// <summary>
	/// Splits the byte stream at zero bytes: each run of non-zero bytes is one frame. Bytes after
	/// the last zero stay in pending across reads, so reads of [5,1,0,7] then [2,0] give frames
	/// [5,1] and [7,2]; repeated zeros make no empty frame.
	/// </summary>
	private void Read()
	{
		List<byte> pending = new List<byte>();
		byte[] buffer = new byte[4096];
		try
		{
			int read;
			// The loop ends when the server closes the connection; any exception, such as the one
			// Read throws once Dispose closes the socket, ends the thread quietly.
			while ((read = stream_.Read(buffer, 0, buffer.Length)) > 0)
			{
				for (int i = 0; i < read; i++)
				{
					if (buffer[i] != 0)
					{
						pending.Add(buffer[i]);
					}
					else if (pending.Count > 0)
					{
						lock (frames_) frames_.Add(pending.ToArray());
						pending.Clear();
					}
				}
			}
		}
		catch (Exception) { }
	}

	/// <summary>
	/// Closing the socket ends bob's connection on the server, which is how
	/// AFriendComingOnlineShowsOnlineInTheList limits bob's time online.
	/// </summary>
	public void Dispose()
	{
		tcp_.Close();
	}
}
