/*
 * Platform bit flags: MOBILE is ANDROID plus IOS (12), and ALL sets the low four bits (15).
 */
namespace Client
{
	public enum Platform
	{
		WEB = 0x00000001,
		STEAM = 0x00000002,
		AS3 = 0x00000003,
		ANDROID = 0x00000004,
		IOS = 0x00000008,
		MOBILE = 0x0000000C,
		ALL = 0x0000000F
	}
}
