/// <summary>
/// Groups of localized text: GUI, game and mod.
/// </summary>
public enum LocalizationType
{
	GUI,
	Game,
	Mod,
}
