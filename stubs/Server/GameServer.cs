// Stands in for the game server: the listener, the message dispatch, accounts, login, shop, cauldron and system commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using CM = Client.MessageType;
using SM = Server.MessageType;

namespace StandInServer
{
	/// <summary>
	/// The stand-in server. Start(port) listens on 127.0.0.1 (port 0 picks a free one; Port tells which),
	/// Stop() closes it. All state is in memory and guarded by one lock.
	/// </summary>
	public partial class GameServer
	{
		public readonly object Sync = new object();
		public int Port { get; private set; }
		public Rules Rules { get; private set; }

		/// <summary>Timers of the game run this many times faster (1 = the timing profile's seconds).</summary>
		public double TimeScale = 1;
		/// <summary>Where log lines go; one line per message in and out.</summary>
		public Action<string> Logger = Console.WriteLine;

		readonly Dictionary<CM, Action<Session, byte[]>> handlers_ = new Dictionary<CM, Action<Session, byte[]>>();
		readonly List<Session> sessions_ = new List<Session>();
		readonly Dictionary<string, Account> accounts_ = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<int, Account> accountsById_ = new Dictionary<int, Account>();
		readonly Random random_ = new Random();
		TcpListener listener_;
		Thread acceptThread_;
		Thread tickThread_;
		volatile bool running_;
		RSA privateKey_;
		int nextAccountId_ = 1;

		public GameServer(string xmlDirectory = null, string keyFile = null)
		{
			Rules = Rules.Load(xmlDirectory ?? FindUp(Path.Combine("Assets", "StreamingAssets", "XMLData")));
			string keyXml = File.ReadAllText(keyFile ?? FindKey());
			privateKey_ = RSA.Create();
			privateKey_.FromXmlString(keyXml.Substring(keyXml.IndexOf("<RSAKeyValue>", StringComparison.Ordinal)));
			Register();
		}

		static string FindKey()
		{
			string beside = Path.Combine(AppContext.BaseDirectory, "ServerKey.xml");
			return File.Exists(beside) ? beside : FindUp(Path.Combine("stubs", "Server", "ServerKey.xml"));
		}

		/// <summary>The path under the current folder, the program's folder or the source folder, or under one of their parents.</summary>
		static string FindUp(string relative)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, SourceFolder() })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, relative);
					if (File.Exists(path) || Directory.Exists(path)) return path;
				}
			}
			throw new FileNotFoundException("Not found above the current or program folder: " + relative);
		}

		// This file's folder when it was compiled: finds the checkout even when the build output lies elsewhere.
		static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string path = "")
		{
			return Path.GetDirectoryName(path) ?? "/";
		}

		public void Log(string line)
		{
			Action<string> logger = Logger;
			if (logger != null) logger(line);
		}

		/// <summary>Creates an account before any client connects (e.g. from --user name:password).</summary>
		public Account AddAccount(string name, string password)
		{
			lock (Sync)
			{
				Account account = new Account { Id = nextAccountId_++, Name = name, Password = password };
				foreach (KeyValuePair<int, List<int>> free in Rules.FreeItems)
				{
					foreach (int id in free.Value) account.Add(free.Key, id, 1);
				}
				accounts_[name] = account;
				accountsById_[account.Id] = account;
				return account;
			}
		}

		public Account FindAccount(string name)
		{
			Account account;
			return name != null && accounts_.TryGetValue(name.Trim(), out account) ? account : null;
		}

		public Account FindAccount(int id)
		{
			Account account;
			return accountsById_.TryGetValue(id, out account) ? account : null;
		}

		public void Start(int port = 3600)
		{
			listener_ = new TcpListener(IPAddress.Loopback, port);
			listener_.Start();
			Port = ((IPEndPoint)listener_.LocalEndpoint).Port;
			running_ = true;
			acceptThread_ = new Thread(AcceptLoop) { IsBackground = true, Name = "accept" };
			acceptThread_.Start();
			tickThread_ = new Thread(TickLoop) { IsBackground = true, Name = "timers" };
			tickThread_.Start();
			Log(string.Format("listening on 127.0.0.1:{0}", Port));
		}

		public void Stop()
		{
			running_ = false;
			try { listener_.Stop(); } catch (Exception) { }
			List<Session> open;
			lock (Sync) open = sessions_.ToList();
			foreach (Session session in open) session.Close();
		}

		void AcceptLoop()
		{
			while (running_)
			{
				TcpClient client;
				try { client = listener_.AcceptTcpClient(); }
				catch (Exception) { break; }
				Session session = new Session(this, client);
				lock (Sync) sessions_.Add(session);
				Log(string.Format("connect {0}", session.Who));
				session.Start();
			}
		}

		void TickLoop()
		{
			while (running_)
			{
				Thread.Sleep(50);
				lock (Sync)
				{
					try { Tick(); }
					catch (Exception e) { Log("error in timers: " + e); }
				}
			}
		}

		void Tick()
		{
			DateTime now = DateTime.UtcNow;
			foreach (Lobby lobby in lobbies_.ToList()) lobby.Tick(now);
			foreach (Game game in games_.ToList()) game.Tick(now);
			TickRankedQueue(now);
		}

		/// <summary>Seconds of the timing profile turned into wall time by TimeScale.</summary>
		public TimeSpan Seconds(double seconds)
		{
			return TimeSpan.FromSeconds(seconds / (TimeScale <= 0 ? 1 : TimeScale));
		}

		public int Next(int max) { return random_.Next(max); }

		internal void Receive(Session session, CM id, byte[] payload)
		{
			lock (Sync)
			{
				Log(string.Format("in {0} {1} {2}", session.Who, id, payload.Length));
				Action<Session, byte[]> handler;
				if (!handlers_.TryGetValue(id, out handler)) return;
				if (session.Account == null && !anonymous_.Contains(id)) return;
				try { handler(session, payload); }
				catch (Exception e) { Log(string.Format("error on {0} from {1}: {2}", id, session.Who, e)); }
			}
		}

		internal void Disconnected(Session session)
		{
			lock (Sync)
			{
				sessions_.Remove(session);
				Log(string.Format("disconnect {0}", session.Who));
				Account account = session.Account;
				if (account == null || account.Session != session) return;
				LeaveLobby(account);
				if (account.Game != null) account.Game.Leave(account, true);
				LeaveRankedQueue(account, false);
				if (account.Party != null) LeaveParty(account);
				account.Session = null;
				NotifyFriends(account);
			}
		}

		void On(CM id, Action<Session, byte[]> handler) { handlers_[id] = handler; }

		// What a connection may send before it is logged in.
		static readonly CM[] anonymous_ = { CM.Ping, CM.RequestLoadHomepage, CM.RegisterAccount, CM.LoginFacebook, CM.RegisterFacebookAccount };

		void Register()
		{
			On(CM.Ping, (s, p) => { });
			On(CM.RegisterAccount, HandleRegisterAccount);
			On(CM.RegisterFacebookAccount, HandleRegisterFacebookAccount);
			On(CM.RequestLoadHomepage, HandleRequestLoadHomePage);
			On(CM.LoginFacebook, HandleLoginFacebook);
			On(CM.SendAccountSetting, HandleAccountSetting);
			On(CM.SendCustomizationSettings, (s, p) => s.Account.Selections = In.Text(p));
			On(CM.InitializeSession, (s, p) => { });
			On(CM.TutorialProgress, (s, p) => { });
			On(CM.PurchaseProduct, HandlePurchaseProduct);
			On(CM.RedeemCode, (s, p) => s.Send(new Out(SM.RedeemMessage).B(1)));
			// Home asks for the cauldron as it starts, listening by then for the refer-a-friend popup.
			On(CM.RequestCauldronStatus, (s, p) => { SendCauldronStatus(s.Account); SendReferrals(s.Account); });
			On(CM.CauldronComplete, HandleCauldronComplete);
			On(CM.CheckUsername, (s, p) => s.Send(new Out(SM.CheckUsernameResult).Bool(IsNameFree(In.Text(p)))));
			On(CM.NameChange, HandleNameChange);
			On(CM.SystemCommand, HandleSystemCommand);
			RegisterLobby();
			RegisterGame();
			RegisterSocial();
		}

		// ---- Accounts and login ----

		static bool IsValidName(string name)
		{
			return name.Length >= 3 && name.Length <= 20 && name.All(c => char.IsLetterOrDigit(c) || c == '_');
		}

		bool IsNameFree(string name)
		{
			return IsValidName(name) && FindAccount(name) == null;
		}

		/// <summary>
		/// The fields of a registration: as many one-byte lengths (each plus one) as given, then those
		/// strings, then the rest of the payload as one more string. Null when the payload is too short.
		/// </summary>
		static string[] Prefixed(byte[] p, int count)
		{
			if (p.Length < count) return null;
			string[] fields = new string[count + 1];
			int at = count;
			for (int i = 0; i < count; i++)
			{
				int length = Math.Max(0, Math.Min(p[i] - 1, p.Length - at));
				fields[i] = Encoding.UTF8.GetString(p, at, length);
				at += length;
			}
			fields[count] = Encoding.UTF8.GetString(p, at, p.Length - at);
			return fields;
		}

		// RegistrationStatus: Success 0, InvalidUsername 1, InvalidPassword 2, InvalidFacebookId 6, Failed 10.
		static int RegistrationRefusal(string[] fields, bool ok)
		{
			return fields == null ? 10 : !ok ? 1 : fields[1].Length < 1 ? 2 : 0;
		}

		void HandleRegisterAccount(Session session, byte[] p)
		{
			// [len user+1][len pass+1][len email+1][len referrer+1] user pass email referrer ticket
			string[] fields = Prefixed(p, 4);
			int status = RegistrationRefusal(fields, fields != null && IsNameFree(fields[0]));
			Account referrer = status == 0 ? FindAccount(fields[3]) : null;
			if (status == 0) AddAccount(fields[0], fields[1]);
			session.Send(new Out(SM.RegistrationResult).B1(status));
			if (referrer != null) Refer(referrer);
		}

		const int ReferralTownPoints = 100;
		// The items of refer-a-friend award types 2, 3 and 4 (item type, id), as the client grants them.
		static readonly int[][] referralItems_ = { new[] { 8, 9 }, new[] { 4, 23 }, new[] { 1, 34 } };

		/// <summary>
		/// A registration that names an existing referrer earns it an award: the item of Shop.xml's refer-a-friend items
		/// that needs this many referrals (award type 2 to 4), else Town Points alone (type 1). Sent at once when the
		/// referrer is online, else when its Home next asks for the cauldron status.
		/// </summary>
		void Refer(Account referrer)
		{
			int count = referrer.FriendsReferred + referrer.PendingReferrals.Count + 1, award = 1, needed;
			for (int i = 0; i < referralItems_.Length; i++)
			{
				if (Rules.ReferralsNeeded.TryGetValue(Tuple.Create(referralItems_[i][0], referralItems_[i][1]), out needed) && needed == count) award = i + 2;
			}
			referrer.PendingReferrals.Add(award);
			if (referrer.IsOnline) SendReferrals(referrer);
		}

		/// <summary>Grants the pending awards (each with its Town Points) as the client counts them, and sends each as ReferAFriendUpdate.</summary>
		void SendReferrals(Account a)
		{
			foreach (int award in a.PendingReferrals)
			{
				a.FriendsReferred++;
				a.TownPoints += ReferralTownPoints;
				if (award > 1 && !a.Owns(referralItems_[award - 2][0], referralItems_[award - 2][1])) a.Add(referralItems_[award - 2][0], referralItems_[award - 2][1], 1);
				// [award type raw][Town Points decimal]
				a.Send(new Out(SM.ReferAFriendUpdate).B(award).Txt(ReferralTownPoints.ToString()));
			}
			a.PendingReferrals.Clear();
		}

		void HandleRegisterFacebookAccount(Session session, byte[] p)
		{
			// [len user+1][len pass+1][len email+1][len referrer+1][len facebookId+1] user pass email referrer facebookId token
			string[] fields = Prefixed(p, 5);
			int status = RegistrationRefusal(fields, fields != null && IsNameFree(fields[0]));
			if (status == 0 && (fields[4].Length == 0 || FindFacebookAccount(fields[4]) != null)) status = 6;
			if (status == 0) AddAccount(fields[0], fields[1]).FacebookId = fields[4];
			session.Send(new Out(SM.RegistrationResult).B1(status));
		}

		Account FindFacebookAccount(string facebookId)
		{
			return accounts_.Values.FirstOrDefault(a => a.FacebookId == facebookId);
		}

		void HandleRequestLoadHomePage(Session session, byte[] p)
		{
			// [loginType][flags+1][platform][build decimal] 0x1E username 0x1E Base64(RSA(password))
			string[] parts = In.Text(p, Math.Min(3, p.Length)).Split('\u001e');
			string name = parts.Length > 1 ? parts[1] : "";
			string password = null;
			try
			{
				if (parts.Length > 2) password = Encoding.UTF8.GetString(privateKey_.Decrypt(Convert.FromBase64String(parts[2]), RSAEncryptionPadding.OaepSHA1));
			}
			catch (Exception) { }
			Account account = FindAccount(name);
			if (account == null || password == null || password != account.Password)
			{
				session.Send(new Out(SM.ConnectionStatus).B1(6));
				return;
			}
			LogIn(session, account);
		}

		void HandleLoginFacebook(Session session, byte[] p)
		{
			// [loginType][flags+1][platform][build decimal] 0x1E facebookId 0x1E token; an unknown id may register on this connection.
			string[] parts = In.Text(p, Math.Min(3, p.Length)).Split('\u001e');
			Account account = parts.Length > 1 && parts[1].Length > 0 ? FindFacebookAccount(parts[1]) : null;
			if (account == null)
			{
				session.Send(new Out(SM.LoginResult).B1((int)LoginStatus.InvalidFacebookId));
				return;
			}
			LogIn(session, account);
		}

		void LogIn(Session session, Account account)
		{
			if (account.Session != null && account.Session != session)
			{
				Session old = account.Session;
				account.Session = null;
				old.Account = null;
				old.Close();
			}
			session.Account = account;
			account.Session = session;
			SendHomeData(account);
			account.Send(new Out(SM.LoadHomePage));
			// After LoadHomePage: only a logged-in client applies its local settings (a language chosen on Login) over these.
			account.Send(SettingsMessage(account));
			NotifyFriends(account);
		}

		static string Csv(IEnumerable<int> values) { return string.Join(",", values); }

		void SendHomeData(Account a)
		{
			a.Send(new Out(SM.UserInformation).Txt(string.Format("{0}*{1}*{2}*{3}", a.Name, a.TownPoints, a.MeritPoints, a.Id)));
			a.Send(new Out(SM.SelectionSettings).Txt(a.Selections));
			a.Send(new Out(SM.AccountFlags).B1(a.Flags));
			a.Send(new Out(SM.ServerFlags).B(1).B(1).B(1));
			a.Send(new Out(SM.ActiveGameModes).Txt(new string(Rules.Modes.Keys.Select(k => (char)k).ToArray())));
			SendRankedInfo(a);
			SendInventory(a);
			if (a.Achievements.Count > 0) a.Send(new Out(SM.EarnedAchievements).Txt(Csv(a.Achievements)));
			SendFriendList(a);
			SendFriendRequests(a);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			a.Send(new Out(SM.ActiveSpecialEvents).Txt(string.Format("1,,{0},{1}", now - 3600, now + 86400)));
			a.Send(new Out(SM.UserStatistics).Txt(string.Format("{0},{1},{2},{3},{4},{5}", a.GamesPlayed, a.GamesWon, a.GamesLost, a.GamesDrawn, a.GamesDisconnected, a.FriendsReferred)));
			a.Send(new Out(SM.LastBonusWinTime).Txt(SecondsSinceBonusWin(a).ToString()));
			if (a.NameChangeRequired) a.Send(new Out(SM.NameChangeRequired).Bool(true));
		}

		/// <summary>
		/// Seconds since the account's last first-win bonus; the client waits 23 hours from it. An account that never
		/// won one gets a day, so its bonus reads as available.
		/// </summary>
		public static int SecondsSinceBonusWin(Account a)
		{
			return a.LastBonusWin == null ? 86400 : (int)Math.Min(86400, (DateTime.UtcNow - a.LastBonusWin.Value).TotalSeconds);
		}

		/// <summary>
		/// Each ranked mode's record: mode,practice games,career W/L/D/leaves/high,season 1,not off-season,5 placement
		/// games,season W/L/D/leaves/high/rating (one season: career and season results are the same).
		/// </summary>
		public void SendRankedInfo(Account a)
		{
			foreach (ModeInfo mode in Rules.Modes.Values.Where(m => m.IsRanked))
			{
				int[] r;
				if (!a.RankedResults.TryGetValue(mode.Id, out r)) r = new int[3];
				string results = string.Format("{0},{1},{2},0", r[0], r[1], r[2]);
				a.Send(new Out(SM.RankedInfo).Txt(string.Format("{0},{1},{2},0,1,0,5,{2},0,0", mode.Id, a.PracticeGames, results)));
			}
		}

		/// <summary>The purchased lists; an empty list is not sent (its parser needs one entry at least).</summary>
		void SendInventory(Account a)
		{
			SendList(a, SM.PurchasedCharacters, 1);
			SendList(a, SM.PurchasedHouses, 2);
			SendList(a, SM.PurchasedBackgrounds, 3);
			SendList(a, SM.PurchasedPets, 4);
			SendList(a, SM.PurchasedPacks, 5);
			SendList(a, SM.PurchasedLobbyIcons, 8);
			SendList(a, SM.PurchasedDeathAnimations, 9);
			SendList(a, SM.PurchasedAccountItems, 23);
			SendCounts(a, SM.PurchasedScrolls, 16);
			SendCounts(a, SM.PurchasedTaunts, 25);
		}

		void SendList(Account a, SM id, int type)
		{
			List<int> owned = a.ItemsOf(type).Where(kv => kv.Value > 0).Select(kv => kv.Key).ToList();
			if (owned.Count > 0) a.Send(new Out(id).Txt(Csv(owned)));
		}

		void SendCounts(Account a, SM id, int type)
		{
			List<string> owned = a.ItemsOf(type).Where(kv => kv.Value > 0).Select(kv => kv.Key + "*" + kv.Value).ToList();
			if (owned.Count > 0) a.Send(new Out(id).Txt(string.Join(",", owned)));
		}

		Out SettingsMessage(Account a)
		{
			Out o = new Out(SM.SettingsInformation);
			for (int i = 0; i < 6; i++)
			{
				bool on = a.Settings[i] != 0;
				o.Bool(i == 3 || i == 5 ? !on : on);
			}
			for (int i = 6; i < 11; i++) o.B1(a.Settings[i]);
			return o;
		}

		void HandleAccountSetting(Session session, byte[] p)
		{
			int type = In.B1(p, 0), value = In.B1(p, 1);
			// The client sends "hide customizations" and "hide pets" inverted, as SettingsMessage sends them back.
			if (type == 3 || type == 5) value = value == 0 ? 1 : 0;
			if (type >= 0 && type < session.Account.Settings.Length && value >= 0) session.Account.Settings[type] = value;
		}

		// ---- Shop, redeem, cauldron, name change ----

		void HandlePurchaseProduct(Session session, byte[] p)
		{
			Account a = session.Account;
			string[] parts = In.Text(p).Split(',');
			string productId = parts[0];
			int quantity = Math.Max(1, parts.Length > 1 ? In.Int(parts[1], 1) : 1);
			ShopProduct product;
			int code = 0;
			if (!Rules.Products.TryGetValue(productId, out product)) code = 3;
			else if (product.RealMoney) code = 6;
			else if (!product.Consumable && product.ItemType != 24 && a.Owns(product.ItemType, product.ItemId)) code = 2;
			// A potion while the cauldron's wait runs is not available (NotAvailable).
			else if (product.ItemType == 26 && CauldronCooldown(a) > 0) code = 6;
			else if ((product.PaysWithMerit ? a.MeritPoints : a.TownPoints) < product.Price * quantity) code = 1;
			int category = product == null ? 0 : product.ItemType == 24 ? 1 : product.ItemType == 5 ? 2 : 0;
			string result = string.Format("{0},{1},0,0,{2},{3}", In.Int(productId), quantity, code, category);
			if (code == 0)
			{
				if (product.PaysWithMerit) a.MeritPoints -= product.Price * quantity;
				else a.TownPoints -= product.Price * quantity;
				if (product.ItemType == 24) a.TownPoints += product.CurrencyValue * quantity;
				else a.Add(product.ItemType, product.ItemId, quantity);
				if (product.ItemType == 23) a.NameChangeOwned = true;
				if (product.ItemType == 26) AddPotion(a, product, quantity);
				result += string.Format(",{0},{1},1", product.ItemType, product.ItemId);
			}
			a.Send(new Out(SM.ProductPurchaseResult).Txt(result));
			if (code == 0)
			{
				a.Send(new Out(product.PaysWithMerit ? SM.UpdateMeritPoints : SM.UpdateTownPoints).Txt((product.PaysWithMerit ? a.MeritPoints : a.TownPoints).ToString()));
				if (product.ItemType == 24) a.Send(new Out(SM.UpdateTownPoints).Txt(a.TownPoints.ToString()));
				if (product.ItemType == 26) SendCauldronStatus(a);
			}
		}

		const int CauldronTarget = 3;
		// A cauldron's day, in seconds of the timing profile (TimeScale applies): the wait after a potion or a prize.
		const int CauldronDay = 60;
		const string CauldronAward = "24,0,100";

		/// <summary>
		/// A potion advances the progress (up to the target) and starts the day's wait; a potion bought with Town Points
		/// also gives the brew its type (the potion's id).
		/// </summary>
		void AddPotion(Account a, ShopProduct potion, int quantity)
		{
			a.CauldronProgress = Math.Min(CauldronTarget, a.CauldronProgress + quantity);
			if (!potion.PaysWithMerit) a.CauldronType = potion.ItemId;
			a.CauldronCooldownUntil = DateTime.UtcNow + Seconds(CauldronDay);
		}

		/// <summary>Whole seconds left of the cauldron's wait (the client counts them down; 0 = over).</summary>
		int CauldronCooldown(Account a)
		{
			return (int)Math.Max(0, Math.Floor((a.CauldronCooldownUntil - DateTime.UtcNow).TotalSeconds));
		}

		void SendCauldronStatus(Account a)
		{
			// A completed cauldron whose wait is over starts again.
			if (a.CauldronCompleted && CauldronCooldown(a) == 0)
			{
				a.CauldronCompleted = false;
				a.CauldronProgress = 0;
				a.CauldronType = 1;
			}
			// type,progress,target,completed,cooldown * potions * awards (type,id,qty triples, while completed)
			string potions = Csv(Rules.Products.Values.Where(x => x.ItemType == 26).Select(x => x.ItemId).Distinct());
			a.Send(new Out(SM.CauldronStatus).Txt(string.Format("{0},{1},{2},{3},{4}*{5}*{6}", a.CauldronType, a.CauldronProgress, CauldronTarget,
				a.CauldronCompleted ? 1 : 0, CauldronCooldown(a), potions, a.CauldronCompleted ? CauldronAward : "")));
		}

		/// <summary>Collecting a full cauldron grants its prize (100 Town Points) and starts the wait for the next one.</summary>
		void HandleCauldronComplete(Session session, byte[] p)
		{
			Account a = session.Account;
			if (a.CauldronProgress >= CauldronTarget && !a.CauldronCompleted)
			{
				a.CauldronCompleted = true;
				a.CauldronCooldownUntil = DateTime.UtcNow + Seconds(CauldronDay);
				a.TownPoints += 100;
				a.Send(new Out(SM.UpdateTownPoints).Txt(a.TownPoints.ToString()));
			}
			SendCauldronStatus(a);
		}

		void HandleNameChange(Session session, byte[] p)
		{
			Account a = session.Account;
			string name = In.Text(p).Trim();
			int result;
			if (!a.NameChangeOwned && !a.NameChangeRequired && !a.Owns(23, 0)) result = 3;
			else if (!IsNameFree(name)) result = 2;
			else
			{
				result = 1;
				string old = a.Name;
				accounts_.Remove(old);
				a.Name = name;
				accounts_[name] = a;
				if (a.NameChangeRequired) a.NameChangeRequired = false;
				else
				{
					a.NameChangeOwned = false;
					a.ItemsOf(23).Remove(0);
				}
				foreach (int friendId in a.Friends)
				{
					Account friend = FindAccount(friendId);
					if (friend != null) friend.Send(new Out(SM.FriendsNewUsername).Txt(old + "*" + name));
				}
				a.Send(new Out(SM.UserInformation).Txt(string.Format("{0}*{1}*{2}*{3}", a.Name, a.TownPoints, a.MeritPoints, a.Id)));
			}
			a.Send(new Out(SM.NameChangeResult).B(result));
		}

		int nextPromotionInstance_ = 1;

		/// <summary>
		/// [command raw][arguments]. AccountInfo reads an account; ToggleUserPaid toggles the sender's Coven (2), web
		/// premium (4) or mobile premium (8) flag; RequestPromotion presents a promotion of Promotions.xml by id;
		/// ForceNameChange makes an account (the sender without a name) change its name. The others are refused.
		/// </summary>
		void HandleSystemCommand(Session session, byte[] p)
		{
			Account a = session.Account;
			Client.Global.SystemCommands command = (Client.Global.SystemCommands)(p.Length > 0 ? p[0] : 0);
			string args = In.Text(p, 1).Trim();
			Account target = args.Length > 0 ? FindAccount(args) : a;
			switch (command)
			{
			case Client.Global.SystemCommands.AccountInfo:
				if (target == null) break;
				// Moderator message 10 is the one the client formats as account information.
				a.Send(new Out(SM.ModeratorMessage).Txt(string.Format("10*{0}*0*Account info*1*{1}*{2}*0*0*0*0*{3}",
					target.Name, target.Id, target.TownPoints, target.IsOnline ? 1 : 0)));
				return;
			case Client.Global.SystemCommands.ToggleUserPaid:
				int flag = In.Int(args);
				if (flag != 2 && flag != 4 && flag != 8) break;
				a.Flags ^= flag;
				a.Send(new Out(SM.AccountFlags).B1(a.Flags));
				return;
			case Client.Global.SystemCommands.RequestPromotion:
				int promotion = In.Int(args, -1);
				string product;
				if (!Rules.Promotions.TryGetValue(promotion, out product)) break;
				// id,instance,store product,discount,seconds
				a.Send(new Out(SM.PresentPromotion).Txt(string.Format("{0},{1},{2},0.25,86400", promotion, nextPromotionInstance_++, product)));
				return;
			case Client.Global.SystemCommands.ForceNameChange:
				if (target == null) break;
				target.NameChangeRequired = true;
				target.Send(new Out(SM.NameChangeRequired).Bool(true));
				return;
			default:
				a.Send(new Out(SM.SystemMessage).Txt("This server grants no such system command."));
				return;
			}
			a.Send(new Out(SM.SystemMessage).Txt("No such account or value: " + args + "."));
		}
	}
}
