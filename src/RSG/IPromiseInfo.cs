/*
 * Read-only view of a promise's numeric id and its name.
 */
namespace RSG
{
	public interface IPromiseInfo
	{
		int Id { get; }
		string Name { get; }
	}
}
