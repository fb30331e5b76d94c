/// <summary>
/// A party member's status after a game: joined, disconnected or left.
/// </summary>
public enum EndGamePartyMemberStatus
{
	Default,
	Joined,
	Disconnected,
	Left,
}
