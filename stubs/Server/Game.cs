// Stands in for the game server: a plain game (names, roles, nights and days on timers, votes, trials, deaths, a winner).
using System;
using System.Collections.Generic;
using System.Linq;
using CM = Client.MessageType;
using SM = Server.MessageType;

namespace StandInServer
{
	public class Player
	{
		public Seat Seat;
		public int Position { get { return Seat.Position; } }
		public Account Account { get { return Seat.Account; } }
		public bool IsBot { get { return Seat.Account == null; } }
		public string GameName;
		public RoleInfo Role;
		public int Team;
		public bool Alive = true;
		public bool Left;
		public bool DiedLynched;
		public bool Announced;
		public List<int> Killers = new List<int>();
		public string LastWill = "";
		public string DeathNote = "";
		public int Target1 = -1, Target2 = -1, DayTarget = -1;
		public int Vote = -1;
		public int Judgement;
		public int Potion;
		public int DuelChoice;
		public int GoalTarget = -1;
		public int ShareAchievement = -1;
		public int HypnotistChoice = -1;
		public string ForgedWill = "";
		// A body the Necromancer has used: it is not raised again.
		public bool Rotten;
	}

	/// <summary>A report of a player, kept for the game.</summary>
	public class Report
	{
		public Account From;
		public int Position;
		public int Reason;
		public string Description;
	}

	public class Game
	{
		enum Phase { PickNames, RoleInfo, FirstDayTransition, FirstDay, NightTransition, Night, DayTransition, Discussion, Voting, DefenseTransition, Defense, Judgement, LastWords, Execute, Innocent, GameOver, EndScreen }

		static readonly string[] names_ = { "Alder", "Birch", "Cedar", "Dale", "Elm", "Fern", "Glen", "Heath", "Ivy", "Juniper", "Kestrel", "Linden", "Moss", "Nettle", "Oak" };

		readonly GameServer server_;
		readonly Rules rules_;
		public readonly ModeInfo Mode;
		readonly List<Player> players_ = new List<Player>();
		readonly List<int> roleList_;
		Phase phase_;
		DateTime deadline_;
		int day_;
		int votingLeft_;
		int trialsLeft_;
		int onTrial_ = -1;
		int winner_;
		DateTime startedAt_ = DateTime.UtcNow;
		public readonly List<Report> Reports = new List<Report>();
		public bool IsOver { get; private set; }
		public int ComputerPlayers { get { return players_.Count(p => p.IsBot); } }

		public Game(GameServer server, Lobby lobby)
		{
			server_ = server;
			rules_ = server.Rules;
			Mode = lobby.Mode;
			List<Seat> seats = lobby.Seats.OrderBy(s => s.Position).ToList();
			// Positions become 0..n-1 in the game, in lobby order.
			for (int i = 0; i < seats.Count; i++)
			{
				seats[i].Position = i;
				players_.Add(new Player { Seat = seats[i] });
			}
			roleList_ = rules_.RolesFor(Mode, Mode.IsCustom ? lobby.CustomRoles : null, players_.Count);
			List<int> shuffled = roleList_.OrderBy(r => server_.Next(1000)).ToList();
			for (int i = 0; i < players_.Count; i++)
			{
				players_[i].Role = rules_.Role(shuffled[i]);
				players_[i].Team = rules_.Team(players_[i].Role);
			}
			foreach (Player p in players_)
			{
				if (p.Role.Name == "Executioner" || p.Role.Name == "Guardian Angel")
				{
					List<Player> others = players_.Where(o => o != p && o.Team == 1).ToList();
					if (others.Count == 0) others = players_.Where(o => o != p).ToList();
					if (others.Count > 0) p.GoalTarget = others[server_.Next(others.Count)].Position;
				}
			}
			foreach (Player p in players_)
			{
				if (p.Account != null)
				{
					p.Account.Game = this;
					p.Account.Lobby = null;
				}
			}
			Enter(Phase.PickNames);
		}

		IEnumerable<Player> Humans { get { return players_.Where(p => !p.IsBot && !p.Left); } }
		IEnumerable<Player> Living { get { return players_.Where(p => p.Alive); } }
		Player At(int position) { return position >= 0 && position < players_.Count ? players_[position] : null; }
		Player Of(Account account) { return players_.FirstOrDefault(p => p.Account == account && !p.Left); }

		void Broadcast(Out message)
		{
			foreach (Player p in Humans) p.Account.Send(message);
		}

		void Send(Player p, Out message)
		{
			if (!p.IsBot && !p.Left) p.Account.Send(message);
		}

		int Timing(string id, int fallback) { return rules_.Timing(Mode, id, fallback); }

		void Wait(double seconds) { deadline_ = DateTime.UtcNow + server_.Seconds(seconds); }

		public void Tick(DateTime now)
		{
			if (now >= deadline_ && phase_ != Phase.EndScreen) Advance();
			else if (now >= deadline_ && !shareSent_)
			{
				// On the end screen the winners are offered to share the win (the client's end scene listens by then).
				shareSent_ = true;
				foreach (Player w in players_.Where(p => winner_ != 0 && p.Team == winner_)) Send(w, new Out(SM.FacebookShareWin).B(winner_));
				foreach (Player w in players_.Where(p => p.ShareAchievement >= 0)) Send(w, new Out(SM.FacebookShareAchievement).B1(w.ShareAchievement));
			}
		}

		bool shareSent_;

		// ---- Phases ----

		void Enter(Phase phase)
		{
			phase_ = phase;
			switch (phase)
			{
			case Phase.PickNames:
				Broadcast(new Out(SM.PickNames).B1(Mode.Id));
				SendCustomizations();
				foreach (Player p in players_.Where(p => p.IsBot)) ChooseName(p, DefaultName(p));
				Wait(Timing("pick_names", 25));
				break;
			case Phase.RoleInfo:
				foreach (Player p in players_.Where(p => p.GameName == null)) ChooseName(p, DefaultName(p));
				SendRoles();
				Wait(Timing("role_info", 10));
				break;
			case Phase.FirstDayTransition:
				Broadcast(new Out(SM.FirstDayTransition));
				Wait(Timing("first_day_transition", 3));
				break;
			case Phase.FirstDay:
				day_ = 1;
				Broadcast(new Out(SM.StartFirstDay));
				Wait(Timing("first_day", 15));
				break;
			case Phase.NightTransition:
				foreach (Player p in players_) { p.Vote = -1; p.Judgement = 0; p.Target1 = p.Target2 = -1; p.Potion = 0; p.DuelChoice = 0; p.HypnotistChoice = -1; }
				onTrial_ = -1;
				Broadcast(new Out(SM.StartNightTransition));
				Wait(Timing("night_transition", 3));
				break;
			case Phase.Night:
				Broadcast(new Out(SM.StartNight));
				StartNightAbilities();
				Wait(Timing("night", 37));
				break;
			case Phase.DayTransition:
				day_++;
				Wait(Timing("start_day_transition", 3) + AnnounceNightDeaths() * Timing("notice_who_died", 5));
				break;
			case Phase.Discussion:
				foreach (Player p in players_) p.DayTarget = -1;
				Broadcast(new Out(SM.StartDay));
				Broadcast(new Out(SM.StartDiscussion));
				votingLeft_ = Timing("voting", 30);
				trialsLeft_ = Mode.TrialCount;
				Wait(Timing("discussion", 45));
				break;
			case Phase.Voting:
				foreach (Player p in players_) p.Vote = -1;
				Broadcast(new Out(SM.StartVoting).B(Math.Max(1, Math.Min(255, (int)Math.Ceiling(votingLeft_ / Math.Max(server_.TimeScale, 1e-9))))));
				Wait(votingLeft_);
				votingStartedAt_ = DateTime.UtcNow;
				break;
			case Phase.DefenseTransition:
				trialsLeft_--;
				votingLeft_ = Math.Max(0, votingLeft_ - (int)((DateTime.UtcNow - votingStartedAt_).TotalSeconds * server_.TimeScale));
				Broadcast(new Out(SM.StartDefenseTransition).B1(onTrial_));
				Wait(Timing("defense_transition", 3));
				break;
			case Phase.Defense:
				Broadcast(new Out(SM.StartDefense));
				Wait(Timing("defense", 20));
				break;
			case Phase.Judgement:
				foreach (Player p in players_) p.Judgement = 0;
				Broadcast(new Out(SM.StartJudgement));
				Wait(Timing("judgement", 20));
				break;
			case Phase.LastWords:
				Wait(Timing("last_words", 7));
				break;
			case Phase.Execute:
				Player lynched = At(onTrial_);
				Broadcast(new Out(SM.LynchUser));
				Kill(lynched, 0);
				lynched.DiedLynched = true;
				AnnounceDeath(lynched);
				Wait(Timing("execute", 5));
				break;
			case Phase.Innocent:
				Wait(Timing("innocent", 3));
				break;
			case Phase.GameOver:
				List<Player> winners = players_.Where(p => winner_ != 0 && p.Team == winner_).ToList();
				Out won = new Out(SM.SomeoneHasWon).B(winner_ == 0 ? 1 : winner_);
				foreach (Player w in winners) won.B1(w.Position);
				Broadcast(won);
				Wait(Timing("game_over", 10));
				break;
			case Phase.EndScreen:
				SendAfterGame(winners: players_.Where(p => winner_ != 0 && p.Team == winner_).ToList());
				Wait(2);
				break;
			}
		}

		DateTime votingStartedAt_;

		void Advance()
		{
			switch (phase_)
			{
			case Phase.PickNames: Enter(Phase.RoleInfo); break;
			case Phase.RoleInfo: Enter(Phase.FirstDayTransition); break;
			case Phase.FirstDayTransition: Enter(Phase.FirstDay); break;
			case Phase.FirstDay: Enter(Phase.NightTransition); break;
			case Phase.NightTransition: Enter(Phase.Night); break;
			case Phase.Night: ResolveNight(); Enter(Phase.DayTransition); break;
			case Phase.DayTransition: if (!CheckWinner()) Enter(Phase.Discussion); break;
			case Phase.Discussion: Enter(Phase.Voting); break;
			case Phase.Voting: Enter(Phase.NightTransition); break;
			case Phase.DefenseTransition: Enter(Phase.Defense); break;
			case Phase.Defense: Enter(Phase.Judgement); break;
			case Phase.Judgement: EndJudgement(); break;
			case Phase.LastWords: Enter(Phase.Execute); break;
			case Phase.Execute: if (!CheckWinner()) Enter(Phase.NightTransition); break;
			case Phase.Innocent:
				if (trialsLeft_ > 0 && votingLeft_ > 0) Enter(Phase.Voting);
				else Enter(Phase.NightTransition);
				break;
			case Phase.GameOver: Enter(Phase.EndScreen); break;
			}
		}

		// ---- Names, customizations, roles ----

		string DefaultName(Player p)
		{
			foreach (string name in names_.Skip(p.Position).Concat(names_))
			{
				if (!players_.Any(o => o.GameName == name)) return name;
			}
			return "Player" + (p.Position + 1);
		}

		void ChooseName(Player p, string name)
		{
			p.GameName = name;
			// String 16 (GAME_16): "has been chosen."
			Broadcast(new Out(SM.UserChosenName).B1(16).B1(p.Position).Txt(name));
		}

		int Selection(Player p, int index)
		{
			if (p.IsBot) return 0;
			string[] parts = p.Account.Selections.Split(',');
			return parts.Length > index ? Math.Max(0, Math.Min(120, In.Int(parts[index]))) : 0;
		}

		void SendCustomizations()
		{
			Out characters = new Out(SM.CharactersChosen), houses = new Out(SM.HousesChosen);
			Out animations = new Out(SM.DeathAnimationsChosen), pets = new Out(SM.PetsChosen);
			foreach (Player p in players_)
			{
				characters.B1(p.Position).B1(Selection(p, 0));
				houses.B1(p.Position).B1(Selection(p, 1));
				pets.B1(p.Position).B1(Selection(p, 3));
				animations.B1(p.Position).B1(Selection(p, 5));
			}
			Broadcast(characters);
			Broadcast(houses);
			Broadcast(animations);
			Broadcast(pets);
		}

		static readonly Dictionary<string, int> abilities_ = new Dictionary<string, int>
		{
			{ "Vigilante", 3 }, { "Veteran", 3 }, { "Jailor", 3 }, { "Bodyguard", 1 }, { "Doctor", 1 }, { "Survivor", 4 },
			{ "Medium", 1 }, { "Retributionist", 1 }, { "Mayor", 1 }, { "Trapper", 1 }, { "Crusader", 1 },
		};

		void SendRoles()
		{
			foreach (Player p in players_)
			{
				Broadcast(new Out(SM.NamesAndPositions).B1(p.Position).Txt(p.GameName));
			}
			Out roleList = new Out(SM.RoleList);
			foreach (int role in roleList_) roleList.B1(role);
			// Every seat holds 10 lots of each role of the list: a role's odds are its share of the list.
			Out lots = new Out(SM.RoleLotsInfo).Txt(string.Join("*", roleList_.Distinct().Select(r => string.Format("{0},{1},{2}", r, 10 * roleList_.Count(x => x == r), 10 * roleList_.Count))));
			foreach (Player p in Humans.ToList())
			{
				int count;
				if (abilities_.TryGetValue(p.Role.Name, out count)) Send(p, new Out(SM.HowManyAbilitiesLeft).B1(count));
				Send(p, lots);
				Out role = new Out(SM.RoleAndPosition).B1(p.Role.Id).B1(p.Position);
				if (p.GoalTarget >= 0) role.B1(p.GoalTarget);
				Send(p, role);
				Send(p, roleList);
				SendTeamMates(p);
			}
		}

		void SendTeamMates(Player p)
		{
			List<Player> mates = players_.Where(o => o.Role.Faction == p.Role.Faction && o.Team == p.Team).ToList();
			if (p.Role.Faction == 2 || p.Role.Faction == 3)
			{
				Out list = new Out(p.Role.Faction == 2 ? SM.OtherMafia : SM.OtherWitches);
				foreach (Player m in mates) list.B1(m.Position).B1(m.Role.Id);
				Send(p, list);
			}
			else if (p.Role.Faction == 4)
			{
				Out list = new Out(SM.OtherVampires);
				int youngest = mates.Max(m => m.Position);
				foreach (Player m in mates) list.B1(m.Position).Bool(m.Position == youngest);
				Send(p, list);
			}
		}

		// ---- Night ----

		static bool IsHealer(RoleInfo role) { return role.Behavior == "Doctor" || role.Name == "Doctor" || role.Name == "Bodyguard" || role.Name == "Crusader" || role.Name == "Guardian Angel"; }
		static bool IsInvestigator(RoleInfo role) { return role.Name == "Sheriff" || role.Name == "Investigator" || role.Name == "Consigliere"; }

		void StartNightAbilities()
		{
			foreach (Player p in Living.ToList())
			{
				switch (p.Role.Name)
				{
				case "Potion Master":
					Send(p, new Out(SM.PotionMasterPotions).B1(0).B1(0).B1(0));
					break;
				case "Coven Leader":
				case "Necromancer":
					Send(p, new Out(SM.HasNecronomicon).Bool(true).B1(0));
					break;
				case "Vampire":
					Send(p, new Out(SM.VampiresCanConvert).Bool(true));
					break;
				case "Jailor":
					Player jailed = At(p.DayTarget);
					if (jailed != null && jailed.Alive && jailed != p)
					{
						Send(p, new Out(SM.JailedTarget).B1(jailed.Position).Bool(false));
						Send(jailed, new Out(SM.BeingJailed));
					}
					break;
				case "Pirate":
					Player duelled = At(p.DayTarget);
					if (duelled != null && duelled.Alive && duelled != p)
					{
						Send(p, new Out(SM.DuelTarget).B1(duelled.Position));
						Send(duelled, new Out(SM.PirateDuel));
					}
					break;
				}
				if (p.IsBot && p.Role.Attack > 0 && p.Role.Name != "Pirate")
				{
					List<Player> foes = Living.Where(o => o != p && o.Team != p.Team).ToList();
					if (foes.Count > 0) p.Target1 = foes[server_.Next(foes.Count)].Position;
				}
			}
		}

		/// <summary>
		/// The night's actions: transporters swap their two targets for everyone else's actions (both are told), a Coven
		/// Leader turns the player it controls onto its second target, a Necromancer acts with a body's role on its second
		/// target; then heals, attacks and checks land. A forger's will replaces its target's when its side kills it.
		/// </summary>
		void ResolveNight()
		{
			foreach (Player t in Living.Where(p => p.Role.Name == "Transporter").ToList()) Transport(t);
			List<Tuple<Player, RoleInfo, Player>> actions = new List<Tuple<Player, RoleInfo, Player>>();
			foreach (Player p in Living)
			{
				Player second = At(p.Target2);
				if (p.Role.Name == "Coven Leader" && At(p.Target1) != null && At(p.Target1).Alive && At(p.Target1) != p && second != null)
				{
					Player controlled = At(p.Target1);
					controlled.Target1 = second.Position;
					Send(controlled, new Out(SM.StringTableMessage).B1(12));
					Send(p, new Out(SM.SystemMessage).Txt(string.Format("{0} is a {1}.", controlled.GameName, controlled.Role.Name)));
				}
				if (p.Role.Name == "Necromancer" && At(p.Target1) != null && !At(p.Target1).Alive && !At(p.Target1).Rotten && second != null)
				{
					Player body = At(p.Target1);
					body.Rotten = true;
					Send(p, new Out(SM.GhoulRotted).B1(body.Position));
					actions.Add(Tuple.Create(p, body.Role, second));
				}
			}
			foreach (Player p in Living)
			{
				if (p.Role.Name != "Necromancer" && p.Role.Name != "Coven Leader" && p.Role.Name != "Pirate") actions.Add(Tuple.Create(p, p.Role, At(p.Target1)));
			}
			HashSet<int> healed = new HashSet<int>();
			foreach (Tuple<Player, RoleInfo, Player> action in actions)
			{
				if ((IsHealer(action.Item2) || action.Item1.Potion == 1) && action.Item3 != null) healed.Add(action.Item3.Position);
			}
			List<Tuple<Player, RoleInfo, Player>> attacks = new List<Tuple<Player, RoleInfo, Player>>();
			foreach (Player p in Living.Where(p => p.Role.Name == "Pirate"))
			{
				Player duelled = At(p.DayTarget);
				if (duelled == null || !duelled.Alive || duelled == p) continue;
				int attack = p.DuelChoice > 0 ? p.DuelChoice : 1 + server_.Next(3);
				int defense = duelled.DuelChoice > 0 ? duelled.DuelChoice : 1 + server_.Next(3);
				Out outcome = new Out(SM.PirateDuelOutcome).B(attack).B(defense);
				Send(p, outcome);
				Send(duelled, outcome);
				if (attack != defense) attacks.Add(Tuple.Create(p, p.Role, duelled));
			}
			foreach (Tuple<Player, RoleInfo, Player> action in actions)
			{
				Player p = action.Item1, target = action.Item3;
				RoleInfo role = action.Item2;
				if (target == null || !target.Alive) continue;
				if ((role.Attack > 0 && role.Name != "Potion Master") || p.Potion == 2)
				{
					if (target != p) attacks.Add(Tuple.Create(p, role, target));
				}
				else if (IsInvestigator(role) || p.Potion == 3)
				{
					Send(p, new Out(SM.SystemMessage).Txt(string.Format("{0} is a {1}.", target.GameName, target.Role.Name)));
				}
			}
			foreach (Tuple<Player, RoleInfo, Player> attack in attacks)
			{
				Player victim = attack.Item3;
				if (healed.Contains(victim.Position))
				{
					Send(victim, new Out(SM.SystemMessage).Txt("You were attacked but someone nursed you back to health!"));
					continue;
				}
				victim.Killers.Add(attack.Item2.Id);
				victim.DeathNote = attack.Item1.DeathNote;
			}
			foreach (Player forger in Living.Where(p => p.Role.Name == "Forger" && p.ForgedWill.Length > 0))
			{
				Player victim = At(forger.Target1);
				if (victim != null && victim.Killers.Count > 0 && attacks.Any(a => a.Item3 == victim && a.Item1.Team == forger.Team)) victim.LastWill = forger.ForgedWill;
			}
			foreach (Player p in Living.Where(p => p.Role.Name == "Hypnotist" && p.HypnotistChoice >= 0).ToList())
			{
				Player target = At(p.Target1);
				if (target != null && target.Alive && target.Killers.Count == 0) Send(target, new Out(SM.StringTableMessage).B1(p.HypnotistChoice));
			}
			foreach (Player p in Living.ToList())
			{
				if (p.Killers.Count > 0) Kill(p, 0);
			}
		}

		/// <summary>Actions on either of the transporter's two targets land on the other; both are told (string 4, moved).</summary>
		void Transport(Player transporter)
		{
			Player a = At(transporter.Target1), b = At(transporter.Target2);
			if (a == null || b == null || a == b || !a.Alive || !b.Alive) return;
			Func<int, int> swap = position => position == a.Position ? b.Position : position == b.Position ? a.Position : position;
			foreach (Player p in players_.Where(p => p != transporter))
			{
				p.Target1 = swap(p.Target1);
				p.Target2 = swap(p.Target2);
			}
			Send(a, new Out(SM.StringTableMessage).B1(4));
			Send(b, new Out(SM.StringTableMessage).B1(4));
		}

		void Kill(Player p, int killer)
		{
			p.Alive = false;
			if (killer > 0) p.Killers.Add(killer);
			Send(p, new Out(SM.UserDied));
		}

		/// <summary>Tells who died in the night; returns how many.</summary>
		int AnnounceNightDeaths()
		{
			List<Player> dead = players_.Where(p => !p.Alive && !p.Announced).ToList();
			Out transition = new Out(SM.StartDayTransition);
			foreach (Player p in dead) transition.B1(p.Position);
			Broadcast(transition);
			foreach (Player p in dead) AnnounceDeath(p);
			return dead.Count;
		}

		void AnnounceDeath(Player p)
		{
			p.Announced = true;
			Out who = new Out(SM.WhoDiedAndHow).B1(p.Position).B1(p.Role.Id).Bool(p.DiedLynched || phase_ == Phase.Execute);
			foreach (int killer in p.Killers) who.B1(killer);
			Broadcast(who);
			Broadcast(new Out(SM.TellLastWill).B1(p.Position).Bool(p.LastWill.Length > 0).Txt(p.LastWill));
			if (p.DeathNote.Length > 0) Broadcast(new Out(SM.DeathNote).B1(p.Position).Txt(p.DeathNote));
		}

		// ---- Day: votes and trial ----

		Player FirstHuman { get { return Living.FirstOrDefault(p => !p.IsBot && !p.Left); } }

		int VotesOn(int position) { return Living.Count(p => p.Vote == position); }

		void CastVote(Player voter, int position)
		{
			Player target = At(position);
			if (target == null || !target.Alive || target == voter) return;
			int previous = voter.Vote;
			if (previous == position)
			{
				voter.Vote = -1;
				Broadcast(new Out(SM.UserCanceledVote).B1(voter.Position).B1(position).B1(VotesOn(position)));
			}
			else if (previous >= 0)
			{
				voter.Vote = position;
				Broadcast(new Out(SM.UserChangedVote).B1(voter.Position).B1(previous).B1(position).B1(VotesOn(position)));
			}
			else
			{
				voter.Vote = position;
				Broadcast(new Out(SM.UserVoted).B1(voter.Position).B1(position).B1(VotesOn(position)));
			}
		}

		void HandleVote(Player voter, int position)
		{
			if (phase_ != Phase.Voting || !voter.Alive) return;
			CastVote(voter, position);
			if (voter == FirstHuman)
			{
				foreach (Player bot in Living.Where(b => b.IsBot).ToList())
				{
					if (voter.Vote < 0 && bot.Vote >= 0) CastVote(bot, bot.Vote);
					else if (voter.Vote >= 0 && bot.Vote != voter.Vote && bot.Position != voter.Vote) CastVote(bot, voter.Vote);
				}
			}
			int needed = Living.Count() / 2 + 1;
			Player accused = Living.FirstOrDefault(p => VotesOn(p.Position) >= needed);
			if (accused != null)
			{
				onTrial_ = accused.Position;
				Enter(Phase.DefenseTransition);
			}
		}

		void SetJudgement(Player voter, int verdict)
		{
			if (voter.Judgement == verdict)
			{
				voter.Judgement = 0;
				Broadcast(new Out(SM.CanceledJudgementVote).B1(voter.Position));
			}
			else if (voter.Judgement != 0)
			{
				voter.Judgement = verdict;
				Broadcast(new Out(SM.ChangedJudgementVote).B1(voter.Position));
			}
			else
			{
				voter.Judgement = verdict;
				Broadcast(new Out(SM.JudgementVoted).B1(voter.Position));
			}
		}

		void HandleJudgement(Player voter, int verdict)
		{
			if (phase_ != Phase.Judgement || !voter.Alive || voter.Position == onTrial_) return;
			SetJudgement(voter, verdict);
			if (voter == FirstHuman)
			{
				foreach (Player bot in Living.Where(b => b.IsBot && b.Position != onTrial_).ToList())
				{
					if (bot.Judgement != voter.Judgement) SetJudgement(bot, voter.Judgement == 0 ? bot.Judgement : voter.Judgement);
				}
			}
		}

		void EndJudgement()
		{
			int guilty = 0, innocent = 0;
			foreach (Player p in Living.Where(p => p.Position != onTrial_))
			{
				if (p.Judgement == 1) guilty++;
				if (p.Judgement == 2) innocent++;
				if (p.Judgement != 0) Broadcast(new Out(SM.TellJudgementVotes).B1(p.Position).B(p.Judgement));
			}
			if (guilty > innocent)
			{
				Broadcast(new Out(SM.TrialGuilty).B1(innocent).B1(guilty));
				Enter(Phase.LastWords);
			}
			else
			{
				Broadcast(new Out(SM.TrialNotGuilty).B1(innocent).B1(guilty));
				Enter(Phase.Innocent);
			}
		}

		// ---- Winner and end ----

		bool CheckWinner()
		{
			List<int> teams = Living.Where(p => p.Team != 0).Select(p => p.Team).Distinct().ToList();
			if (teams.Count > 1 && day_ <= 30) return false;
			winner_ = teams.Count == 1 ? teams[0] : 0;
			Enter(Phase.GameOver);
			return true;
		}

		void SendAfterGame(List<Player> winners)
		{
			IsOver = true;
			int seconds = (int)(DateTime.UtcNow - startedAt_).TotalSeconds;
			foreach (Player p in Humans.ToList())
			{
				int result = winner_ == 0 ? 2 : winners.Contains(p) ? 1 : 0;
				int merit = result == 1 ? 10 : 5;
				Account a = p.Account;
				Count(a, result);
				a.MeritPoints += merit;
				List<string> parts = new List<string> { string.Format("{0},0,{1},{2},{3},{4}", Mode.Id, seconds, result, merit, winner_) };
				foreach (Player o in players_)
				{
					string account = o.IsBot ? o.Seat.Name : o.Account.Name;
					parts.Add(string.Format("{0},{1},{2},{3},{4}", Clean(o.GameName), Clean(account), o.Position, o.Left ? 3 : 0, o.Role.Id));
				}
				Send(p, new Out(SM.AfterGameScreenData).Txt(string.Join("*", parts)));
				Send(p, new Out(SM.UpdateMeritPoints).Txt(a.MeritPoints.ToString()));
				server_.SendRankedInfo(a);
				if (result == 1) FirstWin(p);
			}
		}

		/// <summary>
		/// Counts a finished game as the client does: a ranked one in that mode's results, any other in the statistics
		/// (and a Casual one as a practice game for ranked play).
		/// </summary>
		void Count(Account a, int result)
		{
			if (Mode.IsRanked)
			{
				int[] results;
				if (!a.RankedResults.TryGetValue(Mode.Id, out results)) a.RankedResults[Mode.Id] = results = new int[3];
				results[result == 1 ? 0 : result == 0 ? 1 : 2]++;
				return;
			}
			a.GamesPlayed++;
			if (result == 1) a.GamesWon++; else if (result == 0) a.GamesLost++; else a.GamesDrawn++;
			if (!Mode.IsCustom) a.PracticeGames++;
		}

		/// <summary>
		/// A win takes the day's first-win bonus when it is there (the client then waits 23 hours), and the account's
		/// first win earns the first-win achievement, whose share is offered on the end screen.
		/// </summary>
		void FirstWin(Player p)
		{
			Account a = p.Account;
			if (GameServer.SecondsSinceBonusWin(a) >= 23 * 3600)
			{
				a.LastBonusWin = DateTime.UtcNow;
				Send(p, new Out(SM.LastBonusWinTime).Txt("0"));
			}
			int achievement = rules_.FirstWinAchievement;
			if (achievement < 0 || a.Achievements.Contains(achievement)) return;
			a.Achievements.Add(achievement);
			Send(p, new Out(SM.EarnedAchievements).Txt(string.Join(",", a.Achievements)));
			p.ShareAchievement = achievement;
		}

		static string Clean(string text) { return (text ?? "").Replace(",", "").Replace("*", ""); }

		/// <summary>An account leaves: at the end screen it goes home; during the game a computer player takes its seat.</summary>
		public void Leave(Account account, bool disconnected)
		{
			Player p = Of(account);
			account.Game = null;
			if (p == null) return;
			p.Left = true;
			if (!IsOver) Broadcast(new Out(disconnected ? SM.UserDisconnected : SM.UserLeftGame).B1(p.Position));
			if (!Humans.Any()) server_.EndGame(this);
		}

		// ---- Client messages in the game ----

		public void Handle(Account account, CM id, byte[] payload)
		{
			Player p = Of(account);
			if (p == null) return;
			switch (id)
			{
			case CM.RequestName:
				string name = In.Text(payload).Trim();
				if (phase_ != Phase.PickNames) return;
				if (name.Length == 0 || name.Length > 16 || name.Contains(",") || name.Contains("*")) Send(p, new Out(SM.InvalidName).B1(0));
				else if (players_.Any(o => o != p && string.Equals(o.GameName, name, StringComparison.OrdinalIgnoreCase))) Send(p, new Out(SM.InvalidName).B1(1));
				else ChooseName(p, name);
				break;
			case CM.NightTarget:
				if (phase_ == Phase.Night && p.Alive) p.Target1 = In.B1(payload) == 29 ? -1 : In.B1(payload);
				break;
			case CM.NightTargetSecond:
				if (phase_ == Phase.Night && p.Alive) p.Target2 = In.B1(payload) == 29 ? -1 : In.B1(payload);
				break;
			case CM.DayTarget:
				if (!p.Alive || phase_ == Phase.Night) return;
				p.DayTarget = In.B1(payload) == 29 ? -1 : In.B1(payload);
				if (p.Role.Name == "Mayor" && p.DayTarget >= 0) Broadcast(new Out(SM.MayorRevealed).B1(p.Position));
				break;
			case CM.VoteTarget:
				HandleVote(p, In.B1(payload));
				break;
			case CM.VoteGuilty:
				HandleJudgement(p, 1);
				break;
			case CM.VoteInnocent:
				HandleJudgement(p, 2);
				break;
			case CM.SendLastWill:
				p.LastWill = In.Text(payload);
				break;
			case CM.SendDeathNote:
			case CM.SendJailorDeathNote:
				p.DeathNote = In.Text(payload);
				break;
			case CM.PotionChosen:
				p.Potion = payload.Length > 0 ? payload[0] : 0;
				break;
			case CM.PirateDuelSelection:
				p.DuelChoice = In.B1(payload);
				break;
			case CM.HypnotistChoice:
				if (phase_ == Phase.Night && p.Alive) p.HypnotistChoice = In.B1(payload);
				break;
			case CM.SendForgedWill:
				p.ForgedWill = In.Text(payload);
				break;
			case CM.SendReport:
				Reports.Add(new Report { From = account, Position = In.B1(payload), Reason = In.B1(payload, 1), Description = In.Text(payload, 2) });
				break;
			case CM.TauntTarget:
				Taunt(p, At(In.B1(payload)), In.B1(payload, 2));
				break;
			case CM.PrivateMessage:
				Player to = At(In.B1(payload));
				string text = In.Text(payload, 1);
				if (to == null || !p.Alive || !to.Alive || phase_ == Phase.Night) return;
				// Each side's copy names the other side first: the sender's (1) the recipient, the recipient's (2) the sender.
				Send(p, new Out(SM.PrivateMessage).B(1).B1(to.Position).B1(p.Position).Txt(text));
				Send(to, new Out(SM.PrivateMessage).B(2).B1(p.Position).B1(to.Position).Txt(text));
				foreach (Player o in Humans.Where(o => o != p && o != to).ToList()) Send(o, new Out(SM.NotifyPrivateMessage).B1(p.Position).B1(to.Position));
				break;
			}
		}

		/// <summary>A taunt the sender owns plays on its target for everyone, and is used up.</summary>
		void Taunt(Player p, Player target, int tauntId)
		{
			if (target == null || !p.Account.Owns(25, tauntId)) return;
			p.Account.Add(25, tauntId, -1);
			Broadcast(new Out(SM.TauntActivated).B1(tauntId).B1(target.Position));
			Send(p, new Out(SM.TauntConsumed).Txt(tauntId.ToString()));
		}

		/// <summary>Chat: by day to everyone alive (the dead talk among the dead); at night within Mafia, Coven or Vampires.</summary>
		public void Chat(Account account, string text)
		{
			Player p = Of(account);
			if (p == null) return;
			Out message = phase_ == Phase.EndScreen ? new Out(SM.AfterGameScreenChat).B1(p.Position).Txt(text)
				: new Out(SM.ChatBoxMessage).B1(p.Position).B1(p.Position).Txt(text);
			IEnumerable<Player> hearers;
			if (!p.Alive) hearers = players_.Where(o => !o.Alive);
			else if (phase_ == Phase.Night || phase_ == Phase.NightTransition)
				hearers = p.Role.Faction >= 2 && p.Role.Faction <= 4 ? players_.Where(o => o.Alive && o.Role.Faction == p.Role.Faction) : new[] { p };
			else hearers = players_;
			foreach (Player o in hearers.ToList()) Send(o, message);
		}
	}

	public partial class GameServer
	{
		readonly List<Game> games_ = new List<Game>();

		static readonly CM[] gameMessages_ =
		{
			CM.RequestName, CM.NightTarget, CM.NightTargetSecond, CM.DayTarget, CM.VoteTarget, CM.VoteGuilty, CM.VoteInnocent,
			CM.SendLastWill, CM.SendDeathNote, CM.SendJailorDeathNote, CM.PotionChosen, CM.PirateDuelSelection, CM.PrivateMessage,
			CM.HypnotistChoice, CM.SendForgedWill, CM.SendReport, CM.TauntTarget,
		};

		void RegisterGame()
		{
			foreach (CM id in gameMessages_)
			{
				CM message = id;
				On(message, (s, p) => { if (s.Account.Game != null) s.Account.Game.Handle(s.Account, message, p); });
			}
			On(CM.LeaveGame, (s, p) =>
			{
				if (s.Account.Game != null) s.Account.Game.Leave(s.Account, false);
				s.Send(new Out(SM.ReturnToHome));
				NotifyFriends(s.Account);
			});
		}

		public void StartGame(Lobby lobby)
		{
			lobbies_.Remove(lobby);
			Game game = new Game(this, lobby);
			games_.Add(game);
			foreach (Account a in lobby.Humans) NotifyFriends(a);
		}

		public void EndGame(Game game)
		{
			games_.Remove(game);
		}
	}
}
