/*
 * Plain data holder for a moderator message and account figures; Username and Message start empty,
 * not null.
 */
using Server;
using Client;

public class ModeratorMessageInfo
{
    public int MessageId;
    public string Username = string.Empty;
    public bool IsDeveloperModeOnly;
    public string Message = string.Empty;
    public bool IsSuccess;
    public int AccountId;
    public int TownPoints;
    public int ELO;
    public int Suspensions;
    public int UserLevel;
    public int SteamId;
    public bool IsOn;
}
