/// <summary>
/// A reply to a party invite: deny, accept, or still loading.
/// </summary>
public enum PartyResponse
{
	Deny = 1,
	Accept = 2,
	Loading = 3,
}
