/*
 * What the account owns: the Steam and Coven editions and the web and mobile premium upgrades.
 */
public class UserAccountFlags
{
	public bool OwnsSteam;
	public bool OwnsCoven;
	public bool OwnsWebPremium;
	public bool OwnsMobilePremium;
}
