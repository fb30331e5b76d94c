public class PartyMember
{
    public bool HasInvitePowers = false;
    public bool IsHost = false;
    public string Username = "Bob";

    public PartyMember()
    {
    }

    /// <summary>
    /// Create a PartyMember with the specified username.
    /// </summary>
    /// <param name="Username">Name to identify the party member as.</param>
    /// <param name="HasInvitePowers">True if the party member is permitted to invite others to the party.</param>
    /// <param name="IsHost">True if the party member is responsible for the Party Session.</param>
    public PartyMember(string Username, bool HasInvitePowers = false, bool IsHost = false)
    {
        this.Username = Username;
        this.HasInvitePowers = HasInvitePowers;
        this.IsHost = IsHost;
    }
}
