// Jobs of the start, the store and the friends, played from the game's start: the loading percentage, the store of the
// platform, the automatic bug report, the friend request result and the answer to a party invite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StandInPlayer;
using StandInServer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using SM = Server.MessageType;

public class StartStoreAndSocialJobTests
{
	[Fact]
	public void LoadingShowsARisingPercentageBeforeLogin()
	{
		// The Player writes everything it prints into this writer, so the test reads what each
		// "show" gives back.
		StringWriter output = new StringWriter();
		PlayerHost player = new PlayerHost(output) { Paced = false };
		// The Player gets a data folder of its own, under a new GUID in the temp path.
		player.Start("Loading", Path.Combine(Path.GetTempPath(), "client-tests", Guid.NewGuid().ToString("N")));
		List<int> shown = new List<int>();
		Assert.True(player.WaitUntil(() =>
		{
			// The writer is cleared before each "show", so the match below reads only this poll's
			// percentage and not an older one.
			output.GetStringBuilder().Clear();
			player.Execute("show");
			Match percent = Regex.Match(output.ToString(), "LoadingSceneController/Percent: \"(\\d+)%\"");
			// A percentage is kept only when it differs from the last one kept. For example, polls
			// showing 40, 40, 55 keep 40 and 55. Polling ends when the active scene is Login, or
			// fails after 30 seconds.
			if (percent.Success && (shown.Count == 0 || shown.Last() != int.Parse(percent.Groups[1].Value)))
			{
				shown.Add(int.Parse(percent.Groups[1].Value));
			}
			return Engine.ActiveScene == "Login";
		}, 30f));
		// More than two different values mean the percentage moved during loading. The failure
		// message lists them.
		Assert.True(shown.Count > 2, string.Join(",", shown));
		// The list must equal its sorted copy, so it never goes down. For example, 10,40,100
		// passes and 10,40,30 fails.
		Assert.Equal(shown.OrderBy(p => p), shown);
	}

	[Fact]
	public void RealMoneyBuyOnAndroidIsDeclinedByTheStore()
	{
		// As the Player's --platform Android sets it.
		Application.platform = RuntimePlatform.Android;
		// The platform is static, so the finally puts LinuxPlayer back for the tests that run
		// after this one.
		try
		{
			using (JobHarness game = new JobHarness("alice:secret"))
			{
				AccountJobTests.EnterHome(game);
				// Log returns what was logged while the buy ran, including the store's failure
				// line.
				string log = JobHarness.Log(() => AccountJobTests.Buy(game, "Town Points", "Town Points", "USD"));
				Assert.Contains("Purchase of town_points_500 Failed: PaymentDeclined", log);
				// After a second of waiting, the home label and the server's account must both
				// read 500.
				game.Run("wait 1");
				Assert.Contains("HomeSceneController/CurrencyController/TownPointLabel: \"500\"", game.Run("show"));
				Assert.Equal(500, game.Server.FindAccount("alice").TownPoints);
			}
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}

	// With the profile's automatic bug reporting on, a fault met while a message is handled (a game's role told to a
	// player at home) drops the connection as unexpected: the report is sent, and Login says what happened.
	[Fact]
	public void AFaultInAReceivedMessageSendsTheAutomaticReport()
	{
		// Assets is copied into a temp folder. Its Resources gets a changed profile, and its
		// StreamingAssets links to the real folder.
		string assets = Path.Combine(Path.GetTempPath(), "client-tests", Guid.NewGuid().ToString("N"), "Assets");
		Directory.CreateDirectory(Path.Combine(assets, "Resources"));
		Directory.CreateSymbolicLink(Path.Combine(assets, "StreamingAssets"), Application.streamingAssetsPath);
		// The replace acts only on this exact text; with other spacing, the profile is copied
		// unchanged.
		File.WriteAllText(Path.Combine(assets, "Resources", "SharedInfoProfile.json"), File.ReadAllText(Path.Combine(Resources.Folder, "SharedInfoProfile.json"))
			.Replace("\"AutoBugReportingEnabled\": false", "\"AutoBugReportingEnabled\": true"));
		// The old dataPath is kept so the finally can restore it for later tests.
		string dataPath = Application.dataPath;
		Application.dataPath = assets;
		try
		{
			using (JobHarness game = new JobHarness("alice:secret"))
			{
				game.LogIn("alice", "secret");
				bool atLogin = false;
				string log = JobHarness.Log(() =>
				{
					// The message is sent and the scene waited for inside Log, so the report's
					// line is captured too.
					game.Server.FindAccount("alice").Send(new Out(SM.RoleAndPosition).B1(1).B1(3));
					atLogin = game.WaitForScene("Login");
				});
				Assert.True(atLogin, log);
				// The tests have no bug report service, so the automatic report shows up as this
				// log line.
				Assert.Contains("Bug report not sent (no service): [Auto] User Disconnected - alice", log);
				Assert.True(game.WaitUntil(() => game.Run("show").Contains("An unexpected network error happened."), 5f), game.Run("show"));
			}
		}
		finally
		{
			Application.dataPath = dataPath;
		}
	}

	[Fact]
	public void AFailedFriendRequestSaysSoAndAPendingOneIsNotSentAgain()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			game.LogIn("alice", "secret");
			game.Run("call HomeScenePopupController.ShowAddFriendDialog");
			// A name that no account has, so the server's answer is the failure message.
			game.Run("call HomeSceneController/PopupController/addFriendPanelPrefab(Clone)/InputField.text nobody_here");
			game.Run("call AddFriendPopupController.OnClickAdd");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"The friend request failed.\""), 10f), game.Output.ToString());

			Account bob = game.Server.FindAccount("bob");
			game.Run("call HomeSceneController/PopupController/addFriendPanelPrefab(Clone)/InputField.text bob");
			game.Run("call AddFriendPopupController.OnClickAdd");
			// The second request reaches the server as one request from alice on bob's account.
			Assert.True(game.WaitUntil(() => bob.FriendRequestsFrom.Count == 1, 10f));
			// The server's answer marks the request as waiting.
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.FriendService.RecentFriendRequests.Contains("bob"), 10f));
			game.Run("call HomeSceneController/PopupController/addFriendPanelPrefab(Clone)/InputField.text bob");
			game.Run("call AddFriendPopupController.OnClickAdd");
			// This is checked at once with no wait. A name already in RecentFriendRequests gets
			// this message instead of a new request.
			Assert.Contains("MessageText: \"A friend request to BOB is waiting.\"", game.Run("show"));
		}
	}

	[Fact]
	public void APartyInviteIsDeclinedOrAcceptedFromTheNotificationsView()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw", "carol:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		using (RemoteClient carol = new RemoteClient(game, "carol", "pw"))
		{
			game.LogIn("alice", "secret");
			// Carol's invite first, so that hers is the first row.
			string rows = null;
			// Each host creates a party and then invites alice. The next host starts only when
			// this host's row shows.
			foreach (RemoteClient host in new[] { carol, bob })
			{
				host.Send(new Client.Home.PartyCreateMessage());
				host.Send(new Client.Friend.PartyInviteMessage("alice"));
				string name = host == carol ? "carol" : "bob";
				// rows keeps the last "show" output, for the row path below and as the failure
				// message.
				Assert.True(game.WaitUntil(() => (rows = game.Run("show")).Contains("HostNameText: \"" + name + "\""), 10f), rows);
			}
			game.Run("wait 0.2");
			// Group 1 is the path of carol's row, without its HostNameText part.
			string row = Regex.Match(rows, "(\\S+/PartyInviteTemplate\\(Clone\\))/HostNameText: \"carol\"").Groups[1].Value;

			game.Run("call " + row + "/DeclineButton.OnPointerClick null");
			// Carol's party is taken now and checked at the end: alice never joined it.
			Party declined = game.Server.FindAccount("carol").Party;
			Assert.True(game.WaitUntil(() => carol.Get<Server.PendingPartyInviteStatusMessage>(SM.PendingPartyInviteStatus).Status == PartyMemberInviteStatus.Denied, 10f));
			Assert.True(game.WaitUntil(() => !game.Run("show").Contains("HostNameText: \"carol\""), 10f), game.Run("show"));

			// The path matches rows by name only, so once carol's row is gone, the same path
			// reaches bob's row.
			game.Run("call " + row + "/AcceptButton.OnPointerClick null");
			Party party = game.Server.FindAccount("bob").Party;
			// Two members means bob and alice, and the friend service sees alice in a party.
			Assert.True(game.WaitUntil(() => party.Members.Count == 2 && GlobalServiceLocator.FriendService.InParty, 10f), game.Run("show"));
			Assert.Single(declined.Members);
		}
	}
}
