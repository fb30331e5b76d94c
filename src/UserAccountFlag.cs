/*
 * One account feature shown in the account shop list: its id, whether the user owns it and on
 * which platforms it is sold.
 */
public class UserAccountFlag
{
	public int Id;
	public bool IsOwned;
	public UserAccountFlagPlatform UserAccountFlagPlatformAvailability;

	public UserAccountFlag(int id, bool isOwned, UserAccountFlagPlatform platform)
	{
		Id = id;
		IsOwned = isOwned;
		UserAccountFlagPlatformAvailability = platform;
	}
}
