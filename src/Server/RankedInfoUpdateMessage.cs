/*
 * Fills one RankedInformation record from the comma-separated numbers after the type byte, reading
 * each field at a fixed index. The order is game mode and practice count, then career results and
 * high rating, then season number, off-season flag, placement requirement, season results, season
 * high and current rating. The indexes here must change together with the server's field order.
 */
using System;

namespace Server
{
	public class RankedInfoUpdateMessage : BaseMessage
	{
		public RankedInformation rankedInfo = new RankedInformation();

        public RankedInfoUpdateMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                if (parts.Length < 16)
                {
                    throw new ArgumentException("RankedInfoUpdateMessage message expecting at least 16 parts but received less.");
                }

                // Any non-numeric field makes int.Parse throw, and the fields after it are not
                // read.
                rankedInfo.GameMode                   = int.Parse(parts[0]);
                rankedInfo.PracticeGamesPlayed        = int.Parse(parts[1]);
                rankedInfo.CareerWin                  = int.Parse(parts[2]);
                rankedInfo.CareerLoss                 = int.Parse(parts[3]);
                rankedInfo.CareerDraw                 = int.Parse(parts[4]);
                rankedInfo.CareerLeaves               = int.Parse(parts[5]);
                rankedInfo.CareerHighRating           = int.Parse(parts[6]);
                rankedInfo.SeasonNumber               = int.Parse(parts[7]);
                // Convert.ToBoolean treats 0 as false and any other parsed value, such as 2, as
                // true.
                rankedInfo.IsOffseason                = System.Convert.ToBoolean(int.Parse(parts[8]));
                rankedInfo.PlacementGamesRequired     = int.Parse(parts[9]);
                rankedInfo.SeasonWins                 = int.Parse(parts[10]);
                rankedInfo.SeasonLosses               = int.Parse(parts[11]);
                rankedInfo.SeasonDraws                = int.Parse(parts[12]);
                rankedInfo.SeasonLeaves               = int.Parse(parts[13]);
                rankedInfo.SeasonHighRating           = int.Parse(parts[14]);
                rankedInfo.SeasonRating               = int.Parse(parts[15]);
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
