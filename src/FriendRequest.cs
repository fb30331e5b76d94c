/*
 * A friend request another user has sent: their name and account id.
 */
public class FriendRequest
{
	public string UserName;
	public int AccountId;

	public FriendRequest()
	{
	}

	public FriendRequest(string userName, int accountId)
	{
		UserName = userName;
		AccountId = accountId;
	}
}
