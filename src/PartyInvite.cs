/*
 * An invitation to join a party: the party's id and its host's name.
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
}
