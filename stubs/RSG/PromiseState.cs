// Stands in for the RSG promise library: the state of a promise.
namespace RSG
{
	public enum PromiseState
	{
		Pending,
		Rejected,
		Resolved
	}
}
