/*
 * Asks the server to create a party for the user's current brand. The brand is read once, when the
 * message is built.
 */
using UnityEngine;
using System;

using System.IO;

namespace Client.Home
{
    public class PartyCreateMessage : BaseMessage
    {
        public int GameBrand;

        public PartyCreateMessage() : base(MessageType.PartyCreate)
        {
            // The brand is captured here, so a brand change after construction is not reflected.
            GameBrand = Convert.ToInt32(GlobalServiceLocator.UserService.CurrentBrand);
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // + 1 to get the correct reference when the server gets the message.
            Debug.LogFormat("Sending party create request to server (CharCode equivalents): 31 & GameBrand: {0}", GameBrand + 1);
            // A brand of 0 is sent as byte 1. Values above 254 wrap when cast to byte.
            writer.Write((byte)((GameBrand + 1)));
        }
    }
}
