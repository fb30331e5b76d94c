// Stands in for the game server: friends (requests, list, presence, chat) and parties between connected accounts.
using System;
using System.Collections.Generic;
using System.Linq;
using CM = Client.MessageType;
using SM = Server.MessageType;

namespace StandInServer
{
	public class Party
	{
		public int Id;
		public int Brand;
		public Account Host;
		public readonly List<Account> Members = new List<Account>();
		public readonly HashSet<Account> CanInvite = new HashSet<Account>();
		public readonly HashSet<Account> Invited = new HashSet<Account>();

		public void Broadcast(Out message, Account except = null)
		{
			foreach (Account a in Members.ToList())
			{
				if (a != except) a.Send(message);
			}
		}
	}

	public partial class GameServer
	{
		readonly Dictionary<int, Party> parties_ = new Dictionary<int, Party>();
		int nextPartyId_ = 1;

		void RegisterSocial()
		{
			On(CM.FriendAdd, HandleFriendAdd);
			On(CM.FriendConfirm, HandleFriendConfirm);
			On(CM.FriendDecline, (s, p) =>
			{
				s.Account.FriendRequestsFrom.Remove(In.Int(In.Text(p)));
				s.Send(new Out(SM.DeclinedFriendRequest));
			});
			On(CM.FriendRemove, HandleFriendRemove);
			On(CM.FriendMessage, HandleFriendMessage);
			On(CM.PartyCreate, HandlePartyCreate);
			On(CM.PartyInvite, HandlePartyInvite);
			On(CM.PartyResponse, HandlePartyResponse);
			On(CM.HostSetPartyConfig, (s, p) =>
			{
				Party party = s.Account.Party;
				if (party != null && party.Host == s.Account) party.Broadcast(new Out(SM.HostSetPartyConfigs).B1(In.B1(p, 0)).B1(In.B1(p, 1)).B1(0));
			});
			On(CM.PartyMessage, (s, p) =>
			{
				Party party = s.Account.Party;
				if (party != null) party.Broadcast(new Out(SM.PartyChatMessage).Txt(s.Account.Name + "*" + In.Text(p)));
			});
			On(CM.PartyKick, HandlePartyKick);
			On(CM.PartyChangeHost, (s, p) =>
			{
				Party party = s.Account.Party;
				Account member = FindAccount(In.Text(p));
				if (party == null || party.Host != s.Account || member == null || !party.Members.Contains(member)) return;
				party.Host = member;
				party.Broadcast(new Out(SM.NewPartyHostNotification).Txt(member.Name));
				member.Send(new Out(SM.YouArePartyHost));
			});
			On(CM.PartyGiveInvitePrivileges, (s, p) =>
			{
				Party party = s.Account.Party;
				Account member = FindAccount(In.Text(p));
				if (party == null || party.Host != s.Account || member == null || !party.Members.Contains(member)) return;
				party.CanInvite.Add(member);
				party.Broadcast(new Out(SM.PartyInvitePowerNotification).Txt(member.Name));
				member.Send(new Out(SM.YouHavePartyInvitePower));
			});
			On(CM.PartyStart, (s, p) =>
			{
				Party party = s.Account.Party;
				ModeInfo mode;
				if (party == null || party.Host != s.Account || p.Length == 0 || !Rules.Modes.TryGetValue(p[0], out mode)) return;
				Lobby lobby = new Lobby(this, mode);
				lobbies_.Add(lobby);
				JoinLobby(party.Host, mode.Id, lobby);
				foreach (Account member in party.Members.Where(m => m != party.Host && m.IsOnline).ToList()) JoinLobby(member, mode.Id, lobby);
			});
			On(CM.PartyLeave, (s, p) => LeaveParty(s.Account));
		}

		// ---- Friends ----

		static char StatusChar(Account a) { return (char)a.Status; }

		void SendFriendList(Account a)
		{
			List<string> records = a.Friends.Select(FindAccount).Where(f => f != null)
				.Select(f => string.Format("{0},{1},{2},{3}", f.Name, f.Id, StatusChar(f), f.OwnsCoven ? 2 : 1)).ToList();
			a.Send(new Out(SM.FriendList).Txt(string.Join("*", records)));
		}

		void SendFriendRequests(Account a)
		{
			List<string> records = a.FriendRequestsFrom.Select(FindAccount).Where(f => f != null).Select(f => f.Name + "," + f.Id).ToList();
			if (records.Count > 0) a.Send(new Out(SM.FriendRequestNotification).Txt(string.Join("*", records)));
		}

		/// <summary>Tells the account's online friends its status.</summary>
		public void NotifyFriends(Account a)
		{
			foreach (Account friend in a.Friends.Select(FindAccount).Where(f => f != null && f.IsOnline))
			{
				friend.Send(new Out(SM.FriendUpdate).Txt(a.Id + "," + StatusChar(a)));
			}
		}

		void HandleFriendAdd(Session session, byte[] p)
		{
			Account a = session.Account;
			Account target = FindAccount(In.Text(p));
			bool ok = target != null && target != a && !a.Friends.Contains(target.Id);
			if (ok && !target.FriendRequestsFrom.Contains(a.Id))
			{
				target.FriendRequestsFrom.Add(a.Id);
				target.Send(new Out(SM.FriendRequestNotification).Txt(a.Name + "," + a.Id));
			}
			a.Send(new Out(SM.AddFriendRequest).Bool(ok));
		}

		void HandleFriendConfirm(Session session, byte[] p)
		{
			Account a = session.Account;
			int id = In.Int(In.Text(p).Split(',')[0], -1);
			Account other = FindAccount(id);
			if (other == null || !a.FriendRequestsFrom.Remove(id))
			{
				a.Send(new Out(SM.ConfirmFriendRequest).Bool(false));
				return;
			}
			a.Friends.Add(id);
			other.Friends.Add(a.Id);
			other.FriendRequestsFrom.Remove(a.Id);
			a.Send(new Out(SM.ConfirmFriendRequest).Bool(true).Txt(string.Format("{0},{1},{2}", id, StatusChar(other), other.OwnsCoven ? '\u0002' : '\u0001')));
			other.Send(new Out(SM.AddFriend).Txt(string.Format("{0},{1},{2},{3}", a.Name, a.Id, StatusChar(a), a.OwnsCoven ? '\u0002' : '\u0001')));
		}

		void HandleFriendRemove(Session session, byte[] p)
		{
			Account a = session.Account;
			int id = In.Int(In.Text(p).Split(',')[0], -1);
			Account other = FindAccount(id);
			a.Friends.Remove(id);
			a.Send(new Out(SM.RemoveFriend).Txt(id.ToString()));
			if (other != null && other.Friends.Remove(a.Id)) other.Send(new Out(SM.RemoveFriend).Txt(a.Id.ToString()));
		}

		void HandleFriendMessage(Session session, byte[] p)
		{
			Account a = session.Account;
			string[] parts = In.Text(p).Split(new[] { '*' }, 2);
			Account friend = FindAccount(parts[0]);
			if (friend == null || parts.Length < 2 || !a.Friends.Contains(friend.Id)) return;
			string text = parts[1].Replace("*", "");
			a.Send(new Out(SM.FriendMessage).Txt(friend.Id + "*1*" + text));
			friend.Send(new Out(SM.FriendMessage).Txt(a.Id + "*0*" + text));
		}

		// ---- Parties ----

		void HandlePartyCreate(Session session, byte[] p)
		{
			Account a = session.Account;
			if (a.Party != null) LeaveParty(a);
			Party party = new Party { Id = nextPartyId_++, Brand = Math.Max(0, In.B1(p, 0)), Host = a };
			party.Members.Add(a);
			party.CanInvite.Add(a);
			parties_[party.Id] = party;
			a.Party = party;
			a.Send(new Out(SM.CreatePartyLobby).B1(party.Brand));
		}

		void HandlePartyInvite(Session session, byte[] p)
		{
			Account a = session.Account;
			Party party = a.Party;
			string name = In.Text(p);
			Account target = FindAccount(name);
			if (party == null || !party.CanInvite.Contains(a) || target == null || !target.IsOnline || target.Party != null || target == a)
			{
				a.Send(new Out(SM.PartyInviteFailed).B1(4).Txt(name));
				return;
			}
			party.Invited.Add(target);
			party.Broadcast(new Out(SM.PendingPartyInviteStatus).B1(1).Txt(target.Name));
			target.Send(new Out(SM.PartyInviteNotification).Txt(party.Id + "*" + party.Host.Name));
		}

		void HandlePartyResponse(Session session, byte[] p)
		{
			Account a = session.Account;
			int response = p.Length > 0 ? p[0] : 0;
			Party party;
			if (!parties_.TryGetValue(In.Int(In.Text(p, 1), -1), out party) || !party.Invited.Contains(a)) return;
			if (response == 3)
			{
				party.Broadcast(new Out(SM.PendingPartyInviteStatus).B1(5).Txt(a.Name));
				return;
			}
			party.Invited.Remove(a);
			if (response != 2)
			{
				party.Broadcast(new Out(SM.PendingPartyInviteStatus).B1(2).Txt(a.Name));
				return;
			}
			if (a.Party != null) LeaveParty(a);
			a.Send(new Out(SM.AcceptedPartyInvite).B1(3));
			foreach (Account member in party.Members) a.Send(new Out(SM.PendingPartyInviteStatus).B1(3).Txt(member.Name));
			party.Broadcast(new Out(SM.PendingPartyInviteStatus).B1(3).Txt(a.Name));
			party.Members.Add(a);
			a.Party = party;
		}

		void HandlePartyKick(Session session, byte[] p)
		{
			Party party = session.Account.Party;
			Account member = FindAccount(In.Text(p));
			if (party == null || party.Host != session.Account || member == null || member == session.Account || !party.Members.Contains(member)) return;
			party.Members.Remove(member);
			party.CanInvite.Remove(member);
			member.Party = null;
			member.Send(new Out(SM.KickedMeFromParty));
			party.Broadcast(new Out(SM.PartyMemberKicked).Txt(member.Name));
		}

		public void LeaveParty(Account a)
		{
			Party party = a.Party;
			if (party == null) return;
			party.Members.Remove(a);
			party.CanInvite.Remove(a);
			a.Party = null;
			a.Send(new Out(SM.LeaveParty));
			party.Broadcast(new Out(SM.PartyMemberLeft).Txt(a.Name));
			if (party.Members.Count == 0)
			{
				parties_.Remove(party.Id);
			}
			else if (party.Host == a)
			{
				party.Host = party.Members[0];
				party.CanInvite.Add(party.Host);
				party.Broadcast(new Out(SM.NewPartyHostNotification).Txt(party.Host.Name));
				party.Host.Send(new Out(SM.YouArePartyHost));
			}
		}
	}
}
