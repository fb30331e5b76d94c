/*
 * Login methods by number: web or mobile, each with a Facebook variant.
 */
namespace Client
{
	public enum LoginType
	{
		FBWeb = 1,
		Web = 2,
		Mobile = 6,
		FBMobile = 7,
	}
}
