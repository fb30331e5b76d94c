/// <summary>
/// Holds one friend's name, account id, activity status and coven ownership; the fields stay
/// publicly writable after construction.
/// </summary>
public class Friend
{
    public string UserName;
    public int AccountId;
    public ActivityStatus Status;
    public bool OwnsCoven;

    public Friend(string userName, int accountId, ActivityStatus status, bool ownsCoven)
    {
        this.UserName = userName;
        this.AccountId = accountId;
        this.Status = status;
        this.OwnsCoven = ownsCoven;
    }
}
