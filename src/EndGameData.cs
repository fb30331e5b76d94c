/*
 * Stores a finished match's outcome and finds a party member's entry by account name or position,
 * returning the last matching list entry or null.
 */
using System;
using System.Collections.Generic;


public class EndGameData  {

    public int GameModeId;
    public EndGameResult GameResult;
    public int ELOChange;
    public int MeritPointsAwarded;
    public int EndGameTimeSeconds = 100;
    /// <summary>
    /// Stays -1 until a caller assigns a group.
    /// </summary>
    public int WinningGroup = -1;
    public List<EndGamePartyMemberInfo> PartyMemberList = new List<EndGamePartyMemberInfo>();

    public EndGameData() {
    }
	
    public EndGamePartyMemberInfo GetPlayerInfo(string accountName) {
        EndGamePartyMemberInfo memberInfo = this.PartyMemberList.FindLast(
            delegate(EndGamePartyMemberInfo f) {
                // Both sides are trimmed and lowercased, so " Bob " matches "bob"; a null name on
                // either side throws.
                return (f.AccountName.Trim().ToLower() == accountName.Trim().ToLower());
            });

        if (memberInfo != null) {
            return  memberInfo;
        }
		
        return null;
    }

    public EndGamePartyMemberInfo GetPlayerInfo(int position) {
        EndGamePartyMemberInfo memberInfo = this.PartyMemberList.FindLast(
            delegate(EndGamePartyMemberInfo f) {
                // If two entries share a position, the later-added one is returned.
                return (f.Position == position);
            });

        if (memberInfo != null) {
            return memberInfo;
        }
		
        return null;
    }

}
