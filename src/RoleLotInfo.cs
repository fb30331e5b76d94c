/*
 * The user's lots for one role in the role draw, out of the total lots drawn for it.
 */
public class RoleLotInfo
{
	public int RoleId;
	public int Lots;
	public int TotalLots;

	public RoleLotInfo(int roleId, int lots, int totalLots)
	{
		RoleId = roleId;
		Lots = lots;
		TotalLots = totalLots;
	}
}
