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
using Xunit.Abstractions;
using SM = Server.MessageType;

public class SocialJobTests
{
	private readonly ITestOutputHelper log_;

	public SocialJobTests(ITestOutputHelper log)
	{
		log_ = log;
	}

	// Types the name and password into the Login scene's fields and presses Login.
	private static void LogIn(JobHarness game, string name, string password)
	{
		game.Run("call LoginSceneController/UsernameField.text " + name);
		game.Run("call LoginSceneController/PasswordField.text " + password);
		game.LogIn(name, password);
	}

	private static void MakeFriends(JobHarness game, string a, string b)
	{
		Account first = game.Server.FindAccount(a), second = game.Server.FindAccount(b);
		first.Friends.Add(second.Id);
		second.Friends.Add(first.Id);
	}

	private static T Find<T>() where T : Component
	{
		return Engine.AllSceneObjects(false).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	[Fact]
	public void FriendsListShowsFriendsAndTheBadgeCountsUnreadMessages()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			MakeFriends(game, "alice", "bob");
			LogIn(game, "alice", "secret");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("nameText: \"bob\""), 10f), game.Run("show"));

			bob.Send(new Client.Global.FriendMessage("alice", "hi"));
			FriendsButtonController button = Find<FriendsButtonController>();
			Assert.True(game.WaitUntil(() => button.notificationBubble.Amount == 1, 10f), game.Run("show"));
		}
	}

	[Fact]
	public void AddFriendSendsARequestToTheNamedUser()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			LogIn(game, "alice", "secret");
			game.Run("call HomeScenePopupController.ShowAddFriendDialog");
			AddFriendPopupController popup = Find<AddFriendPopupController>();
			Assert.NotNull(popup);
			popup.InputField.text = "bob";
			game.Run("call AddFriendPopupController.OnClickAdd");
			Account alice = game.Server.FindAccount("alice"), bob = game.Server.FindAccount("bob");
			Assert.True(game.WaitUntil(() => bob.FriendRequestsFrom.Contains(alice.Id), 10f));
		}
	}

	[Fact]
	public void AcceptingAFriendRequestMakesThemFriends()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			Account alice = game.Server.FindAccount("alice"), bob = game.Server.FindAccount("bob");
			alice.FriendRequestsFrom.Add(bob.Id);
			LogIn(game, "alice", "secret");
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
			LogIn(game, "alice", "secret");
			// The friends panel hands the chosen friend to the chat panel, as its list would.
			Find<FriendChatPanelController>().Friend = GlobalServiceLocator.FriendService.Friends.Single();

			game.Run("call FriendChatPanelController.HandleOnSubmit hello");
			Assert.True(game.WaitUntil(() => bob.Has(SM.FriendMessage), 10f));
			Assert.Equal("hello", bob.Get<Server.FriendMessage>(SM.FriendMessage).Message);

			game.Run("call FriendChatPanelController.HandleClickFriendActionsButton");
			game.Run("call DialogController.HandleClickButton1");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.Friends.Count == 0, 10f), game.Run("show"));
			Assert.Empty(game.Server.FindAccount("alice").Friends);
		}
	}

	// Chooses the first game mode on the mode selection view and presses Create Party.
	private static void CreateParty(JobHarness game)
	{
		game.Run("call HomeSceneController.PlayHandler");
		// The scene's ViewStates list (filled in the inspector) would show the mode view here.
		game.Run("call GameModeSelectViewController.SetActive true");
		game.Run("call GameModeListItem.HandleClick");
		game.Run("call HomeSceneController.HandleClickCreateParty");
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.InParty, 10f), game.Run("show"));
	}

	[Fact]
	public void CreatePartyOpensThePartyView()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			LogIn(game, "alice", "secret");
			CreateParty(game);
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
			LogIn(game, "alice", "secret");
			CreateParty(game);

			game.Run("call PartyViewController.OnClickInviteFriends");
			PartyInvitePopupController popup = Find<PartyInvitePopupController>();
			Assert.NotNull(popup);
			popup.UserNameInputField.text = "bob";
			game.Run("call PartyInvitePopupController.HandleButtonInviteUserManualClicked");
			game.Run("call PartyInvitePopupController.HandleButtonInviteClicked");
			Assert.True(game.WaitUntil(() => bob.Has(SM.PartyInviteNotification), 10f), game.Run("show"));

			PartyInvite invite = bob.Get<Server.PartyInviteNotificationMessage>(SM.PartyInviteNotification).PartyInvite;
			bob.Send(new Client.Friend.PartyResponseMessage(PartyResponse.Accept, invite.PartyId));
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.PartyMembers.Count == 2, 10f), game.Run("show"));

			game.Run("call PartyChatListener.HandleOnChatInput hello");
			Assert.True(game.WaitUntil(() => bob.Has(SM.PartyChatMessage), 10f));
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("hello"), 10f), game.Run("show"));

			game.Run("call PartyViewController.OnClickStartGame");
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
			LogIn(game, "alice", "secret");
			bob.Send(new Client.Home.PartyCreateMessage());
			bob.Send(new Client.Friend.PartyInviteMessage("alice"));
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.PartyInvites.Count == 1, 10f));

			// No view of received invites is in the code: the answer goes through the friend service.
			GlobalServiceLocator.FriendService.SendPartyInviteResponse(GlobalServiceLocator.FriendService.PartyInvites[0], PartyResponse.Loading);
			Party party = game.Server.FindAccount("bob").Party;
			Assert.True(game.WaitUntil(() => party.Members.Count == 2, 10f), game.Run("show"));

			GlobalServiceLocator.FriendService.LeaveParty();
			Assert.True(game.WaitUntil(() => !GlobalServiceLocator.FriendService.InParty, 10f));
			Assert.Single(party.Members);
		}
	}
}

// A second account played over TCP: frames built with the game's Client.* messages, read with its Server.* parsers.
public sealed class RemoteClient : IDisposable
{
	private readonly TcpClient tcp_;
	private readonly NetworkStream stream_;
	private readonly List<byte[]> frames_ = new List<byte[]>();

	public RemoteClient(JobHarness game, string name, string password)
	{
		tcp_ = new TcpClient("127.0.0.1", game.Server.Port);
		stream_ = tcp_.GetStream();
		new Thread(Read) { IsBackground = true }.Start();
		Send(new Client.Login.RequestLoadHomePage(name, password, Client.LoginType.Web, 0, Client.Platform.WEB, 1));
		Assert.True(game.WaitUntil(() => Has(SM.LoadHomePage), 10f), name + " could not log in");
	}

	public void Send(Client.BaseMessage message)
	{
		byte[] frame = message.Serialize();
		stream_.Write(frame, 0, frame.Length);
	}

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

	private void Read()
	{
		List<byte> pending = new List<byte>();
		byte[] buffer = new byte[4096];
		try
		{
			int read;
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

	public void Dispose()
	{
		tcp_.Close();
	}
}
