/*
 * Lists the other witches in the layout of OtherMafiaMessage: byte pairs after the type byte, a
 * position and a role id, both sent one higher, read into the parallel Positions and Roles arrays.
 */
namespace Server
{
	public class OtherWitchesMessage : OtherMafiaMessage
	{
		public OtherWitchesMessage(byte[] data) : base(data) { }
	}
}
