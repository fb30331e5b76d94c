/*
 * Things a player can customize, from character and pet to name.
 */
namespace Customization
{
	public enum CustomizationType
	{
		Character,
		Pet,
		House,
		Background,
		LobbyIcon,
		DeathAnimation,
		Scroll,
		Name,
	}
}
