/// <summary>
/// Outcome of a redeem attempt: failed, already used, or success.
/// </summary>
public enum RedeemResult
{
	Failed = 1,
	AlreadyUsed = 2,
	Success = 3,
}
