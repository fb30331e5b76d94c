/// <summary>
/// States of one member's party invite, from pending to accepted, denied, left or kicked.
/// </summary>
public enum PartyMemberInviteStatus
{
	Uninitialized,
	Pending,
	Denied,
	Accepted,
	Failed,
	Loading,
	Canceled,
	Left,
	Locale,
	NoCoven,
	Kicked,
}
