/*
 * Builds the user's selections from ten comma-separated fields after the type byte: six cosmetic
 * ids, three scroll slots and the in-game name, in that order.
 */
using System;

namespace Server
{
	public class SelectionSettingsMessage : BaseMessage
	{
		public UserSelections Selections;

		public SelectionSettingsMessage(byte[] data) : base(data)
		{
		  try
		  {
		    var s = BytesToString(data, 1);
		    var selectionInfo = s.Split(',');
		    Selections = new UserSelections();
		    // A bad id is left at 0 by TryParse, but the scroll fields use Int32.Parse and throw.
		    int.TryParse(selectionInfo[0], out Selections.character);
		    int.TryParse(selectionInfo[1], out Selections.house);
		    int.TryParse(selectionInfo[2], out Selections.background);
			int.TryParse(selectionInfo[3], out Selections.pet);
			int.TryParse(selectionInfo[4], out Selections.lobbyIcon);
			int.TryParse(selectionInfo[5], out Selections.deathAnimation);
            // Writes into the existing scrolls storage in place, so it needs at least three slots;
            // the in-game name is stored as sent.
            Selections.scrolls[0] = Int32.Parse(selectionInfo[6]);
			Selections.scrolls[1] = Int32.Parse(selectionInfo[7]);
			Selections.scrolls[2] = Int32.Parse(selectionInfo[8]);                 
			Selections.inGameName = selectionInfo[9];
            
        }
		catch (Exception e)
		{
		  ThrowNetworkMessageFormatException(e);
		}
		}
	}
}
