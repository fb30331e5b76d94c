/// <summary>
/// Presence states for a player, from offline to in game or in lobby.
/// </summary>
public enum ActivityStatus
{
	Offline = 1,
	Online = 2,
	Active = 3,
	AFK = 4,
	InGame = 5,
	InLobby = 6,
}
