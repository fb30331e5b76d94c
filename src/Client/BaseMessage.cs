/*
 * Turns a message into its wire bytes: one id byte, then the payload from SerializeData, then a
 * closing zero byte. Subclasses pass their id to the constructor and override only SerializeData.
 * When encryption is on, the payload is sealed with a new AES-256 key and IV on every call. That
 * key is wrapped by Crypto.PublicKeyEncrypt, and the result is sent as a JSON envelope in place of
 * the payload.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Client
{
    public abstract class BaseMessage
    {
        /// <summary>
        /// When true, Serialize sends the JSON envelope in place of the plain payload.
        /// </summary>
        protected bool IsEncrypted = false;

        public readonly MessageType MessageId;

        public BaseMessage(MessageType messageId)
        {
            MessageId = messageId;
        }

        protected virtual void SerializeData(BinaryWriter writer) { }

        public byte[] Serialize()
        {
            var memStream = new MemoryStream();
            using (var writer = new BinaryWriter(memStream))
            {
                writer.Write((byte) MessageId);

                if (IsEncrypted)
                {
                    EncryptedMessage envelope = new EncryptedMessage();

                    var payloadStream = new MemoryStream();
                    using (var payloadWriter = new BinaryWriter(payloadStream))
                    {
                        SerializeData(payloadWriter);
                    }

                    using (AesManaged Aes = new AesManaged())
                    {
                        Aes.KeySize = 256;

                        Aes.GenerateKey();
                        Aes.GenerateIV();

                        envelope.key = Crypto.PublicKeyEncrypt(Aes.Key);
                        envelope.iv = Convert.ToBase64String(Aes.IV);
                        envelope.payload = Convert.ToBase64String(Crypto.AESEncrypt(payloadStream.ToArray(), Aes.Key, Aes.IV));
                    }

                    Debug.LogFormat("Envelope : {0}", JsonUtility.ToJson(envelope));

                    // Writes the JSON as UTF-8 characters with no length prefix, unlike
                    // Write(string).
                    writer.Write(JsonUtility.ToJson(envelope).ToCharArray());
                }
                else SerializeData(writer);

                writer.Write((byte)0);
            }

            byte[] buffer = memStream.ToArray();

            return buffer;
        }

        public override string ToString()
        {
            // Gives the packet as uppercase hex with no separators, for example bytes 05 00 become
            // "0500". Encrypted packets differ on each call.
            string bytesString = BitConverter.ToString(Serialize());
            bytesString = bytesString.Replace("-", string.Empty);
            return bytesString;
        }

        class EncryptedMessage
        {
            public string key;
            public string iv;
            public string payload;
        }
    }
}
