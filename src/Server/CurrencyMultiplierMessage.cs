/*
 * Reads town-point and merit-point multipliers from entries separated by '*'. Both multipliers
 * start at 1 in a dictionary keyed by CharactersWebView.CurrencyType. Each entry's first character
 * is the currency key and its second is the multiplier. Only keys already in the dictionary are
 * updated, so entries for other currencies are ignored.
 */
using System;
using UI;
using System.Collections.Generic;

namespace Server
{
	/// <summary>
	/// Currency multiplier message.
	/// </summary>
	public class CurrencyMultiplierMessage : BaseMessage
	{
		public readonly float TownPoints;
		public readonly float MeritPoints;

		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public CurrencyMultiplierMessage(Byte[] data) : base(data)
        {
        	try
            {
				// payload format - (currencyType)(multiplier)*(currencyType)(multiplier)
				string dataPayload = BytesToString(data, 1);
				string[] types = dataPayload.Split('*');

				//load the dictionary with default values
				Dictionary<int, int> multipliers;
				multipliers = new Dictionary<int, int>();
				multipliers.Add((int)CharactersWebView.CurrencyType.TownPoints, 1);
				multipliers.Add ((int)CharactersWebView.CurrencyType.MeritPoints, 1);

				//then update the dictionary where the values read in are different
				foreach (string multi in types)
				{
					// Each entry must have at least two characters, both digits, so multipliers
					// run from 0 to 9. Entry "23" sets key 2 to 3. A shorter entry, including an
					// empty one, throws and fails the whole message.
					string type = multi.Substring (0, 1);
					string value = multi.Substring (1, 1);

					int key = Convert.ToInt32(type);
					int val = Convert.ToInt32(value);

					if(multipliers.ContainsKey(key))
					{
						multipliers[key] = val;
					}
				}

				TownPoints = float.Parse(multipliers [(int)CharactersWebView.CurrencyType.TownPoints].ToString());
				MeritPoints = float.Parse(multipliers [(int)CharactersWebView.CurrencyType.MeritPoints].ToString());
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }
    }
}
