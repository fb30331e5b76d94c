// Stands in for the game server: lobbies of a mode (computer players fill them), custom roles, host repicks, and the ranked queue.
using System;
using System.Collections.Generic;
using System.Linq;
using CM = Client.MessageType;
using SM = Server.MessageType;

namespace StandInServer
{
	/// <summary>A seat of a lobby or game: a connected account, or a computer player when Account is null.</summary>
	public class Seat
	{
		public int Position;
		public Account Account;
		public string Name;
		public int Icon;
		public bool IsBot { get { return Account == null; } }
	}

	public class Lobby
	{
		public readonly GameServer Server;
		public readonly ModeInfo Mode;
		public readonly List<Seat> Seats = new List<Seat>();
		public readonly List<int> CustomRoles = new List<int>();
		public Account Host;
		public DateTime? StartAt;
		// While a lobby that starts by itself fills: when its next computer player takes a seat.
		public DateTime? NextComputerAt;
		public readonly HashSet<Account> RepickVotes = new HashSet<Account>();

		// A computer player takes a seat this often (seconds of the timing profile) in a lobby that starts by itself.
		const double ComputerJoinSeconds = 1;

		public Lobby(GameServer server, ModeInfo mode)
		{
			Server = server;
			Mode = mode;
		}

		public IEnumerable<Account> Humans { get { return Seats.Where(s => !s.IsBot).Select(s => s.Account); } }

		public void Broadcast(Out message, Account except = null)
		{
			foreach (Account a in Humans.ToList())
			{
				if (a != except) a.Send(message);
			}
		}

		public static Out Joined(Seat seat, bool isHost, bool isMe)
		{
			return new Out(SM.UserJoinedGame).Bool(isHost).Bool(!isMe)
				.Txt(seat.Name.Replace("*", "") + "*").B1(seat.Position).B1(Math.Min(seat.Icon, 120));
		}

		// Positions stay 0..n-1 in join order: the client renumbers its list the same way when someone leaves.
		int FreePosition()
		{
			return Seats.Count;
		}

		public bool HasRoom { get { return Seats.Count < Mode.MaximumPlayers; } }

		public void Join(Account account)
		{
			if (Host == null && Mode.IsCustom) Host = account;
			string[] selections = account.Selections.Split(',');
			Seat seat = new Seat { Position = FreePosition(), Account = account, Name = account.Name, Icon = selections.Length > 4 ? In.Int(selections[4]) : 0 };
			Seats.Add(seat);
			account.Lobby = this;
			account.Send(new Out(SM.CreateLobby).Bool(account == Host).B1(Mode.Id));
			foreach (Seat other in Seats.OrderBy(s => s.Position))
			{
				if (other != seat) account.Send(Joined(other, other.Account != null && other.Account == Host, false));
			}
			Broadcast(Joined(seat, account == Host, false), account);
			account.Send(Joined(seat, account == Host, true));
			if (Mode.IsCustom && account != Host)
			{
				foreach (int role in CustomRoles) account.Send(new Out(SM.HostClickedAdd).B1(role));
			}
			if (!Mode.IsCustom)
			{
				// Computer players join one by one, then the countdown starts: the client has its Lobby scene by then.
				if (StartAt == null && NextComputerAt == null) NextComputerAt = DateTime.UtcNow + Server.Seconds(ComputerJoinSeconds);
			}
			else if (Seats.Count >= Mode.MaximumPlayers) FillAndCountDown();
			else Fill(Mode.MinimumPlayers);
			Server.SendPlayerCounts();
		}

		int Wanted { get { return Math.Min(Mode.MaximumPlayers, Math.Max(Mode.MinimumPlayers, CustomRoles.Count)); } }

		/// <summary>Adds computer players up to the mode's minimum (or the custom list's size) and starts the countdown.</summary>
		public void FillAndCountDown()
		{
			Fill(Wanted);
			NextComputerAt = null;
			if (StartAt == null)
			{
				StartAt = DateTime.UtcNow + Server.Seconds(Server.Rules.Timing(Mode, "lobby_start", 10));
				Broadcast(new Out(SM.HostClickedStart));
			}
		}

		/// <summary>Computer players take seats up to that many (a custom lobby gets its minimum at once, for the host's start).</summary>
		void Fill(int wanted)
		{
			while (Seats.Count < wanted) AddComputer();
		}

		void AddComputer()
		{
			Seat bot = new Seat { Position = FreePosition() };
			bot.Name = "Computer" + (bot.Position + 1);
			Seats.Add(bot);
			Broadcast(Joined(bot, false, false));
		}

		public void Leave(Account account)
		{
			Seat seat = Seats.FirstOrDefault(s => s.Account == account);
			if (seat == null) return;
			Seats.Remove(seat);
			RepickVotes.Remove(account);
			account.Lobby = null;
			for (int i = 0; i < Seats.Count; i++) Seats[i].Position = i;
			Broadcast(new Out(SM.UserLeftGame).B1(seat.Position));
			if (Host == account)
			{
				Host = Humans.FirstOrDefault();
				if (Host != null) Host.Send(new Out(SM.SetHost));
			}
		}

		public void Tick(DateTime now)
		{
			if (NextComputerAt != null && now >= NextComputerAt.Value)
			{
				if (Seats.Count < Wanted)
				{
					AddComputer();
					NextComputerAt = now + Server.Seconds(ComputerJoinSeconds);
				}
				else
				{
					FillAndCountDown();
					Server.SendPlayerCounts();
				}
			}
			if (StartAt != null && now >= StartAt.Value) Server.StartGame(this);
		}

		/// <summary>
		/// A vote to pick a new host: while votes are missing (half the lobby's people, rounded up) everyone is told how
		/// many; then another person, picked at random, becomes the host.
		/// </summary>
		public void VoteRepick(Account voter)
		{
			if (Host == null || !Humans.Contains(voter)) return;
			RepickVotes.Add(voter);
			int needed = (Humans.Count() + 1) / 2 - RepickVotes.Count;
			if (needed > 0)
			{
				Broadcast(new Out(SM.VotedRepickHost).B1(needed));
				return;
			}
			RepickVotes.Clear();
			List<Seat> others = Seats.Where(s => !s.IsBot && s.Account != Host).ToList();
			if (others.Count == 0) return;
			Seat chosen = others[Server.Next(others.Count)];
			Account old = Host;
			Host = chosen.Account;
			Broadcast(new Out(SM.AssignNewHost).B1(chosen.Position));
			old.Send(new Out(SM.NoLongerHost));
			Host.Send(new Out(SM.SetHost));
		}
	}

	public partial class GameServer
	{
		readonly List<Lobby> lobbies_ = new List<Lobby>();
		readonly Dictionary<Account, DateTime> rankedQueue_ = new Dictionary<Account, DateTime>();
		readonly Dictionary<Account, int> rankedModes_ = new Dictionary<Account, int>();
		// Accounts shown the accept popup, until when they may answer; accounts timed out of ranked play, until when.
		readonly Dictionary<Account, DateTime> rankedPopups_ = new Dictionary<Account, DateTime>();
		readonly Dictionary<Account, DateTime> rankedTimeouts_ = new Dictionary<Account, DateTime>();

		// Seconds of the timing profile (TimeScale applies): to answer the accept popup, and out of ranked play after not accepting.
		const int RankedAnswerSeconds = 30;
		const int RankedTimeoutSeconds = 300;

		void RegisterLobby()
		{
			On(CM.JoinGame, (s, p) => JoinLobby(s.Account, In.B1(p, 0) + 1, null));
			On(CM.ReturnHome, HandleReturnHome);
			On(CM.Chat, HandleChat);
			On(CM.AddRole, HandleAddRole);
			On(CM.RemoveRole, HandleRemoveRole);
			On(CM.LobbyStartGame, (s, p) =>
			{
				Lobby lobby = s.Account.Lobby;
				if (lobby != null && (lobby.Host == s.Account || lobby.Host == null)) lobby.FillAndCountDown();
			});
			On(CM.Repick, (s, p) => { if (s.Account.Lobby != null) s.Account.Lobby.VoteRepick(s.Account); });
			On(CM.RequestRankedGame, HandleRequestRankedGame);
			On(CM.RankedQueueAccept, (s, p) =>
			{
				int mode;
				if (rankedPopups_.Remove(s.Account) && rankedModes_.TryGetValue(s.Account, out mode))
				{
					rankedModes_.Remove(s.Account);
					JoinLobby(s.Account, mode, null);
				}
			});
			On(CM.RankedQueueLeave, (s, p) => LeaveRankedQueue(s.Account, true));
		}

		/// <summary>Players are the people logged in and the computer players seated in lobbies and games.</summary>
		public void SendPlayerCounts()
		{
			int players = sessions_.Count(s => s.Account != null) + lobbies_.Sum(l => l.Seats.Count(s => s.IsBot)) + games_.Sum(g => g.ComputerPlayers);
			Out counts = new Out(SM.HowManyPlayersAndGames).Txt(players + "*" + games_.Count);
			foreach (Lobby lobby in lobbies_) lobby.Broadcast(counts);
		}

		/// <summary>Puts the account into an open lobby of the mode (or a new one); a given lobby is used as is.</summary>
		public Lobby JoinLobby(Account account, int modeId, Lobby lobby)
		{
			ModeInfo mode;
			if (!Rules.Modes.TryGetValue(modeId, out mode) || account.Game != null) return null;
			LeaveLobby(account);
			if (lobby == null) lobby = lobbies_.FirstOrDefault(l => l.Mode == mode && l.HasRoom);
			if (lobby == null)
			{
				lobby = new Lobby(this, mode);
				lobbies_.Add(lobby);
			}
			lobby.Join(account);
			NotifyFriends(account);
			return lobby;
		}

		public void LeaveLobby(Account account)
		{
			Lobby lobby = account.Lobby;
			if (lobby == null) return;
			lobby.Leave(account);
			if (!lobby.Humans.Any()) lobbies_.Remove(lobby);
		}

		void HandleReturnHome(Session session, byte[] p)
		{
			Account a = session.Account;
			LeaveLobby(a);
			if (a.Game != null) a.Game.Leave(a, false);
			a.Send(new Out(SM.ReturnToHome));
			NotifyFriends(a);
		}

		void HandleChat(Session session, byte[] p)
		{
			Account a = session.Account;
			string text = In.Text(p);
			if (a.Game != null)
			{
				a.Game.Chat(a, text);
				return;
			}
			Lobby lobby = a.Lobby;
			if (lobby == null) return;
			Seat seat = lobby.Seats.First(s => s.Account == a);
			lobby.Broadcast(new Out(SM.ChatBoxMessage).B1(seat.Position).B1(seat.Position).Txt(text));
		}

		void HandleAddRole(Session session, byte[] p)
		{
			Lobby lobby = session.Account.Lobby;
			if (lobby == null || lobby.Host != session.Account || lobby.CustomRoles.Count >= lobby.Mode.MaximumPlayers) return;
			int role = In.B1(p, 0);
			lobby.CustomRoles.Add(role);
			lobby.Broadcast(new Out(SM.HostClickedAdd).B1(role), session.Account);
		}

		void HandleRemoveRole(Session session, byte[] p)
		{
			Lobby lobby = session.Account.Lobby;
			int index = In.B1(p, 0);
			if (lobby == null || lobby.Host != session.Account || index < 0 || index >= lobby.CustomRoles.Count) return;
			lobby.CustomRoles.RemoveAt(index);
			// The host removes the role on its side as it clicks; the others are told.
			lobby.Broadcast(new Out(SM.HostClickedRemove).B1(index), session.Account);
		}

		void HandleRequestRankedGame(Session session, byte[] p)
		{
			Account a = session.Account;
			DateTime until;
			if (rankedTimeouts_.TryGetValue(a, out until) && DateTime.UtcNow < until)
			{
				SendRankedTimeout(a, until);
				return;
			}
			rankedModes_[a] = In.B1(p, 0) + 1;
			rankedQueue_[a] = DateTime.UtcNow + Seconds(3);
			a.Send(new Out(SM.StartRankedQueue).B1(0).Txt("3"));
		}

		void TickRankedQueue(DateTime now)
		{
			foreach (KeyValuePair<Account, DateTime> entry in rankedQueue_.ToList())
			{
				if (now < entry.Value) continue;
				rankedQueue_.Remove(entry.Key);
				rankedPopups_[entry.Key] = now + Seconds(RankedAnswerSeconds);
				entry.Key.Send(new Out(SM.AcceptRankedPopup));
			}
			foreach (KeyValuePair<Account, DateTime> entry in rankedPopups_.ToList())
			{
				if (now >= entry.Value) LeaveRankedQueue(entry.Key, true);
			}
		}

		/// <summary>Leaves the queue; one who leaves (or lets pass) the accept popup is timed out of ranked play.</summary>
		void LeaveRankedQueue(Account account, bool answer)
		{
			bool popup = rankedPopups_.Remove(account);
			bool queued = rankedQueue_.Remove(account) | rankedModes_.Remove(account) | popup;
			if (answer && queued) account.Send(new Out(SM.LeaveRankedQueue));
			if (answer && popup)
			{
				rankedTimeouts_[account] = DateTime.UtcNow + Seconds(RankedTimeoutSeconds);
				SendRankedTimeout(account, rankedTimeouts_[account]);
			}
		}

		void SendRankedTimeout(Account account, DateTime until)
		{
			account.Send(new Out(SM.RankedTimeoutDuration).Txt(((int)Math.Ceiling((until - DateTime.UtcNow).TotalSeconds)).ToString()));
		}
	}
}
