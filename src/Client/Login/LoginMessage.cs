/*
 * Builds the encrypted login request. The constructor packs the credentials, login type, platform
 * and build id into an InternalJSON object. SerializeData turns that object into JSON text with
 * Unity's JsonUtility.
 */
using System.IO;
using UnityEngine;

namespace Client.Login
{
    /// <summary>
    /// Message we tell the Login server when an account requires logging in.
    /// </summary>
    public class LoginMessage : BaseMessage
    {
        class InternalJSON
        {
            public string username;
            public string password;
            public int type;
            public int platform;
            public int buildId;
        }

        private LoginMessage(string username, string password, LoginType type, Platform platformId, int buildId) : base(
            MessageType.Login)
        {
            IsEncrypted = true;

            data = new InternalJSON();
            data.username = username;
            data.password = password;
            data.type = (int) type;
            data.platform = (int) platformId;
            data.buildId = buildId;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // BinaryWriter.Write(char[]) encodes the characters with the writer's encoding and
            // adds no length prefix, so the JSON runs to the end of the payload.
            writer.Write(JsonUtility.ToJson(data).ToCharArray());
        }

        private InternalJSON data;
    }
}
