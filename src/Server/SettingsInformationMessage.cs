/*
 * Reads user settings from fixed byte positions: six flags through GetBoolValue, then two volumes
 * and three numeric choices.
 */
using System;

namespace Server
{
	public class SettingsInformationMessage : BaseMessage
	{
		public UserSettings Settings;

		public SettingsInformationMessage(byte[] data) : base(data)
		{
			try
			{
				Settings = new UserSettings();
				Settings.ChatFilterEnabled = GetBoolValue(data[1]);
				Settings.MusicMuted = GetBoolValue(data[2]);
				Settings.SoundEffectsMuted = GetBoolValue(data[3]);
				// The hide-customizations and hide-pets settings take the inverse of their byte's
				// GetBoolValue result.
				Settings.HideCustomizationsEnabled = !GetBoolValue(data[4]);
				Settings.ClassicSkinsOnlyEnabled = GetBoolValue(data[5]);
				Settings.HidePetsEnabled = !GetBoolValue(data[6]);
				// A volume is sent as percent plus one, so byte 51 gives 0.5; the languages and
				// tutorial behavior are the byte minus one.
				Settings.SoundEffectsVolume = (data[7] - 1) / 100f;
				Settings.MusicVolume = (data[8] - 1) / 100f;
				Settings.QueueLanguage = data[9] - 1;
				Settings.UILanguage = data[10] - 1;
				Settings.TutorialBehavior = data[11] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
