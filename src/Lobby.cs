using System.Collections.Generic;

public class Lobby
{
	//---------------------------------------------------------------------
	// Public variables 
	//---------------------------------------------------------------------
	public List<LobbyUser> Users = new List<LobbyUser>();
	public List<Role> CustomRoles = new List<Role>();
	public GameMode GameMode;
	public LobbyUser Me;

	/// <summary>
	/// Am I the host
	/// </summary>
	public bool IAmHost;

	/// <summary>
	/// Current number of players on the website. Only available in social lobbies.
	/// </summary>
	public int? PlayerCount;

	/// <summary>
	/// Current number of games on the website. Only available in social lobbies.
	/// </summary>
	public int? GameCount;
}
