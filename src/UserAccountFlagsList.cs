/*
 * The account features as a list for the account shop: web premium (1), Coven (2), Steam (3) and
 * mobile premium (5), each marked owned from the account flags.
 */
using System.Collections.Generic;

public class UserAccountFlagsList
{
	public List<UserAccountFlag> Flags = new List<UserAccountFlag>();

	public UserAccountFlagsList(UserAccountFlags flags)
	{
		Flags.Add(new UserAccountFlag(1, flags.OwnsWebPremium, UserAccountFlagPlatform.Web));
		Flags.Add(new UserAccountFlag(2, flags.OwnsCoven, UserAccountFlagPlatform.Both));
		Flags.Add(new UserAccountFlag(3, flags.OwnsSteam, UserAccountFlagPlatform.Web));
		Flags.Add(new UserAccountFlag(5, flags.OwnsMobilePremium, UserAccountFlagPlatform.Mobile));
	}
}
