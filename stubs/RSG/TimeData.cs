// Stands in for the RSG promise library: the time a promise timer hands to its predicates.
namespace RSG
{
	public struct TimeData
	{
		public float elapsedTime;
		public float deltaTime;
	}
}
