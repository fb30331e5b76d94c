/*
 * An invitation to join a party: the party's id and its host's name. Two invites to the same party
 * from the same host are equal, so the service's copy of an accepted invite removes it from the list.
 */
public class PartyInvite
{
	public int PartyId;
	public string HostUsername;

	public bool IsValid
	{
		get { return !string.IsNullOrEmpty(HostUsername); }
	}

	public PartyInvite()
	{
	}

	public PartyInvite(int partyId, string hostUsername)
	{
		PartyId = partyId;
		HostUsername = hostUsername;
	}

	public override bool Equals(object obj)
	{
		PartyInvite other = obj as PartyInvite;
		return other != null && other.PartyId == PartyId && other.HostUsername == HostUsername;
	}

	public override int GetHashCode()
	{
		return PartyId;
	}
}
