/*
 * A user the party has invited, with where their invitation stands.
 */
public class PartyMemberInvite
{
	public string Username;
	public PartyMemberInviteStatus Status;
}
