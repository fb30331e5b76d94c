/*
 * Sends one account setting as two bytes: the setting type plus one, then the value plus one.
 */
using System.IO;
using UnityEngine;

namespace Client.Home
{
    public class AccountSettingMessage : BaseMessage
    {
        public UserSettings.Type SettingType;
        byte settingValue_;

        public AccountSettingMessage(UserSettings.Type setting, float value) : base(MessageType.SendAccountSetting)
        {
            SettingType = setting;
            // Floats are read as fractions: 0.5 becomes 50, then 51 on the wire. Values above 2.55
            // wrap in the byte cast.
            settingValue_ = (byte)Mathf.FloorToInt(value * 100);
        }

        public AccountSettingMessage(UserSettings.Type setting, int value) : base(MessageType.SendAccountSetting)
        {
            SettingType = setting;
            settingValue_ = (byte)value;
        }

        public AccountSettingMessage(UserSettings.Type setting, bool value) : base(MessageType.SendAccountSetting)
        {
            SettingType = setting;
            // False is sent as 1 and true as 2, after the +1 in SerializeData.
            settingValue_ = value ? (byte)1 : (byte)0;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // Adding one keeps both bytes off zero, the packet terminator, for stored values up to
            // 254.
            byte setting = (byte)((byte)SettingType + 1);
            byte value = (byte)(settingValue_ + 1);
            writer.Write(setting);
            writer.Write(value);
        }
    }
}
