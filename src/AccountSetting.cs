/// <summary>
/// Numeric keys for account preferences: chat filter, audio, display and language.
/// </summary>
public enum AccountSetting
{
	EnableChatFilter = 1,
	MuteSoundsEffects = 2,
	MuteMusic = 3,
	DisplayCustomizationToTown = 4,
	DisplayClassicOnly = 5,
	DisplayPets = 6,
	DisplaySteamPopup = 7,
	EffectsVolume = 8,
	MusicVolume = 9,
	QueueLanguage = 10,
	UILanguage = 11,
}
