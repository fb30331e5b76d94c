/*
 * Reads a withdrawn vote in the layout of UserVotedMessage: the voter's position, the position it had
 * voted for and the number of votes taken back, each sent as value plus one.
 */
namespace Server
{
	public class UserCanceledVoteMessage : UserVotedMessage
	{
		public UserCanceledVoteMessage(byte[] data) : base(data) { }
	}
}
