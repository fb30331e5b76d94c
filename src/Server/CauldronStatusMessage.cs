/*
 * Reads the cauldron's state from the text after the type byte, in three parts split on '*':
 * "type,progress,progressTarget,completed,cooldownSeconds" (completed is 1 or 0), then the ids of
 * the potions on sale joined by commas, then the awards as comma-separated triples of item type,
 * id and quantity, as in ProductPurchaseResultMessage. The last two parts may be empty or missing.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class CauldronStatusMessage : BaseMessage
	{
		public readonly int CauldronType;
		public readonly int Progress;
		public readonly int ProgressTarget;
		public readonly bool IsCompleted;
		public readonly int CooldownSeconds;
		public readonly List<int> AvailablePotions = new List<int>();
		public readonly List<ProductItem> Awards = new List<ProductItem>();

		public CauldronStatusMessage(byte[] data) : base(data)
		{
			try
			{
				string[] sections = BytesToString(data, 1).Split('*');

				string[] status = sections[0].Split(',');
				CauldronType = int.Parse(status[0]);
				Progress = int.Parse(status[1]);
				ProgressTarget = int.Parse(status[2]);
				IsCompleted = status[3] == "1";
				CooldownSeconds = int.Parse(status[4]);

				if (sections.Length > 1 && sections[1].Length > 0)
				{
					foreach (string potion in sections[1].Split(','))
					{
						AvailablePotions.Add(int.Parse(potion));
					}
				}

				if (sections.Length > 2 && sections[2].Length > 0)
				{
					string[] awards = sections[2].Split(',');
					for (int i = 0; i < awards.Length; i += 3)
					{
						Awards.Add(new ProductItem(int.Parse(awards[i]), int.Parse(awards[i + 1]), int.Parse(awards[i + 2])));
					}
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
