/*
 * The user's account settings as the server sends them and the settings screen changes them. Type
 * names each setting in the order of the settings message, and its number goes on the wire; the
 * local copy of a setting is kept in PlayerPrefs under USER_SETTING_KEY_PREFIX plus the Type name.
 */
public class UserSettings
{
	public const string USER_SETTING_KEY_PREFIX = "UserSetting.";

	public enum Type
	{
		ChatFilterEnabled,
		MusicMuted,
		SoundEffectsMuted,
		HideCustomizationsEnabled,
		ClassicSkinsOnlyEnabled,
		HidePetsEnabled,
		SoundEffectsVolume,
		MusicVolume,
		QueueLanguage,
		UILanguage,
		TutorialBehavior
	}

	public bool ChatFilterEnabled;
	public bool MusicMuted;
	public bool SoundEffectsMuted;
	public bool HideCustomizationsEnabled;
	public bool ClassicSkinsOnlyEnabled;
	public bool HidePetsEnabled;
	public float SoundEffectsVolume = 1f;
	public float MusicVolume = 1f;
	public int QueueLanguage;
	public int UILanguage;
	public int TutorialBehavior;
}
