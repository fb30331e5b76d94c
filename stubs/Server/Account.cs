// Stands in for the game server: an account kept in memory (currencies, inventory, settings, friends, statistics).
using System.Collections.Generic;

namespace StandInServer
{
	public class Account
	{
		public int Id;
		public string Name;
		public string Password;
		public int TownPoints = 500;
		public int MeritPoints = 1000;
		public int Flags;
		public bool NameChangeOwned;
		public bool NameChangeRequired;
		public string FacebookId;

		// Setting values in the order of UserSettings.Type (bools as 0/1, volumes in percent).
		public int[] Settings = { 1, 0, 0, 0, 0, 0, 80, 50, 1, 1, 0 };
		// Empty scroll slots are the client's "none", -2.
		public string Selections = "0,0,0,0,0,0,-2,-2,-2,";

		// Item type number -> item id -> quantity.
		public readonly Dictionary<int, Dictionary<int, int>> Items = new Dictionary<int, Dictionary<int, int>>();
		public readonly List<int> Achievements = new List<int>();
		public readonly HashSet<int> Friends = new HashSet<int>();
		public readonly List<int> FriendRequestsFrom = new List<int>();

		public int GamesPlayed, GamesWon, GamesLost, GamesDrawn, GamesDisconnected;
		// Referrals whose award the account got; the award types (ReferAFriendUpdate) of those still to send.
		public int FriendsReferred;
		public readonly List<int> PendingReferrals = new List<int>();
		// Finished games of the Casual (Classic lobby) modes, which ranked play asks for.
		public int PracticeGames;
		// Ranked mode id -> wins, losses, draws.
		public readonly Dictionary<int, int[]> RankedResults = new Dictionary<int, int[]>();
		// When the first-win bonus was last won; null = never.
		public System.DateTime? LastBonusWin;
		public int CauldronProgress;
		public int CauldronType = 1;
		public bool CauldronCompleted;
		public System.DateTime CauldronCooldownUntil;

		// Where the account is now.
		public Session Session;
		public Lobby Lobby;
		public Game Game;
		public Party Party;

		public bool IsOnline { get { return Session != null && !Session.IsClosed; } }

		public int Status
		{
			get
			{
				if (!IsOnline) return 1;
				if (Game != null) return 5;
				if (Lobby != null) return 6;
				return 2;
			}
		}

		public bool OwnsCoven { get { return (Flags & 2) != 0; } }

		public Dictionary<int, int> ItemsOf(int type)
		{
			Dictionary<int, int> items;
			if (!Items.TryGetValue(type, out items))
			{
				items = new Dictionary<int, int>();
				Items[type] = items;
			}
			return items;
		}

		public void Add(int type, int id, int quantity)
		{
			Dictionary<int, int> items = ItemsOf(type);
			int owned;
			items.TryGetValue(id, out owned);
			items[id] = owned + quantity;
		}

		public bool Owns(int type, int id)
		{
			int owned;
			return ItemsOf(type).TryGetValue(id, out owned) && owned > 0;
		}

		public void Send(Out message)
		{
			if (IsOnline) Session.Send(message);
		}
	}
}
